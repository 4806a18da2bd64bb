using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using Microsoft.Win32;
using SolneRen;

namespace InCal_Extractor_Wrapper;

public static class Global_Variable
{
	// Names of the request headers sent to the WebInCal server.
	public const string UserName = "UserName";

	public const string SP_Code = "SP_Code";

	public const string Distribution_Channel = "Distribution_Channel";

	public const string Application_ID = "Application_ID";

	public const string Authorization = "Authorization";

	public const string Not_Applicable = "NA";

	/// <summary>
	/// Device names whose support files were skipped in this run.
	/// </summary>
	public static List<string> DeviceId = new List<string>();

	public static string strEngDatadir = "";

	public static string strSharedPath = "";

	/// <summary>
	/// The model drop-down: the groups first, then each model of BSETTINGS.xml with its device id.
	/// </summary>
	public static Dictionary<string, string> dictModel_IDs
	{
		get
		{
			Dictionary<string, string> models = new Dictionary<string, string>
			{
				{ "ALL", "ALL" },
				{ "CONSUMER", "CONSUMER" },
				{ "COMMERCIAL", "COMMERCIAL" }
			};
			XmlDocument settings = ReadSettings();
			if (settings != null)
			{
				foreach (XmlElement model in settings.GetElementsByTagName("Model"))
				{
					models[model.GetAttribute("Name")] = model.GetAttribute("DeviceId");
				}
			}
			return models;
		}
	}

	public static bool getPQCBackwardsCompatibilityFromBSetting()
	{
		return GetConfigFlag("PQC_BackwardsCompatibility");
	}

	public static bool getCOWProductionServerFlagFromBSetting()
	{
		return GetConfigFlag("COW_ProductionServer");
	}

	/// <summary>
	/// The device id at the start of a support file's name: "28.abc.dfa" gives "28".
	/// </summary>
	public static string Split(string fileName)
	{
		return fileName.Split('.')[0];
	}

	/// <summary>
	/// For a gzip-compressed support file, writes its decompressed copy to a temporary file and
	/// returns that path as an ANSI string; for any other file, an empty one. The second argument
	/// is reserved: the form passes false.
	/// </summary>
	public static IntPtr GetDecompressedFilePath_(string strFilePath, bool reserved)
	{
		string text = "";
		byte[] magic = new byte[2];
		using (FileStream source = File.OpenRead(strFilePath))
		{
			if (source.Read(magic, 0, 2) == 2 && magic[0] == 0x1F && magic[1] == 0x8B)
			{
				source.Position = 0;
				text = Path.GetTempFileName();
				using (GZipStream gzip = new GZipStream(source, CompressionMode.Decompress))
				using (FileStream target = File.Create(text))
				{
					gzip.CopyTo(target);
				}
			}
		}
		return Marshal.StringToHGlobalAnsi(text);
	}

	/// <summary>
	/// Reads and frees a string from GetDecompressedFilePath_.
	/// </summary>
	public static string GetASCIIToString(IntPtr pString)
	{
		string text = Marshal.PtrToStringAnsi(pString);
		Marshal.FreeHGlobal(pString);
		return text;
	}

	public static bool IsDecompressionNeededForDeviceID(short deviceId)
	{
		string ids = GetConfigAttribute("Decompression_DeviceIds") ?? "";
		return ids.Split(',').Any(id => id.Trim() == deviceId.ToString());
	}

	/// <summary>
	/// The Engineering Tool's activation, as that tool records it under its Config key.
	/// </summary>
	public static bool IsEngineeringToolActive()
	{
		using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(Form_InCalExtractor.strConfig_RegKey_For_Torrania_or_Engineering))
		{
			return registryKey?.GetValue("EngTool Activated") is int activated && activated == 1;
		}
	}

	private static bool GetConfigFlag(string strName)
	{
		string value = GetConfigAttribute(strName);
		return value == null || !value.Equals("false", StringComparison.OrdinalIgnoreCase);
	}

	private static string GetConfigAttribute(string strName)
	{
		XmlElement config = ReadSettings()?.GetElementsByTagName("Config").OfType<XmlElement>().FirstOrDefault();
		return (config != null && config.HasAttribute(strName)) ? config.GetAttribute(strName) : null;
	}

	private static XmlDocument ReadSettings()
	{
		if (!File.Exists(Form_InCalExtractor.strConfigFile))
		{
			return null;
		}
		XmlDocument settings = new XmlDocument { XmlResolver = null };
		settings.Load(Form_InCalExtractor.strConfigFile);
		return settings;
	}
}
