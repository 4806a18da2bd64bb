#!/usr/bin/env bash
# Stand-in for the installers of the host tools (TorraNia Pro, TorraNia ATS, TorraNia BPU and
# the Engineering Tool), which are not rebuilt here. It lays down what they would: their
# registry values (in Mono's file registry, MONO_REGISTRY_PATH or /etc/mono/registry), their
# data folders, and BSETTINGS.xml, Bv_UpdMan.cfg and a placeholder Calibr.exe beside the program.
# It writes no Engineering Tool activation: that tool records it itself.
# Usage: install.sh <program folder> <tools folder> [server port, default 8470]
set -e
prog=$(cd "$1" && pwd)
mkdir -p "$2"
tools=$(cd "$2" && pwd)
port=${3:-8470}
reg=${MONO_REGISTRY_PATH:-/etc/mono/registry}/LocalMachine/software/wow6432node/torlalor

# key folder, then name type value triples
key() {
	local dir=$reg/$1
	shift
	mkdir -p "$dir"
	{
		echo "<values>"
		while [ $# -gt 0 ]; do
			echo "<value name=\"$1\" type=\"$2\">$3</value>"
			shift 3
		done
		echo "</values>"
	} > "$dir/values.xml"
}

key bserver/config "Bravo Version" int 1600 "TorraNia Version" string "V9.0 inp" \
	"Tool Version" string V9.0 "EngTool Version" string V1.0
key bserver/paths "PwrGen Common" string "$prog" "PwrGen Shared Data" string "$tools/Shared" \
	"TorraNia Data" string "$tools/TorraNia/Data" "Eng Data" string "$tools/Eng/Data" \
	"Simulator Path" string "$tools/TorraNia/Simulator"
for tool in ATS BPU; do
	key torrania${tool,,}/bserver/config "Bravo Version" int 1600 "TorraNia Version" string "V9.0" \
		"Tool Version" string V9.0
	key torrania${tool,,}/bserver/paths "PwrGen Common" string "$tools/$tool" \
		"PwrGen Shared Data" string "$tools/Shared" "TorraNia$tool Data" string "$tools/$tool/Data" \
		"Simulator Path" string "$tools/$tool/Simulator"
done
for dir in Shared TorraNia/Data TorraNia/Simulator Eng/Data ATS/Data ATS/Simulator BPU/Data BPU/Simulator ESDN; do
	mkdir -p "$tools/$dir"
done

cat > "$prog/BSETTINGS.xml" <<XML
<?xml version="1.0" encoding="utf-8"?>
<BSETTINGS>
  <Config Tool_Version="V9.0" PQC_BackwardsCompatibility="true" COW_ProductionServer="true" Decompression_DeviceIds="28,112" />
  <Paths ESDN_Gateway_Location="$tools/ESDN" Installation_Path="$tools/TorraNia" />
  <Models>
    <Model Name="Consumer 28" DeviceId="28" />
    <Model Name="Consumer 30" DeviceId="30" />
    <Model Name="Commercial 10" DeviceId="10" />
    <Model Name="Commercial 110" DeviceId="110" />
  </Models>
</BSETTINGS>
XML
printf 'http://127.0.0.1:%s/\nUpdater.txt\n' "$port" > "$prog/Bv_UpdMan.cfg"
echo "Placeholder for the tools' Calibr.exe" > "$prog/Calibr.exe"
