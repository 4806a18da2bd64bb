#!/usr/bin/env bash
# Starts the program on the stand-ins: builds it if needed, starts Xvfb when no display is set,
# lays down the tools' install (install.sh), publishes the broadcast text as Updater.txt, starts
# the stand-in WebInCal server on the package folder, then runs the program with Mono.
# Package folder: $WEBINCAL_FOLDER, default webincal/ in the checkout; put <deviceid>.zip files there.
set -e
repo=$(cd "$(dirname "$0")/.." && pwd)
prog=$repo/src/bin/Debug/net48
folder=${WEBINCAL_FOLDER:-$repo/webincal}
port=${WEBINCAL_PORT:-8470}
[ -f "$prog/InCalExtractor.exe" ] || dotnet build "$repo/src/InCalExtractor.csproj"
if [ -z "$DISPLAY" ]; then
	Xvfb :99 -screen 0 1024x768x24 >/dev/null 2>&1 &
	export DISPLAY=:99
	sleep 1
fi
"$repo/stubs/install.sh" "$prog" "${TOOLS_FOLDER:-$repo/tools}" "$port"
mkdir -p "$folder"
[ -f "$folder/Control Software Release Update.xlsx" ] || echo "Control Software Release Update" > "$folder/Control Software Release Update.xlsx"
"$repo/stubs/make_updater.sh" "$repo/stubs/broadcast.txt" "$folder/Updater.txt"
python3 "$repo/stubs/webincal_server.py" "$folder" "$port" &
server=$!
trap 'kill $server' EXIT
sleep 1
cd "$prog"
MONO_IOMAP=all mono InCalExtractor.exe
