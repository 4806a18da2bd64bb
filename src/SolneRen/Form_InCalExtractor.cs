using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using App.Network;
using InCal_Extractor_Wrapper;
using SolneRen.Properties;
using Lockdll;
using Microsoft.Win32;
using WebDownload;

namespace SolneRen;

public class Form_InCalExtractor : Form
{
	/// <summary>
	/// Holds one batch of work for an extraction worker thread: source zips and destination folders
	/// paired by index, and the entry total of every validated package, so each worker computes the
	/// shared percentage against the same denominator.
	/// </summary>
	public class ThreadParameters
	{
		public List<string> m_SourcePath_List = new List<string>();

		public List<string> m_DestinationPath_List = new List<string>();

		/// <summary>
		/// A nonzero value tells InCal_ZipFile_ExtractionUsingThread not to overwrite TotalFiles
		/// with the entry count of its own zip.
		/// </summary>
		public int m_nTotalFilesCount;
	}

	/// <summary>
	/// Chooses the icon and buttons in User_Messages. HAND, ERROR and STOP show the same hand icon,
	/// WARNING and EXCLAMATION the same exclamation icon, and QUESTION offers Yes, No and Cancel
	/// although User_Messages does not return the answer.
	/// </summary>
	private enum MessagesIcon
	{
		HAND = 1,
		QUESTION,
		EXCLAMATION,
		ASTERISK,
		STOP,
		ERROR,
		WARNING,
		INFORMATION
	}

	/// <summary>
	/// Routes a message in MsgFor_StatusAndLog: STATUS_VIEW to the status box, LOG_FILE and
	/// DEVELOPMENT_DEBUGING to the log file, BOTH to both. NON, the default argument, drops the
	/// message, so a call that passes no type shows and writes nothing.
	/// </summary>
	private enum Message_Update
	{
		STATUS_VIEW = 1,
		LOG_FILE,
		BOTH,
		NON,
		DEVELOPMENT_DEBUGING
	}

	/// <summary>
	/// Result of zip validation. ErrorTrue means the zip is valid because it holds the expected
	/// info entry, ErrorFalse means invalid, and ErrorException means reading it threw; during
	/// multi-package validation an ErrorException discards every package found so far.
	/// </summary>
	private enum ErrorType
	{
		ErrorFalse,
		ErrorTrue,
		ErrorException
	}

	/// <summary>
	/// Values 1 to 4 index bETools_Installed. GroupSize sets that array's length and is also the
	/// value UtilityLaunchfromGroup keeps when the start folder matches no group.
	/// </summary>
	private enum EtoolsGroup
	{
		TORRANIA_GROUP = 1,
		TORRANIA_ATS,
		TORRANIA_BPU,
		ENGINEERING,
		GroupSize
	}

	private enum EtoolsTorraniaGroup
	{
		Torrania_Pro = 1,
		Torrania_Lite,
		Torrania_Zendelio
	}

	/// <summary>
	/// Set once in the constructor; selects the China API URLs instead of the global ones for the
	/// token, the size queries and the package URLs.
	/// </summary>
	private bool m_Is_ChineseUser;

	/// <summary>
	/// Supplies the token URL, the token request body and the base URLs that the methods below
	/// append '?deviceid=' or '?filename=' to.
	/// </summary>
	private CoW coW;

	/// <summary>
	/// Entry total that the extraction percentage divides by. The offline path sets it from the
	/// single zip; the download path sums the entry counts of all valid packages before starting
	/// workers.
	/// </summary>
	private long TotalFiles;

	/// <summary>
	/// Entries processed so far across all worker threads. InCal_ZipFile_Extraction resets it to 0,
	/// and during extraction it is only raised through Interlocked.Increment; skipped entries count
	/// too, so the percentage can reach 100.
	/// </summary>
	private long FilesExtracted;

	/// <summary>
	/// Last computed percentage, 0 to 100, written by whichever thread handled the latest entry and
	/// read by the label updates posted to the UI thread.
	/// </summary>
	private long percentExt;

	public static string strUtilityPath;

	public static string strEToolPath;

	/// <summary>
	/// Starts true and is only lowered by the version checks, which AND it or set it false. While
	/// it stays true, Extraction_And_Updating refuses to start if Check_for_ETool_process finds a
	/// tool window open.
	/// </summary>
	private bool bVersionBelow8point5 = true;

	/// <summary>
	/// Stall watchdog for the package downloads. Each progress event restarts it with a 30-second
	/// interval; if it ticks, DownloadManagerTimerEventProcessorMethod treats the download as a
	/// lost connection. It is static, so its Tick subscription is removed explicitly when a run
	/// ends.
	/// </summary>
	private static System.Windows.Forms.Timer DownloadManagerTimer = new System.Windows.Forms.Timer();

	/// <summary>
	/// Version of this utility, compared by substring with the version texts read from the registry
	/// and the settings file.
	/// </summary>
	public static string strUtilityVersion = "V9.0";

	public static string strV9pt0 = "V9.0";

	public static string strV8pt5 = "V8.5";

	public static string strV8pt0 = "V8.0";

	public static string strV7pt5 = "V7.5";

	public static string strV1pt0 = "V1.0";

	public static string strV2pt0 = "V2.0";

	/// <summary>
	/// Threshold for the registry build number: a tool whose version text parses below 8.0 is still
	/// accepted when that number is greater than this.
	/// </summary>
	public static int iBravoVersion = 1592;

	/// <summary>
	/// Zero means no build number was read. Each registry check that finds one overwrites it, so
	/// the last group checked wins.
	/// </summary>
	public static int iRegValue_For_BravoVersion = 0;

	public static string strConfigFile = "BSETTINGS.xml";

	public static string strExtractorComponent = "DotNetZip.dll";

	public static string strCalibrExe = "Calibr.exe";

	public static string strMfgToolExe = "MfgTool.exe";

	public static string strFileType_DFAFile = ".DFA";

	public static string strFileType_dfa = ".dfa";

	public static string strFileType_SRVFile = ".SRV";

	public static string strFileType_srv = ".srv";

	public static string strFileType_DBFile = ".DB";

	public static string strFileType_CAPFile = ".CAP";

	public static string strFileType_cap = ".cap";

	public static string strFileType_DOC = ".DOC";

	public static string strFileType_DOCX = ".DOCX";

	public static int iZero = 0;

	public static int iTen = 10;

	public static int iHundred = 100;

	/// <summary>
	/// Temporary folders, resolved against the current directory, that receive support files sorted
	/// out of the zip by extension. clear_Temp_Files empties them before each extraction, and the
	/// copy step reads from them.
	/// </summary>
	public static string strDFA_Files_folder = "DFA_Files";

	public static string strSRV_Files_folder = "SRV_Files";

	public static string strCAP_Files_folder = "Capture_Files";

	/// <summary>
	/// A zip entry whose path contains this text, compared in upper case, is treated as a support
	/// file and sorted by extension.
	/// </summary>
	public static string strSupportFilesFolder = "TORRANIA SUPPORT FILES";

	/// <summary>
	/// Registry keys under HKEY_LOCAL_MACHINE whose values name the tool folder, the data folders
	/// and the capture folder; the constructor rewrites all eight key fields for the running OS.
	/// </summary>
	public static string strRegKey_For_Torrania_or_Engineering = "SOFTWARE\\Torlalor\\BServer\\Paths";

	public static string strRegKey_For_TorraniaATS = "SOFTWARE\\Torlalor\\TorraNiaATS\\BServer\\Paths";

	public static string strRegKey_For_TorraniaBPU = "SOFTWARE\\Torlalor\\TorraNiaBPU\\BServer\\Paths";

	public static string strRegKey_For_TorraniaGOEM = "SOFTWARE\\TorraNiaGOEM\\BServer\\Paths";

	/// <summary>
	/// Config keys holding the version values read by Find_Installed_ETools_From_WindowsRegistry.
	/// </summary>
	public static string strConfig_RegKey_For_Torrania_or_Engineering = "SOFTWARE\\Torlalor\\BServer\\Config";

	public static string strConfig_RegKey_For_TorraniaATS = "SOFTWARE\\Torlalor\\TorraNiaATS\\BServer\\Config";

	public static string strConfig_RegKey_For_TorraniaBPU = "SOFTWARE\\Torlalor\\TorraNiaBPU\\BServer\\Config";

	public static string strConfig_RegKey_For_TorraniaGOEM = "SOFTWARE\\TorraNiaGOEM\\BServer\\Config";

	/// <summary>
	/// Collects the product version texts read from each Config key, each preceded by a space; the
	/// status listing lowercases it and searches it for product markers.
	/// </summary>
	public static string strRegValue_For_Torrania = "";

	public static string strRegValue_For_MFG = "";

	public static string strRegEntry_PwrGen_Common = "PwrGen Common";

	public static string strRegEntry_Bravo_Version = "Bravo_Version";

	/// <summary>
	/// Set by Find_from_Windows_Registry to the group whose tool folder equals the start folder.
	/// The About menu chooses its dialog from it and shows none while it keeps the GroupSize
	/// default.
	/// </summary>
	private static EtoolsGroup UtilityLaunchfromGroup = EtoolsGroup.GroupSize;

	/// <summary>
	/// Indexed by EtoolsGroup value (1–4). GroupSize (5) slots leave slot 0 empty.
	/// </summary>
	private static bool[] bETools_Installed = new bool[(int)EtoolsGroup.GroupSize];

	/// <summary>
	/// Base folder for extraction, with a trailing backslash. Load sets it from the settings file,
	/// and the download button and Extraction_And_Updating set it from User_Path; zip entries
	/// beginning with 'PGA/' land under it.
	/// </summary>
	public static string strInCalDrive = "C:\\";

	public static string strDialogHeading = "TorraNia InCal Extractor";

	/// <summary>
	/// False while an extraction runs, and the FormClosing handler then cancels closing.
	/// Enable_Controls is the only method that changes it.
	/// </summary>
	public static bool bExitForm = true;

	public static string strInCalExtractorHelpFile = "WebInCalUserGuide.pdf";

	/// <summary>
	/// 'ALL', 'CONSUMER' and 'COMMERCIAL' select a list of packages that are downloaded separately
	/// and repacked into one zip named after the selection; any other text is a single model looked
	/// up in Global_Variable.dictModel_IDs.
	/// </summary>
	public static string strSelectedModelName = "ALL";

	/// <summary>
	/// Measures elapsed time for the download speed labels; started when a download begins and
	/// reset when one completes.
	/// </summary>
	private Stopwatch m_speedCalcStopWatch = new Stopwatch();

	/// <summary>
	/// Used synchronously for the token request and asynchronously for the spreadsheet download;
	/// the spreadsheet handler replaces it with a new instance.
	/// </summary>
	private WebClient m_webClient = new WebClient();

	/// <summary>
	/// One client per download URL, at the same index as
	/// m_GlobalAPI_Download_URL_With_ParameterList and m_nBytesReceivedList; each client carries
	/// its index in a 'DeviceID' header so the shared event handlers can find their slot.
	/// </summary>
	public List<WebClient> m_webClientList = new List<WebClient>();

	/// <summary>
	/// Read from the settings file's Installation_Path; packages and the spreadsheet are saved in a
	/// downloads folder under it.
	/// </summary>
	private string strInCal_FileDownloadPath = "";

	private string strControlSoftwareUpdateFileName = "Control Software Release Update.xlsx";

	/// <summary>
	/// Device id of the package being started, or the selection name after a group is chosen; it
	/// names the downloaded '&lt;id&gt;.zip'.
	/// </summary>
	private string strZIP_File_Name = "";

	/// <summary>
	/// Token obtained in the constructor and sent as the authorization header; when it is empty the
	/// form switches to offline extraction and no package download starts.
	/// </summary>
	private string m_strAccessToken = "";

	/// <summary>
	/// Folder holding the downloaded '&lt;deviceid&gt;.zip' files; the space check and the
	/// validation rebuild each package path from it.
	/// </summary>
	private string m_strDownloadFullPath = "";

	/// <summary>
	/// Reset to true when a download run starts; AllInCalDownload_Completed counts a download and
	/// goes on toward extraction only while it is true.
	/// </summary>
	private bool bDownloadWasSuccessful = true;

	/// <summary>
	/// While true, Exit and closing the window ask before discarding the download.
	/// </summary>
	private bool bIsDownloadInprogress;

	/// <summary>
	/// Static lock shared by all worker threads; it guards the size dictionary, the job result
	/// list, log writes from workers and the extraction of info files that several packages
	/// contain.
	/// </summary>
	private static readonly object locker = new object();

	/// <summary>
	/// Sum of the package sizes in MB, each rounded to two decimals by GetFileSizeFromCoW; it is
	/// the denominator of the download percentage and must be above zero for downloads to start.
	/// </summary>
	private double TotalDownloadSizeMB;

	private bool m_bBackwardsCompatibility = true;

	private bool m_bCOWProductionServerFlag = true;

	/// <summary>
	/// Bytes received so far per client slot; the progress handler stores each client's count here
	/// and sums the list for the overall figure.
	/// </summary>
	public List<long> m_nBytesReceivedList = new List<long>();

	/// <summary>
	/// Counts finished downloads: each success below the last index moves it up, so the Nth
	/// completion of N runs the extraction. With 3 URLs, completions move it from 0 to 1 and from 1
	/// to 2, and the third finds 2 not below 2 and extracts.
	/// </summary>
	private int m_nCurrentDownloadCount;

	/// <summary>
	/// Download URLs for the current selection, rebuilt on each model change; every entry ends in
	/// '?deviceid=&lt;id&gt;', which GetDeviceID cuts out to name the zip file.
	/// </summary>
	private List<string> m_GlobalAPI_Download_URL_With_ParameterList = new List<string>();

	/// <summary>
	/// Job results from extraction: each package appends 1 on success or 0 on failure. The UI
	/// thread waits until it holds one result per valid package, and any 0 makes the extraction
	/// fail.
	/// </summary>
	private List<int> m_DownloadFile_List = new List<int>();

	private string strfolderPath;

	/// <summary>
	/// Device ids queried for sizes and downloaded for 'ALL'. It holds 63 ids, so the constructor
	/// starts seven size threads, six of ten ids and one of three. Ids in the consumer and
	/// commercial lists and in the model dictionary need to appear here too, because the download
	/// button waits until a size for each id exists.
	/// </summary>
	private List<string> m_DeviceIdAll_List = new List<string>
	{
		"2", "3", "4", "10", "11", "21", "28", "30", "31", "33",
		"34", "37", "38", "40", "41", "44", "45", "46", "51", "52",
		"53", "54", "56", "59", "60", "61", "62", "63", "68", "70",
		"71", "74", "81", "82", "83", "87", "88", "89", "90", "94",
		"96", "98", "99", "101", "102", "103", "110", "111", "114", "115",
		"118", "120", "121", "122", "124", "125", "137", "154", "155", "156",
		"157", "158", "159"
	};

	/// <summary>
	/// Package size in MB by device id, filled by the size threads under locker. A 0 means the size
	/// query failed or gave no length; a missing key reads as -1 through GetZipFileSize.
	/// </summary>
	private Dictionary<string, double> m_DeviceIdAllSize_List = new Dictionary<string, double>();

	/// <summary>
	/// Device ids downloaded for 'CONSUMER', 35 in all; several also appear in the commercial list.
	/// </summary>
	private List<string> m_DeviceIdConsumer_List = new List<string>
	{
		"28", "30", "31", "33", "34", "37", "38", "40", "41", "46",
		"51", "53", "54", "56", "59", "60", "68", "71", "74", "83",
		"87", "88", "89", "90", "96", "99", "114", "118", "137", "154",
		"155", "156", "157", "158", "159"
	};

	/// <summary>
	/// Device ids downloaded for 'COMMERCIAL', 34 in all.
	/// </summary>
	private List<string> m_DeviceIdCommercial_List = new List<string>
	{
		"2", "3", "4", "10", "11", "21", "44", "45", "46", "52",
		"56", "59", "60", "61", "62", "63", "68", "70", "71", "81",
		"82", "90", "94", "98", "103", "110", "111", "114", "121", "122",
		"124", "125", "137", "154"
	};

	private Button button_Select_InCal_Zip_File;

	private Button button_Extract_InCal;

	private Label label_InCalZipFile_Path;

	private Label label_InCalPath;

	private TabControl tabControl_Status;

	private TabPage tabPage1;

	private TextBox textBox_Status;

	private Label lblExtractioProgress;

	private ProgressBar ExtractionProgressIndicator;

	/// <summary>
	/// Hidden label whose text is set to the current phase; WriteTextSafe also writes to it.
	/// </summary>
	private Label label2;

	/// <summary>
	/// Holds the offline zip path; during download validation it is also overwritten with each
	/// package path in turn and ends with the group zip path.
	/// </summary>
	private TextBox TextBox__InCalZipfile_Path;

	private Button btn_DownloadInCal;

	private ProgressBar DownloadProgressBar;

	/// <summary>
	/// Ticked means offline mode with a zip the user supplies, unticked means the download path.
	/// Extraction code branches on it too, not only the UI.
	/// </summary>
	private CheckBox iHaveZipFileCheck;

	private Label label3;

	private ToolStripMenuItem exitToolStripMenuItem;

	private ToolStripMenuItem toolStripMenuItem2;

	private ToolStripMenuItem helpToolStripMenuItem1;

	private ToolStripMenuItem aboutToolStripMenuItem;

	private MenuStrip menuStrip_InCal;

	private LinkLabel linkToDownloadControlsSupportSpreasheet;

	private Label labelSpeed;

	private Label lbl_ModelSelect;

	private ComboBox ComboBox_ModelSelectDropDown;

	private Label lbl_SizeAndProgressIndicator;

	/// <summary>
	/// Base folder chosen for extraction; the PGA folder under it is the target.
	/// </summary>
	private TextBox User_Path;

	private Button Btn_Browse_IncalExtract_Path;

	private Label lblPercentage;

	private StatusStrip statusStrip1;

	private ToolStripStatusLabel statusBarDownalodInfo;

	private ToolStripStatusLabel toolStripStatusLabel1;

	/// <summary>
	/// Shows the broadcast message read by ShowBroadcastInCalMsg.
	/// </summary>
	private RichTextBox richTextInformation;

	private IContainer components;

	/// <summary>
	/// Runs before Load: registry paths, broadcast message, region, settings flags, token and the
	/// start of the size threads. The token request is synchronous, so the window waits for it.
	/// </summary>
	public Form_InCalExtractor()
	{
		InitializeComponent();
		// On a 64-bit OS the keys are read under Wow6432Node, the 32-bit registry view; both
		// branches assign all eight static fields, so each new instance sets them for the OS it
		// runs on.
		if (Environment.Is64BitOperatingSystem)
		{
			strRegKey_For_Torrania_or_Engineering = "SOFTWARE\\Wow6432Node\\Torlalor\\BServer\\Paths";
			strRegKey_For_TorraniaATS = "SOFTWARE\\Wow6432Node\\Torlalor\\TorraNiaATS\\BServer\\Paths";
			strRegKey_For_TorraniaBPU = "SOFTWARE\\Wow6432Node\\Torlalor\\TorraNiaBPU\\BServer\\Paths";
			strRegKey_For_TorraniaGOEM = "SOFTWARE\\Wow6432Node\\TorraNiaGOEM\\BServer\\Paths";
			strConfig_RegKey_For_Torrania_or_Engineering = "SOFTWARE\\Wow6432Node\\Torlalor\\BServer\\Config";
			strConfig_RegKey_For_TorraniaATS = "SOFTWARE\\Wow6432Node\\Torlalor\\TorraNiaATS\\BServer\\Config";
			strConfig_RegKey_For_TorraniaBPU = "SOFTWARE\\Wow6432Node\\Torlalor\\TorraNiaBPU\\BServer\\Config";
			strConfig_RegKey_For_TorraniaGOEM = "SOFTWARE\\Wow6432Node\\TorraNiaGOEM\\BServer\\Config";
		}
		else
		{
			strRegKey_For_Torrania_or_Engineering = "SOFTWARE\\Torlalor\\BServer\\Paths";
			strRegKey_For_TorraniaATS = "SOFTWARE\\Torlalor\\TorraNiaATS\\BServer\\Paths";
			strRegKey_For_TorraniaBPU = "SOFTWARE\\Torlalor\\TorraNiaBPU\\BServer\\Paths";
			strRegKey_For_TorraniaGOEM = "SOFTWARE\\TorraNiaGOEM\\BServer\\Paths";
			strConfig_RegKey_For_Torrania_or_Engineering = "SOFTWARE\\Torlalor\\BServer\\Config";
			strConfig_RegKey_For_TorraniaATS = "SOFTWARE\\Torlalor\\TorraNiaATS\\BServer\\Config";
			strConfig_RegKey_For_TorraniaBPU = "SOFTWARE\\Torlalor\\TorraNiaBPU\\BServer\\Config";
			strConfig_RegKey_For_TorraniaGOEM = "SOFTWARE\\TorraNiaGOEM\\BServer\\Config";
		}
		// Offline controls stay disabled until the check box is ticked.
		Enable_Offline_Extraction_Controls(isEnabled: false);
		InCalMessageUpdate();
		// Region and the two settings flags are read before the token is requested, because the
		// token URL and request body depend on them.
		m_Is_ChineseUser = IsChineseUser();
		m_bBackwardsCompatibility = Global_Variable.getPQCBackwardsCompatibilityFromBSetting();
		m_bCOWProductionServerFlag = Global_Variable.getCOWProductionServerFlagFromBSetting();
		coW = new CoW();
		m_strAccessToken = Get_TokenFromCoW();
		if (!string.IsNullOrEmpty(m_strAccessToken))
		{
			// Old sizes are cleared, then the ids are split into batches of ten indices, each read
			// by one background thread; the batch is copied because the same list is cleared and
			// refilled. For 63 ids this gives batches 0-9, 10-19, and so on up to 50-59 and 60-62.
			m_DeviceIdAllSize_List.Clear();
			List<int> list = new List<int>();
			for (int i = 0; i < m_DeviceIdAll_List.Count(); i++)
			{
				list.Add(i);
				if (i == m_DeviceIdAll_List.Count() - 1 || (i + 1) % 10 == 0)
				{
					List<int> group = new List<int>(list);
					new Thread(WorkerThreadDownloadFileSizeManager)
					{
						IsBackground = true
					}.Start(group);
					list.Clear();
				}
			}
		}
		else
		{
			// With no token the form falls back to offline extraction. CommonException first
			// enables the online controls; ticking the box then raises
			// iHaveZipFileCheck_CheckedChanged, which disables them again and enables the offline
			// ones.
			CommonException("");
			iHaveZipFileCheck.Enabled = true;
			iHaveZipFileCheck.Checked = true;
			TextBox__InCalZipfile_Path.Text = Resources.SelectTheDownlodedInCalZipFile;
		}
	}

	/// <summary>
	/// Paths of all dropped files are joined with no separator, so only a single dropped file gives
	/// a usable path; the extension check uses the joined text.
	/// </summary>
	private void InCal_Zip_File_DragDrop(object sender, DragEventArgs e)
	{
		string text = "";
		string[] array = (string[])e.Data.GetData(DataFormats.FileDrop);
		foreach (string strFileName in array)
		{
			text += strFileName;
		}
		if (string.Equals(Path.GetExtension(text), ".zip", StringComparison.OrdinalIgnoreCase))
		{
			TextBox__InCalZipfile_Path.Text = text;
		}
		else
		{
			MessageBox.Show("InCal or Client CDs come with '.zip' extention.\n\nMake sure you are drag-dropping the correct file.", Resources.InCalDownloaderAndExtractor, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}
	}

	/// <summary>
	/// Only file drops get the Copy effect; anything else keeps None, so the DragDrop handler is
	/// not raised for it.
	/// </summary>
	private void InCal_Zip_File_DragEnter(object sender, DragEventArgs e)
	{
		if (e.Data.GetDataPresent(DataFormats.FileDrop))
		{
			e.Effect = DragDropEffects.Copy;
		}
	}

	private void InCalExtractor_Load(object sender, EventArgs e)
	{
		// Fixes the UI thread's culture so the log timestamps and the labels formatted without an
		// explicit culture use en-US formats.
		Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
		StartPosition = FormStartPosition.CenterScreen;
		// The zip library must sit in the current directory. Exit_Application only ends the
		// message loop, so the rest of Load still runs after it.
		if (!Find_file(strExtractorComponent))
		{
			User_Messages("Required supporting files are missing, Please\n contact Torrania Support team or Distributor", MessagesIcon.ERROR);
			Exit_Application();
		}
		// Must run before Find_ETools: it sets strUtilityPath and UtilityLaunchfromGroup, while
		// Find_ETools fills bETools_Installed and lowers the version flag.
		Utility_Launch_Path();
		MsgFor_StatusAndLog("Validating whether compatible applications\n are installed on the machine");
		Find_ETools();
		MsgFor_StatusAndLog("Reading infromation of fixed available drives");
		MsgFor_StatusAndLog("Setting detault InCal extraction location");
		// The settings file gives the default drive; getToolESDNPathFromBSetting below puts the
		// same setting into User_Path.
		Set_Default_InCal_Path();
		// Selecting the first model raises the selection handler, which builds the download URL
		// list before any download can start.
		ParseSettingsFileAnd_PopulateModelSelectorDropDownBoxItems();
		getToolESDNPathFromBSetting();
		ExtractionProgressIndicator.Visible = false;
		lblExtractioProgress.Visible = false;
	}

	private void Utility_Launch_Path()
	{
		strUtilityPath = Application.StartupPath;
		MsgFor_StatusAndLog("Gathering information about utility launch location ");
		// Groups are tried in order and the first whose tool-folder value equals the start folder
		// wins. The comparison is exact and case-sensitive, so a trailing backslash or a different
		// case prevents a match and clears strUtilityPath.
		if (!Find_from_Windows_Registry(strRegKey_For_Torrania_or_Engineering, EtoolsGroup.TORRANIA_GROUP) && !Find_from_Windows_Registry(strRegKey_For_TorraniaATS, EtoolsGroup.TORRANIA_ATS) && !Find_from_Windows_Registry(strRegKey_For_TorraniaBPU, EtoolsGroup.TORRANIA_BPU) && !Find_from_Windows_Registry(strRegKey_For_Torrania_or_Engineering, EtoolsGroup.ENGINEERING))
		{
			strUtilityPath = "";
		}
	}

	/// <summary>
	/// Returns true only when the key exists, has the tool-folder value and that value equals
	/// strUtilityPath. strEToolPath is overwritten with the value even when it does not match.
	/// </summary>
	private bool Find_from_Windows_Registry(string strRegKey, EtoolsGroup eGroup)
	{
		RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(strRegKey);
		if (registryKey != null && registryKey.GetValue(strRegEntry_PwrGen_Common) != null)
		{
			strEToolPath = (string)registryKey.GetValue(strRegEntry_PwrGen_Common);
			if (strEToolPath.Equals(strUtilityPath))
			{
				UtilityLaunchfromGroup = eGroup;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Picking a zip enables Extract and clears the status box and progress left from an earlier
	/// run.
	/// </summary>
	private void button_Select_InCal_Zip_File_Click(object sender, EventArgs e)
	{
		OpenFileDialog openFileDialog = new OpenFileDialog();
		ExtractionProgressIndicator.Visible = false;
		lblExtractioProgress.Visible = false;
		openFileDialog.Filter = "Zip files (*.zip)|*.zip";
		openFileDialog.FilterIndex = 1;
		openFileDialog.RestoreDirectory = true;
		if (openFileDialog.ShowDialog() == DialogResult.OK)
		{
			TextBox__InCalZipfile_Path.WordWrap = true;
			TextBox__InCalZipfile_Path.Text = openFileDialog.FileName;
			button_Extract_InCal.Enabled = true;
			reset_controls();
		}
	}

	/// <summary>
	/// Clears the status box and sets the progress bar and its label back to 0 %.
	/// </summary>
	private void reset_controls()
	{
		textBox_Status.Clear();
		ExtractionProgressIndicator.Value = 0;
		percentExt = 0L;
		lblExtractioProgress.Text = "Extraction Process " + percentExt.ToString("#,##0") + " % Completed";
	}

	/// <summary>
	/// Only a FileNotFoundException is caught here; other IO errors from deleting reach the caller.
	/// </summary>
	private void clear_Temp_Files()
	{
		try
		{
			if (Directory.Exists(strDFA_Files_folder))
			{
				clear_all_temp_supportfiles(strDFA_Files_folder);
			}
			if (Directory.Exists(strSRV_Files_folder))
			{
				clear_all_temp_supportfiles(strSRV_Files_folder);
			}
			if (Directory.Exists(strCAP_Files_folder))
			{
				clear_all_temp_supportfiles(strCAP_Files_folder);
			}
		}
		catch (FileNotFoundException ex)
		{
			User_Messages("Exception thrown from InCal Exctraction while processing extraction", MessagesIcon.INFORMATION);
			MsgFor_StatusAndLog(ex.Message, Message_Update.LOG_FILE);
		}
	}

	/// <summary>
	/// Deletes every file under the folder, subfolders included, after clearing attributes such as
	/// read-only; the folders themselves stay. Callers check that the folder exists, so the
	/// one-element starting array is replaced by the real listing.
	/// </summary>
	private void clear_all_temp_supportfiles(string strPath)
	{
		string text = Directory.GetCurrentDirectory();
		text = Path.Combine(text, strPath);
		string[] array = new string[1] { "" };
		if (Directory.Exists(text))
		{
			array = Directory.GetFiles(text, "*", SearchOption.AllDirectories);
		}
		foreach (string strFile in array)
		{
			MsgFor_StatusAndLog("Deleting file : " + strFile);
			FileInfo fileInfo = new FileInfo(strFile);
			if (Find_file(strFile))
			{
				fileInfo.Attributes = FileAttributes.Normal;
				File.Delete(strFile);
			}
		}
	}

	/// <summary>
	/// Messages with NON, including every call that omits the second argument, are dropped; several
	/// progress messages in Load and Find_file go nowhere for that reason.
	/// </summary>
	private void MsgFor_StatusAndLog(string strMsg, Message_Update msgType = Message_Update.NON)
	{
		switch (msgType)
		{
		case Message_Update.STATUS_VIEW:
			Status_Update(strMsg);
			break;
		case Message_Update.LOG_FILE:
			WriteLogFile("", "", strMsg);
			break;
		case Message_Update.BOTH:
			Status_Update(strMsg);
			WriteLogFile("", "", strMsg);
			break;
		case Message_Update.NON:
			break;
		case Message_Update.DEVELOPMENT_DEBUGING:
			WriteLogFile("", "", strMsg);
			break;
		}
	}

	/// <summary>
	/// Offline extraction needs an existing zip file and an existing base folder; if either is
	/// missing a message is shown and nothing else happens.
	/// </summary>
	private void button_Extract_InCal_Click(object sender, EventArgs e)
	{
		if (File.Exists(TextBox__InCalZipfile_Path.Text))
		{
			if (!Directory.Exists(User_Path.Text))
			{
				MessageBox.Show(Resources.PleaseSelectAValidPathToExtract, Resources.InCalDownloaderAndExtractor, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			else
			{
				Extract_InCal_Zip_File();
			}
		}
		else
		{
			MessageBox.Show(Resources.PleaseSelectAValidInCalZipFileToExtract, Resources.InCalDownloaderAndExtractor, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}
	}

	/// <summary>
	/// Shared by the offline Extract button and the final download completion. It runs on the UI
	/// thread until extraction and copying finish; isJustExtract is false after a download so the
	/// download messages in the status box are kept. The controls are re-enabled afterwards to
	/// match the check box.
	/// </summary>
	private void Extract_InCal_Zip_File(bool isJustExtract = true)
	{
		Btn_Browse_IncalExtract_Path.Enabled = false;
		User_Path.Enabled = false;
		iHaveZipFileCheck.Enabled = false;
		// Enable_Controls(false) also clears bExitForm, which stops the window from closing
		// mid-extraction.
		Enable_Controls(bFlag: false);
		if (isJustExtract)
		{
			reset_controls();
		}
		// Old support files must go before extraction, since the copy step takes everything left
		// in the temporary folders.
		clear_Temp_Files();
		MsgFor_StatusAndLog("EXTRACTION PROCESS STARTED …", Message_Update.STATUS_VIEW);
		List_ETools_on_machin();
		if (Extraction_And_Updating())
		{
			MessageBox.Show(Resources.InCalExtractionProcessCompletedSuccessFully, Resources.InCalDownloaderAndExtractor, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}
		MsgFor_StatusAndLog("--- END OF EXTRACTION PROCESS ---", Message_Update.STATUS_VIEW);
		Enable_Controls(bFlag: true);
		iHaveZipFileCheck.Enabled = true;
		if (iHaveZipFileCheck.Checked)
		{
			Enable_Offline_Extraction_Controls(isEnabled: true);
		}
		else
		{
			Enable_Offline_Extraction_Controls(isEnabled: false);
		}
		ExtractionProgressIndicator.Visible = false;
		lblExtractioProgress.Visible = false;
		Btn_Browse_IncalExtract_Path.Enabled = true;
		User_Path.Enabled = true;
	}

	/// <summary>
	/// Only the first marker found in the combined version text is listed, in the order checked
	/// here. The lowercase text replaces the field's value.
	/// </summary>
	private void List_Torrania_Group()
	{
		strRegValue_For_Torrania = strRegValue_For_Torrania.ToLower();
		if (strRegValue_For_Torrania.Contains("inp"))
		{
			AddTo_StatusView("      TorraNia Pro");
		}
		else if (strRegValue_For_Torrania.Contains("npr"))
		{
			AddTo_StatusView("      TorraNia Lite");
		}
		else if (strRegValue_For_Torrania.Contains("rvp"))
		{
			AddTo_StatusView("      TorraNia Zendelio");
		}
	}

	/// <summary>
	/// Lists the groups marked installed by Find_Utility_Supported_ETools.
	/// </summary>
	private void List_ETools_on_machin()
	{
		AddTo_StatusView("\nTools detected : ");
		if (bETools_Installed[(int)EtoolsGroup.TORRANIA_GROUP])
		{
			List_Torrania_Group();
		}
		if (bETools_Installed[(int)EtoolsGroup.TORRANIA_ATS])
		{
			AddTo_StatusView("      TorraNia ATS");
		}
		if (bETools_Installed[(int)EtoolsGroup.TORRANIA_BPU])
		{
			AddTo_StatusView("      TorraNia BPU");
		}
		if (bETools_Installed[(int)EtoolsGroup.ENGINEERING])
		{
			AddTo_StatusView("      Engineering Tool");
		}
		AddTo_StatusView("\n-----------------------------------------------------\n");
	}

	private void AddTo_StatusView(string strMsg)
	{
		MsgFor_StatusAndLog(strMsg, Message_Update.STATUS_VIEW);
	}

	/// <summary>
	/// Order: refuse if a tool window is open (only for versions below 8.5), check free space,
	/// create the target, extract, require support files, then copy them to each installed tool. A
	/// false result suppresses the success box in Extract_InCal_Zip_File.
	/// </summary>
	private bool Extraction_And_Updating()
	{
		if (bVersionBelow8point5 && Check_for_ETool_process())
		{
			User_Messages("InCal Extraction Utility cannot progress with extraction as one of the ETools application is running. Try again after closing the ETools application.", MessagesIcon.ERROR);
			return false;
		}
		string destinationFilePath = User_Path.Text;
		int length = destinationFilePath.Length;
		// This drops a trailing backslash. For example, "D:\" becomes "D:", so strInCalDrive is
		// "D:\" and the target is "D:\PGA".
		if (destinationFilePath.EndsWith("\\"))
		{
			destinationFilePath = destinationFilePath.Remove(length - 1, 1);
		}
		strInCalDrive = destinationFilePath + "\\";
		destinationFilePath += "\\PGA";
		// Space is checked against the folder's root drive, before the target folder is created.
		if (!Check_For_Drive_Space(destinationFilePath, TextBox__InCalZipfile_Path.Text))
		{
			User_Messages("InCal Extraction Utility found Insufficient free space on drive to proceed for InCal zip files Extraction , please try on drive with sufficient free space ", MessagesIcon.ERROR);
			MsgFor_StatusAndLog("InCal Extraction Utility found Insufficient free space on drive to proceed for InCal zip files Extraction , please try on drive with sufficient free space", Message_Update.LOG_FILE);
			return false;
		}
		try
		{
			// A failure to create the PGA folder is reported as missing write access.
			Directory.CreateDirectory(destinationFilePath);
		}
		catch (Exception)
		{
			MessageBox.Show("You do not have Write access to the folder - " + destinationFilePath + "\n\nExtraction process cannot proceed.\nPlease select another location and try again.", "InCal Downloader & Extractor", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			MsgFor_StatusAndLog("No Write privileges to folder - " + destinationFilePath + ". Extraction Process cannot proceed.", Message_Update.STATUS_VIEW);
			return false;
		}
		MsgFor_StatusAndLog("Extracting Zip file to : " + destinationFilePath + " - IN PROGRESS…", Message_Update.STATUS_VIEW);
		// Extraction goes to strInCalDrive, the base folder itself, because valid zips keep their
		// files under a 'PGA/' entry path; the check for 'PGA/ESDN/ESDNINFO.DAT' requires that
		// layout.
		if (iHaveZipFileCheck.Checked)
		{
			// Offline mode passes the user's zip; the download path passes an empty source, which
			// makes InCal_ZipFile_Extraction validate and extract every downloaded package.
			if (!InCal_ZipFile_Extraction(TextBox__InCalZipfile_Path.Text, strInCalDrive))
			{
				return false;
			}
		}
		else if (!InCal_ZipFile_Extraction("", strInCalDrive))
		{
			return false;
		}
		MsgFor_StatusAndLog("InCal extraction to : " + destinationFilePath + " SUCCESSFUL", Message_Update.STATUS_VIEW);
		MsgFor_StatusAndLog("InCal Extraction Destination Directory: " + destinationFilePath, Message_Update.LOG_FILE);
		// Extraction itself succeeded at this point, but returning false still means no success
		// box.
		if (!Check_Folder(strDFA_Files_folder) && !Check_Folder(strSRV_Files_folder) && !Check_Folder(strCAP_Files_folder))
		{
			MsgFor_StatusAndLog("No Support files provided with InCal zip file", Message_Update.STATUS_VIEW);
			return false;
		}
		if (!Check_FolderFiles(strDFA_Files_folder) && !Check_FolderFiles(strSRV_Files_folder) && !Check_FolderFiles(strCAP_Files_folder))
		{
			MsgFor_StatusAndLog("No Support files provided with InCal zip file", Message_Update.STATUS_VIEW);
			return false;
		}
		MsgFor_StatusAndLog("Updating available TorraNia support files - IN PROGRESS", Message_Update.STATUS_VIEW);
		// Global_Variable.DeviceId collects the file names CheckInScope refused; each is logged,
		// and any entry turns the run into a failure with the list shown to the user.
		if (Copy_SRV_DFA_AND_Capture_Files_To_SharedData_folders())
		{
			string text = "";
			foreach (string deviceId in Global_Variable.DeviceId)
			{
				WriteLogFile("", deviceId, "Failed");
				text = string.Join(",", Global_Variable.DeviceId);
			}
			if (text == "")
			{
				MsgFor_StatusAndLog("Support files update completed successfully", Message_Update.STATUS_VIEW);
			}
			else
			{
				MsgFor_StatusAndLog("Files shown in pop up box are failed to download.", Message_Update.STATUS_VIEW);
				MessageBox.Show("Following files Failed to copy:  " + text, Resources.MsgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}
			return true;
		}
		MsgFor_StatusAndLog("Updating available support files for application FAILED", Message_Update.BOTH);
		User_Messages("InCal Extraction Utility failed to process InCal zip file, Please contact TorraNia Support team or Distributor", MessagesIcon.ERROR);
		return false;
	}

	/// <summary>
	/// The progress bar and its label are shown in both cases; the flag drives the cursor,
	/// bExitForm and the Extract, Browse and Exit controls.
	/// </summary>
	private void Enable_Controls(bool bFlag)
	{
		ExtractionProgressIndicator.Visible = true;
		lblExtractioProgress.Visible = true;
		if (bFlag)
		{
			Cursor.Current = Cursors.Default;
		}
		else
		{
			Cursor.Current = Cursors.WaitCursor;
		}
		bExitForm = bFlag;
		button_Extract_InCal.Enabled = bFlag;
		button_Select_InCal_Zip_File.Enabled = bFlag;
		exitToolStripMenuItem.Enabled = bFlag;
	}

	/// <summary>
	/// Without a download running the application exits at once; a running extraction has already
	/// disabled this menu item.
	/// </summary>
	private void exitToolStripMenuItem_Click(object sender, EventArgs e)
	{
		if (bIsDownloadInprogress)
		{
			if (DialogResult.Yes == MessageBox.Show(base.Owner, "File Download is in progress... \nClosing the application will discontinue download. \n\nDo you wish to STOP the download?", "InCal Downloader & Extractor", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation))
			{
				Exit_Application();
			}
		}
		else
		{
			Exit_Application();
		}
	}

	private void toolStripMenuItem1_Click(object sender, EventArgs e)
	{
	}

	/// <summary>
	/// Requires free space of four times each zip's size. The message text only describes the free
	/// space, in a unit chosen by the digit count of the byte figure: 10 or more digits gives GB, 7
	/// to 9 MB, 4 to 6 KB. For example, 5,000,000,000 free bytes has 10 digits and shows about 4.66
	/// GB.
	/// </summary>
	private bool Check_For_Drive_Space(string strDrive, string strZipFile)
	{
		strDrive = Directory.GetDirectoryRoot(strDrive);
		DriveInfo driveInfo = new DriveInfo(strDrive);
		string text = driveInfo.AvailableFreeSpace.ToString();
		double freeSpace = driveInfo.AvailableFreeSpace;
		if (text.Length >= 10)
		{
			text = strDrive + " Drive has available free space " + ConvertSize(freeSpace, 4) + " Gegabytes in size";
		}
		else if (text.Length > 6)
		{
			text = strDrive + " Drive has available free space " + ConvertSize(freeSpace, 3) + " Megabytes in size";
		}
		else if (text.Length > 3)
		{
			text = strDrive + " Drive has available free space " + ConvertSize(freeSpace, 2) + " Kilobytes in size";
		}
		else
		{
			text = strDrive + " Drive has available free space " + ConvertSize(freeSpace, 1) + " Bytes in size";
		}
		// Offline, a 2 GB zip fails when less than 8 GB is free. A missing zip file passes this
		// check.
		if (iHaveZipFileCheck.Checked)
		{
			if (File.Exists(strZipFile) && new FileInfo(strZipFile).Length * 4.0 > freeSpace)
			{
				User_Messages(text, MessagesIcon.ERROR);
				MsgFor_StatusAndLog(text, Message_Update.BOTH);
				return false;
			}
		}
		else
		{
			// Download mode sums four times the size of each package file that exists; packages of
			// 100 MB and 50 MB need 600 MB. Packages whose file is missing add nothing.
			double requiredSpace = 0.0;
			for (int i = 0; i < m_GlobalAPI_Download_URL_With_ParameterList.Count(); i++)
			{
				string strPackagePath = m_strDownloadFullPath + "\\" + GetDeviceID(m_GlobalAPI_Download_URL_With_ParameterList.ElementAt(i)) + ".zip";
				if (File.Exists(strPackagePath))
				{
					double length = new FileInfo(strPackagePath).Length;
					requiredSpace += length * 4.0;
				}
			}
			if (requiredSpace > freeSpace)
			{
				User_Messages(text, MessagesIcon.ERROR);
				MsgFor_StatusAndLog(text, Message_Update.BOTH);
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Type 1 returns bytes, 2 KB, 3 MB and 4 GB, using powers of 1024; any other type returns 0.
	/// </summary>
	private double ConvertSize(double bytes, int type)
	{
		try
		{
			switch (type)
			{
			case 1:
				return bytes;
			case 2:
				return bytes / 1024.0;
			case 3:
				return bytes / CalculateSquare(1024);
			case 4:
				return bytes / CalculateCube(1024);
			}
		}
		catch (Exception ex)
		{
			User_Messages("Exception thrown while extracting zip file", MessagesIcon.INFORMATION);
			MsgFor_StatusAndLog(ex.Message, Message_Update.LOG_FILE);
			return 0.0;
		}
		return 0.0;
	}

	public double CalculateSquare(int number)
	{
		return Math.Pow(number, 2.0);
	}

	public double CalculateCube(int number)
	{
		return Math.Pow(number, 3.0);
	}

	/// <summary>
	/// Only a process with the checked name that owns a main window counts; one without a window is
	/// not detected.
	/// </summary>
	private bool Check_for_ETool_process()
	{
		Process[] processes = Process.GetProcesses();
		for (int i = 0; i < processes.Length; i++)
		{
			if (processes[i].MainWindowHandle != IntPtr.Zero && processes[i].ProcessName.Equals("Calibr"))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Appends one line per message to a log file in the start folder; empty messages write
	/// nothing. Callers mostly pass empty file and method fields, so those parts of the line are
	/// blank.
	/// </summary>
	private void WriteLogFile(string fileName, string methodName, string message)
	{
		try
		{
			if (!string.IsNullOrEmpty(message))
			{
				using (FileStream stream = new FileStream(Application.StartupPath + "\\InCalUtilityLog.log", FileMode.Append, FileAccess.Write))
				{
					StreamWriter streamWriter = new StreamWriter(stream);
					streamWriter.WriteLine(DateTime.Now + " - " + fileName + " - " + methodName + " - " + message);
					streamWriter.Close();
				}
			}
		}
		catch (Exception ex)
		{
			User_Messages("Exception thrown while extracting zip file", MessagesIcon.INFORMATION);
			// The log file itself failed, so the reason goes to the status view only.
			MsgFor_StatusAndLog(ex.Message, Message_Update.STATUS_VIEW);
		}
	}

	/// <summary>
	/// From a worker thread the text is posted to the UI thread and appended later; on the UI
	/// thread it is appended at once.
	/// </summary>
	private void Status_Update(string strMsg)
	{
		if (InvokeRequired)
		{
			lblExtractioProgress.BeginInvoke((Action)delegate
			{
				textBox_Status.AppendText(strMsg + "\r\n");
			});
		}
		else
		{
			textBox_Status.AppendText(strMsg + "\r\n");
		}
	}

	private bool Copy_SRV_DFA_AND_Capture_Files_To_SharedData_folders()
	{
		label2.Text = Resources.CopyingSupportFiles;
		// Every installed tool is tried; one that fails makes the whole copy fail.
		bool result = Is_ETool_Installed_Than_Copy_SupportFiles(EtoolsGroup.TORRANIA_GROUP);
		result &= Is_ETool_Installed_Than_Copy_SupportFiles(EtoolsGroup.TORRANIA_ATS);
		result &= Is_ETool_Installed_Than_Copy_SupportFiles(EtoolsGroup.ENGINEERING);
		result &= Is_ETool_Installed_Than_Copy_SupportFiles(EtoolsGroup.TORRANIA_BPU);
		return result;
	}

	/// <summary>
	/// A group that is not installed counts as success, so it cannot make the combined result
	/// false.
	/// </summary>
	private bool Is_ETool_Installed_Than_Copy_SupportFiles(EtoolsGroup iETool)
	{
		if (bETools_Installed[(int)iETool])
		{
			return Copy_SRV_DFA_And_Capture_Files(iETool);
		}
		return true;
	}

	/// <summary>
	/// Reads the group's data folder from its Paths key and copies DFA files there; the Engineering
	/// group stops after that, while the others also copy SRV files to the same folder and capture
	/// files to the folder named by 'Simulator Path'. Returns false when the key is missing or a
	/// copy fails; a missing data value or folder skips copying and still returns true.
	/// </summary>
	private bool Copy_SRV_DFA_And_Capture_Files(EtoolsGroup iETools)
	{
		RegistryKey registryKey = null;
		string text = null;
		string strSharedDataValueName = "PwrGen Shared Data";
		string strDataValueName = "TorraNia Data";
		string strSimulatorValueName = "Simulator Path";
		switch (iETools)
		{
		case EtoolsGroup.TORRANIA_GROUP:
			registryKey = Registry.LocalMachine.OpenSubKey(strRegKey_For_Torrania_or_Engineering);
			strDataValueName = "TorraNia Data";
			break;
		case EtoolsGroup.TORRANIA_ATS:
			registryKey = Registry.LocalMachine.OpenSubKey(strRegKey_For_TorraniaATS);
			strDataValueName = "TorraNiaATS Data";
			break;
		case EtoolsGroup.TORRANIA_BPU:
			registryKey = Registry.LocalMachine.OpenSubKey(strRegKey_For_TorraniaBPU);
			strDataValueName = "TorraNiaBPU Data";
			break;
		case EtoolsGroup.ENGINEERING:
			registryKey = Registry.LocalMachine.OpenSubKey(strRegKey_For_Torrania_or_Engineering);
			strDataValueName = "Eng Data";
			// The Engineering data folder is kept globally because the copier sends each file
			// there and to the shared folder in turn.
			Global_Variable.strEngDatadir = (string)registryKey?.GetValue(strDataValueName);
			break;
		}
		if (registryKey == null)
		{
			User_Messages("Copying terminated as Support files path not found : " + strDataValueName, MessagesIcon.INFORMATION);
			MsgFor_StatusAndLog("Copying terminated as Support files path not found : " + strDataValueName, Message_Update.BOTH);
			return false;
		}
		// The shared data folder is read for every group, but only the Engineering copy uses it.
		Global_Variable.strSharedPath = (string)registryKey.GetValue(strSharedDataValueName);
		if (registryKey.GetValue(strDataValueName) != null)
		{
			text = (string)registryKey.GetValue(strDataValueName);
			MsgFor_StatusAndLog("Copying support files to folder : " + text, Message_Update.STATUS_VIEW);
			if (Check_Folder(text))
			{
				if (Check_Folder(strDFA_Files_folder))
				{
					if (!CollectFilesFromSubfolders_CopyToDataFolders(strDFA_Files_folder, text, iETools))
					{
						MsgFor_StatusAndLog("Failed to copy  Cal Support Files : " + text, Message_Update.STATUS_VIEW);
						User_Messages("Failed to copy  Cal Support Files", MessagesIcon.INFORMATION);
						return false;
					}
					if (iETools.Equals(EtoolsGroup.ENGINEERING))
					{
						MsgFor_StatusAndLog("SUCCESSFUL", Message_Update.STATUS_VIEW);
					}
				}
				else
				{
					MsgFor_StatusAndLog("No  support file provided with InCal zip file.Updating support files terminated!", Message_Update.STATUS_VIEW);
				}
				if (registryKey.GetValue(strDataValueName) != null && !iETools.Equals(EtoolsGroup.ENGINEERING))
				{
					if (Check_Folder(strSRV_Files_folder))
					{
						if (!CollectFilesFromSubfolders_CopyToDataFolders(strSRV_Files_folder, text, iETools))
						{
							MsgFor_StatusAndLog("Failed to copy Srv support files : " + text, Message_Update.STATUS_VIEW);
							User_Messages("Failed to copy service support file", MessagesIcon.INFORMATION);
							return false;
						}
						MsgFor_StatusAndLog("SUCCESSFUL", Message_Update.STATUS_VIEW);
					}
					else
					{
						MsgFor_StatusAndLog("No Srv support file provided with InCal zip file.Updating support files terminated!", Message_Update.STATUS_VIEW);
					}
				}
				if (registryKey.GetValue(strDataValueName) != null && !iETools.Equals(EtoolsGroup.ENGINEERING))
				{
					// text now names the capture destination, not the data folder.
					text = (string)registryKey.GetValue(strSimulatorValueName);
					MsgFor_StatusAndLog("Copying Capture files to folder : " + text, Message_Update.STATUS_VIEW);
					if (Check_Folder(text))
					{
						if (Check_Folder(strCAP_Files_folder))
						{
							if (!CollectFilesFromSubfolders_CopyToDataFolders(strCAP_Files_folder, text, iETools))
							{
								MsgFor_StatusAndLog("Failed to copy Capture files : " + text, Message_Update.STATUS_VIEW);
								User_Messages("Failed to copy Capture files", MessagesIcon.INFORMATION);
								return false;
							}
							MsgFor_StatusAndLog("SUCCESSFUL", Message_Update.STATUS_VIEW);
						}
						else
						{
							MsgFor_StatusAndLog("No Capture file provided with InCal zip file.Updating support files terminated!", Message_Update.STATUS_VIEW);
						}
					}
				}
			}
		}
		MsgFor_StatusAndLog("Finished copying support files at appropriate location");
		return true;
	}

	/// <summary>
	/// Copies files from a temporary folder into destDir keeping only the file name, so the
	/// subfolder layout is flattened and a later file with the same name overwrites an earlier one.
	/// The ATS and BPU groups take only files for their own device ids; other groups take
	/// everything. Each file goes through CheckInScope except capture files. The result reflects
	/// the last file handled; refused files are reported through Global_Variable.DeviceId instead.
	/// </summary>
	private bool CollectFilesFromSubfolders_CopyToDataFolders(string origDir, string destDir, EtoolsGroup iETools)
	{
		bool result = false;
		try
		{
			string strCopySource = "";
			string fileName = "";
			ExtractionProgressIndicator.Value = iZero;
			// The progress bar runs as a marquee during the copy and is set to a full continuous
			// bar at the end, whatever the outcome.
			ExtractionProgressIndicator.Style = ProgressBarStyle.Marquee;
			ExtractionProgressIndicator.MarqueeAnimationSpeed = iTen;
			string[] files = new string[1] { "" };
			if (Directory.Exists(origDir))
			{
				files = Directory.GetFiles(origDir, "*", SearchOption.AllDirectories);
			}
			switch (iETools)
			{
			// ATS: from the DFA or SRV folder only names beginning '10.' are taken, for example
			// '10.SRV' but not '21.SRV'; for captures the source becomes the group's own folder
			// under the capture tree and only .cap files are taken.
			case EtoolsGroup.TORRANIA_ATS:
				if (string.Compare(strCAP_Files_folder, origDir) != 0)
				{
					if (Directory.Exists(origDir))
					{
						files = Directory.GetFiles(origDir, "10.*", SearchOption.AllDirectories);
					}
					break;
				}
				origDir = Path.Combine(strCAP_Files_folder, "PGA", "ESDN", "CALIBRATE", "10", "PCATS");
				if (Directory.Exists(origDir))
				{
					files = Directory.GetFiles(origDir, "*.cap", SearchOption.AllDirectories);
				}
				break;
			// BPU: names beginning '112.' or '113.' from the DFA or SRV folder; for captures, .cap
			// files from the 112 folder and, when it exists, from the 113 folder.
			case EtoolsGroup.TORRANIA_BPU:
				if (string.Compare(strCAP_Files_folder, origDir) != 0)
				{
					if (Directory.Exists(origDir))
					{
						string[] files112 = Directory.GetFiles(origDir, "112.*", SearchOption.AllDirectories);
						string[] files113 = Directory.GetFiles(origDir, "113.*", SearchOption.AllDirectories);
						files = ConcatenateArrays(files112, files113) as string[];
					}
				}
				else
				{
					origDir = Path.Combine(strCAP_Files_folder, "PGA", "ESDN", "CALIBRATE", "112", "MPC3331");
					if (Directory.Exists(origDir))
					{
						string[] captures112 = Directory.GetFiles(origDir, "*.cap", SearchOption.AllDirectories);
						origDir = Path.Combine(strCAP_Files_folder, "PGA", "ESDN", "CALIBRATE", "113", "HMI401");
						string[] captures113 = (Directory.Exists(origDir) ? Directory.GetFiles(origDir, "*.cap", SearchOption.AllDirectories) : new string[0]);
						files = ConcatenateArrays(captures112, captures113) as string[];
					}
				}
				break;
			}
			if (files.Length > iZero)
			{
				foreach (string strFilePath in files)
				{
					// Engineering copies each accepted file twice, to its data folder and to the
					// shared folder, then deletes the decompressed copy CheckInScope made.
					if (iETools == EtoolsGroup.ENGINEERING)
					{
						FileInfo sourceFile = new FileInfo(strFilePath);
						fileName = sourceFile.Name;
						strCopySource = CheckInScope(fileName, sourceFile.FullName, EtoolsGroup.ENGINEERING);
						if (strCopySource == "")
						{
							result = false;
							continue;
						}
						FileInfo copySource = new FileInfo(strCopySource);
						FileInfo targetName = new FileInfo(strFilePath.Replace(origDir, destDir));
						string strTargetPath = destDir + "\\" + targetName.Name;
						FileInfo dataTarget = new FileInfo(strTargetPath);
						// Clearing attributes first lets File.Copy overwrite a read-only target.
						if (Find_file(strTargetPath))
						{
							dataTarget.Attributes = FileAttributes.Normal;
						}
						File.Copy(copySource.FullName, dataTarget.FullName, overwrite: true);
						// destDir is switched to the shared folder for the second copy and then
						// set to strEngDatadir; that restores the original destination because the
						// caller passed the same 'Eng Data' value.
						destDir = Global_Variable.strSharedPath;
						strTargetPath = destDir + "\\" + targetName.Name;
						FileInfo sharedTarget = new FileInfo(strTargetPath);
						if (Find_file(strTargetPath))
						{
							sharedTarget.Attributes = FileAttributes.Normal;
						}
						File.Copy(copySource.FullName, sharedTarget.FullName, overwrite: true);
						MsgFor_StatusAndLog("Replaced Support File Name : " + dataTarget.FullName, Message_Update.LOG_FILE);
						destDir = Global_Variable.strEngDatadir;
						// The source is deleted only when CheckInScope returned a different path,
						// that is a decompressed copy, not the extracted file itself.
						if (string.Compare(strCopySource, sourceFile.FullName) != 0 && File.Exists(strCopySource))
						{
							File.Delete(strCopySource);
						}
						result = true;
					}
					else
					{
						FileInfo sourceFile = new FileInfo(strFilePath);
						fileName = sourceFile.Name;
						// Capture files are copied as they are, with no scope check.
						// origDir is the capture folder or, for ATS and BPU, a folder under it.
						strCopySource = ((!origDir.StartsWith(strCAP_Files_folder)) ? CheckInScope(fileName, sourceFile.FullName, iETools) : strFilePath);
						if (strCopySource == "")
						{
							result = false;
							continue;
						}
						FileInfo copySource = new FileInfo(strCopySource);
						FileInfo targetName = new FileInfo(strFilePath.Replace(origDir, destDir));
						string strTargetPath = destDir + "\\" + targetName.Name;
						FileInfo target = new FileInfo(strTargetPath);
						if (Find_file(strTargetPath))
						{
							target.Attributes = FileAttributes.Normal;
						}
						File.Copy(copySource.FullName, target.FullName, overwrite: true);
						MsgFor_StatusAndLog("Replaced Support File Name : " + target.FullName, Message_Update.LOG_FILE);
						result = true;
					}
				}
			}
			else
			{
				// An empty listing is not an error: the copy reports success.
				result = true;
				MsgFor_StatusAndLog("Support files not found, copying terminated!", Message_Update.STATUS_VIEW);
			}
		}
		catch (UnauthorizedAccessException ex)
		{
			result = false;
			User_Messages("Exception thrown while extracting zip file", MessagesIcon.INFORMATION);
			MsgFor_StatusAndLog(ex.Message, Message_Update.LOG_FILE);
		}
		catch (Exception ex)
		{
			result = false;
			User_Messages("Exception thrown while extracting zip file", MessagesIcon.INFORMATION);
			MsgFor_StatusAndLog(ex.Message, Message_Update.LOG_FILE);
		}
		ExtractionProgressIndicator.Style = ProgressBarStyle.Continuous;
		ExtractionProgressIndicator.MarqueeAnimationSpeed = iZero;
		ExtractionProgressIndicator.Value = iHundred;
		return result;
	}

	/// <summary>
	/// Joins arrays of one element type into a new array in argument order. For lengths 3 and 2 the
	/// result has length 5 and the second array starts at offset 3. A null argument list, an empty
	/// one or mixed element types throw.
	/// </summary>
	private static Array ConcatenateArrays(params Array[] arrays)
	{
		if (arrays == null)
		{
			throw new ArgumentNullException("arrays");
		}
		if (arrays.Length == iZero)
		{
			throw new ArgumentException("No arrays specified");
		}
		Type elementType = arrays[iZero].GetType().GetElementType();
		int num = arrays[iZero].Length;
		for (int i = 1; i < arrays.Length; i++)
		{
			if (arrays[i].GetType().GetElementType() != elementType)
			{
				throw new ArgumentException("Arrays must all be of the same type");
			}
			num += arrays[i].Length;
		}
		Array array = Array.CreateInstance(elementType, num);
		int nOffset = iZero;
		foreach (Array source in arrays)
		{
			Array.Copy(source, iZero, array, nOffset, source.Length);
			nOffset += source.Length;
		}
		return array;
	}

	private bool IsCritical(Exception ex)
	{
		MsgFor_StatusAndLog(ex.Message, Message_Update.LOG_FILE);
		if (ex is OutOfMemoryException)
		{
			return true;
		}
		if (ex is AppDomainUnloadedException)
		{
			return true;
		}
		if (ex is BadImageFormatException)
		{
			return true;
		}
		if (ex is CannotUnloadAppDomainException)
		{
			return true;
		}
		if (ex is InvalidProgramException)
		{
			return true;
		}
		if (ex is ThreadAbortException)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Off the UI thread it posts itself to the UI thread, and the text then shown gains the suffix
	/// ' (THREAD2)'.
	/// </summary>
	public void WriteTextSafe(string text)
	{
		if (label2.InvokeRequired)
		{
			Action method = delegate
			{
				WriteTextSafe($"{text} (THREAD2)");
			};
			label2.BeginInvoke(method);
		}
		else
		{
			label2.Text = text;
		}
	}

	/// <summary>
	/// Returns the text after the first '=', so '...?deviceid=28' gives '28'. Without '=' IndexOf
	/// gives -1, the start becomes 0 and the whole string comes back.
	/// </summary>
	public string GetDeviceID(string strZIP_File_Path)
	{
		int nStart = strZIP_File_Path.IndexOf("=") + 1;
		int nLength = strZIP_File_Path.Length - nStart;
		return strZIP_File_Path.Substring(nStart, nLength);
	}

	/// <summary>
	/// Two modes. With a source path it validates that one zip and extracts it on the calling
	/// thread. With an empty source it validates every downloaded package, starts worker threads
	/// over the valid ones, waits for all of them and, for a group selection, repacks the extracted
	/// files into one zip.
	/// </summary>
	private bool InCal_ZipFile_Extraction(string strSourcePath, string strDestinationPath)
	{
		ExtractionProgressIndicator.Visible = true;
		lblExtractioProgress.Visible = true;
		FilesExtracted = iZero;
		TotalFiles = 0L;
		m_DownloadFile_List.Clear();
		Application.DoEvents();
		label2.Text = Resources.InCalZipFileExtraction;
		ExtractionProgressIndicator.Maximum = iHundred;
		ExtractionProgressIndicator.Style = ProgressBarStyle.Continuous;
		if (strSourcePath == "")
		{
			if (iHaveZipFileCheck.Checked || (!strSelectedModelName.Equals("ALL") && !strSelectedModelName.Equals("CONSUMER") && !strSelectedModelName.Equals("COMMERCIAL")))
			{
				MsgFor_StatusAndLog("Validating InCal Zip file " + TextBox__InCalZipfile_Path.Text + " - IN PROGRESS…", Message_Update.STATUS_VIEW);
			}
			else
			{
				MsgFor_StatusAndLog("Validating InCal Zip file " + strSelectedModelName + ".zip - IN PROGRESS…", Message_Update.STATUS_VIEW);
			}
			List<string> list = new List<string>();
			int num = 0;
			for (int i = 0; i < m_GlobalAPI_Download_URL_With_ParameterList.Count(); i++)
			{
				string deviceID = GetDeviceID(m_GlobalAPI_Download_URL_With_ParameterList.ElementAt(i));
				TextBox__InCalZipfile_Path.Text = m_strDownloadFullPath + "\\" + deviceID + ".zip";
				int nzipFileCount = 0;
				// Messages are suppressed per package, so an invalid package, for instance a
				// zero-size file from a failed download, is skipped quietly; ErrorException
				// instead abandons every package.
				ErrorType errorType = Is_Valid_InCal_ZipFile(TextBox__InCalZipfile_Path.Text, ref nzipFileCount, bIShowMessage: false);
				if (errorType == ErrorType.ErrorTrue)
				{
					list.Add(TextBox__InCalZipfile_Path.Text);
					num++;
					// TotalFiles becomes the entry total of all valid packages: with 120 and 80
					// entries it is 200, so each entry moves the bar by half a percent.
					TotalFiles += nzipFileCount;
				}
				else if (errorType == ErrorType.ErrorException)
				{
					list.Clear();
					break;
				}
			}
			if (list.Count() == 0)
			{
				MsgFor_StatusAndLog("InCal extraction is FAILED", Message_Update.STATUS_VIEW);
				User_Messages("InCal Extraction Utility failed to process InCal zip file, please try with other InCal zip file", MessagesIcon.ERROR);
				return false;
			}
			// For a group, any old group zip is deleted and a staging folder named after the group
			// is created; the workers extract entries there as well.
			if (!iHaveZipFileCheck.Checked && (strSelectedModelName.Equals("ALL") || strSelectedModelName.Equals("CONSUMER") || strSelectedModelName.Equals("COMMERCIAL")))
			{
				if (Find_file(m_strDownloadFullPath + "\\" + strSelectedModelName + ".zip"))
				{
					File.Delete(m_strDownloadFullPath + "\\" + strSelectedModelName + ".zip");
				}
				Directory.CreateDirectory(m_strDownloadFullPath + "\\" + strSelectedModelName);
				MsgFor_StatusAndLog("InCal " + m_strDownloadFullPath + "\\" + strSelectedModelName + ".zip file validation SUCCESSFUL", Message_Update.STATUS_VIEW);
				MsgFor_StatusAndLog("InCal Extraction Source Directory: " + m_strDownloadFullPath + "\\" + strSelectedModelName + ".zip", Message_Update.LOG_FILE);
				TextBox__InCalZipfile_Path.Text = m_strDownloadFullPath + "\\" + strSelectedModelName + ".zip";
			}
			else
			{
				MsgFor_StatusAndLog("InCal " + TextBox__InCalZipfile_Path.Text + " file validation SUCCESSFUL", Message_Update.STATUS_VIEW);
				MsgFor_StatusAndLog("InCal Extraction Source Directory: " + TextBox__InCalZipfile_Path.Text, Message_Update.LOG_FILE);
			}
			// Packages go to threads in batches of ten, and each batch is copied before the shared
			// lists are cleared. For 25 valid packages that is three threads with 10, 10 and 5.
			ThreadParameters threadParameters = new ThreadParameters();
			for (int j = 0; j < list.Count(); j++)
			{
				threadParameters.m_SourcePath_List.Add(list.ElementAt(j));
				threadParameters.m_DestinationPath_List.Add(strDestinationPath);
				threadParameters.m_nTotalFilesCount = (int)TotalFiles;
				if (j != list.Count() - 1 && (j + 1) % 10 != 0)
				{
					continue;
				}
				ThreadParameters batch = new ThreadParameters();
				batch.m_nTotalFilesCount = threadParameters.m_nTotalFilesCount;
				batch.m_DestinationPath_List = new List<string>(threadParameters.m_DestinationPath_List);
				batch.m_SourcePath_List = new List<string>(threadParameters.m_SourcePath_List);
				new Thread(WorkerThreadDownloadInCal_ZipFile_Extraction)
				{
					IsBackground = true
				}.Start(batch);
				Application.DoEvents();
				Thread.Sleep(10);
				threadParameters.m_SourcePath_List.Clear();
				threadParameters.m_DestinationPath_List.Clear();
			}
			// The UI thread polls until each valid package has reported a result, pumping messages
			// so the posted status and progress updates appear.
			while (m_DownloadFile_List.Count() != list.Count())
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			ExtractionProgressIndicator.Value = 100;
			if (!iHaveZipFileCheck.Checked && (strSelectedModelName.Equals("ALL") || strSelectedModelName.Equals("CONSUMER") || strSelectedModelName.Equals("COMMERCIAL")))
			{
				try
				{
					MsgFor_StatusAndLog("InCal: " + m_strDownloadFullPath + "\\" + strSelectedModelName + ".zip Creation IN PROGRESS…", Message_Update.STATUS_VIEW);
					// The staging folder is zipped without following reparse points, saved as
					// '<group>.zip' and then deleted.
					using (ZipFile zipFile = new ZipFile())
					{
						zipFile.AddDirectoryWillTraverseReparsePoints = false;
						zipFile.AddDirectory(m_strDownloadFullPath + "\\" + strSelectedModelName);
						zipFile.Save(m_strDownloadFullPath + "\\" + strSelectedModelName + ".zip");
						Directory.Delete(m_strDownloadFullPath + "\\" + strSelectedModelName, recursive: true);
					}
					MsgFor_StatusAndLog("InCal: " + m_strDownloadFullPath + "\\" + strSelectedModelName + ".zip Created SUCCESSFUL", Message_Update.STATUS_VIEW);
				}
				catch (Exception ex)
				{
					MsgFor_StatusAndLog("Error in zip file creation: " + ex.Message, Message_Update.LOG_FILE);
				}
			}
		}
		else
		{
			MsgFor_StatusAndLog("Validating InCal Zip file " + strSourcePath + " - IN PROGRESS…", Message_Update.STATUS_VIEW);
			int nzipFileCount = 0;
			if (ErrorType.ErrorTrue != Is_Valid_InCal_ZipFile(strSourcePath, ref nzipFileCount))
			{
				MsgFor_StatusAndLog("InCal extraction to : " + strSourcePath + " FAILED", Message_Update.STATUS_VIEW);
				User_Messages("InCal Extraction Utility failed to process InCal zip file, please try with other InCal zip file", MessagesIcon.ERROR);
				return false;
			}
			MsgFor_StatusAndLog("InCal " + strSourcePath + " file validation SUCCESSFUL", Message_Update.STATUS_VIEW);
			MsgFor_StatusAndLog("InCal Extraction Source Directory: " + strSourcePath, Message_Update.LOG_FILE);
			return InCal_ZipFile_ExtractionUsingThread(strSourcePath, strDestinationPath);
		}
		// Only the download path reaches here; it fails if any worker reported 0.
		return !m_DownloadFile_List.Contains(0);
	}

	/// <summary>
	/// Runs on a background thread and extracts its batch one package after another.
	/// </summary>
	public void WorkerThreadDownloadInCal_ZipFile_Extraction(object objThread)
	{
		ThreadParameters threadParameters = (ThreadParameters)objThread;
		for (int i = 0; i < threadParameters.m_DestinationPath_List.Count(); i++)
		{
			InCal_ZipFile_ExtractionUsingThread(threadParameters.m_SourcePath_List[i], threadParameters.m_DestinationPath_List[i], threadParameters.m_nTotalFilesCount);
		}
	}

	/// <summary>
	/// Extracts every entry of one zip to strDestinationPath and sorts support files into the
	/// temporary folders. Entries are counted in FilesExtracted whether written or skipped, and the
	/// percentage is recomputed after each one. The result goes into m_DownloadFile_List: 1 after
	/// the whole zip, or 0 when an exception stops it.
	/// </summary>
	private bool InCal_ZipFile_ExtractionUsingThread(string strSourcePath, string strDestinationPath, long nTotalFiles = 0L)
	{
		using (ZipFile zipFile = ZipFile.Read(strSourcePath))
		{
			try
			{
				string text;
				// The offline call passes no total, so the zip's own entry count becomes the
				// denominator; workers keep the total their caller set.
				if (nTotalFiles == 0L)
				{
					TotalFiles = zipFile.Count;
				}
				else
				{
					lock (locker)
					{
						MsgFor_StatusAndLog("InCal Extraction Source Directory: " + strSourcePath, Message_Update.LOG_FILE);
					}
				}
				foreach (ZipEntry item in zipFile)
				{
					bool flag = false;
					text = item.FileName;
					// Entries that would resolve outside the destination are not written but are
					// still counted, so the percentage reaches 100.
					if (!IsEntryWithinFolder(strDestinationPath, text))
					{
						MsgFor_StatusAndLog("Skipped zip entry outside extraction folder: " + text, Message_Update.LOG_FILE);
						Interlocked.Increment(ref FilesExtracted);
						continue;
					}
					// Group downloads also extract each entry into the staging folder for
					// repacking. The info file and the spreadsheet occur in several packages, so
					// under the lock only the first copy is written there.
					if (!iHaveZipFileCheck.Checked && (strSelectedModelName.Equals("ALL") || strSelectedModelName.Equals("CONSUMER") || strSelectedModelName.Equals("COMMERCIAL")))
					{
						if (text.ToUpper().EndsWith("ESDNINFO.DAT") || text.EndsWith(strControlSoftwareUpdateFileName))
						{
							string strStagedPath = m_strDownloadFullPath + "\\" + strSelectedModelName + "\\" + text;
							strStagedPath = strStagedPath.Replace("/", "\\");
							lock (locker)
							{
								if (!Find_file(strStagedPath))
								{
									item.ExtractExistingFile = ExtractExistingFileAction.OverwriteSilently;
									item.Extract(m_strDownloadFullPath + "\\" + strSelectedModelName);
								}
							}
						}
						else
						{
							item.ExtractExistingFile = ExtractExistingFileAction.OverwriteSilently;
							item.Extract(m_strDownloadFullPath + "\\" + strSelectedModelName);
						}
					}
					// Support-folder entries with SRV, DFA or CAP extensions go to the matching
					// temporary folder and, since flag stays false, to the destination too. A DOC
					// or DOCX already open elsewhere is skipped; any other entry falls through to
					// the normal extraction.
					if (item.FileName.ToUpper().Contains(strSupportFilesFolder.ToUpper()))
					{
						if (text.ToUpper().EndsWith(strFileType_SRVFile))
						{
							item.Extract(strSRV_Files_folder, ExtractExistingFileAction.OverwriteSilently);
						}
						else if (text.ToUpper().EndsWith(strFileType_DFAFile))
						{
							item.Extract(strDFA_Files_folder, ExtractExistingFileAction.OverwriteSilently);
						}
						else if (text.ToUpper().EndsWith(strFileType_CAPFile))
						{
							item.Extract(strCAP_Files_folder, ExtractExistingFileAction.OverwriteSilently);
						}
						else if (text.ToUpper().EndsWith(strFileType_DOC) || text.ToUpper().EndsWith(strFileType_DOCX))
						{
							string strTargetPath = strDestinationPath + text;
							strTargetPath = strTargetPath.Replace("/", "\\");
							if (Find_file(strTargetPath) && FileIsLocked(strTargetPath))
							{
								Interlocked.Increment(ref FilesExtracted);
								flag = true;
							}
						}
					}
					else
					{
						// Outside the support folder, .DB entries are never written, only counted.
						if (text.ToUpper().EndsWith(strFileType_DBFile))
						{
							Interlocked.Increment(ref FilesExtracted);
							continue;
						}
						if (text.ToUpper().EndsWith("ESDNINFO.DAT") || text.EndsWith(strControlSoftwareUpdateFileName))
						{
							// Several workers can hold packages with the same info file and
							// spreadsheet, so the lock makes the locked-target check and the
							// extraction one step.
							lock (locker)
							{
								// With strDestinationPath 'D:\' and entry 'PGA/ESDN/ESDNINFO.DAT'
								// the target is 'D:\PGA\ESDN\ESDNINFO.DAT'.
								string strTargetPath = strDestinationPath + text;
								strTargetPath = strTargetPath.Replace("/", "\\");
								if (Find_file(strTargetPath) && FileIsLocked(strTargetPath))
								{
									Interlocked.Increment(ref FilesExtracted);
									flag = true;
								}
								if (!flag)
								{
									item.ExtractExistingFile = ExtractExistingFileAction.OverwriteSilently;
									item.Extract(strDestinationPath);
									Interlocked.Increment(ref FilesExtracted);
									flag = true;
								}
							}
						}
					}
					// Every entry not handled above is written to the destination, overwriting
					// existing files.
					if (!flag)
					{
						item.ExtractExistingFile = ExtractExistingFileAction.OverwriteSilently;
						item.Extract(strDestinationPath);
						Interlocked.Increment(ref FilesExtracted);
					}
					// Integer division: 150 of 200 entries gives 75. From 99 the value is shown as
					// 100, so 199 of 200 already reads 100 %.
					percentExt = 100 * FilesExtracted / TotalFiles;
					if (percentExt >= 99)
					{
						percentExt = 100L;
					}
					// Workers post the label and bar updates to the UI thread and also pause for
					// 10 ms at every fifth percent.
					if (InvokeRequired)
					{
						lblExtractioProgress.BeginInvoke((Action)delegate
						{
							lblExtractioProgress.Text = "Extraction Process " + percentExt.ToString("#,##0") + " % Completed";
						});
						ExtractionProgressIndicator.BeginInvoke((Action)delegate
						{
							ExtractionProgressIndicator.Value = (int)percentExt;
						});
						if (percentExt % 5 == 0L)
						{
							Application.DoEvents();
							Thread.Sleep(10);
						}
					}
					else
					{
						lblExtractioProgress.Text = "Extraction Process " + percentExt.ToString("#,##0") + " % Completed";
						ExtractionProgressIndicator.Value = (int)percentExt;
						Application.DoEvents();
					}
				}
			}
			catch (Exception ex)
			{
				// A failure stops this zip: the message is logged and 0 is recorded, which makes
				// the download path return false.
				MsgFor_StatusAndLog("InCal extraction to : " + strSourcePath + " FAILED", Message_Update.STATUS_VIEW);
				lock (locker)
				{
					Do_While_Exception(ex);
				}
				lock (locker)
				{
					m_DownloadFile_List.Add(0);
				}
				return false;
			}
		}
		lock (locker)
		{
			m_DownloadFile_List.Add(1);
		}
		return true;
	}

	/// <summary>
	/// Resolves the entry against the base folder and checks that the result still starts with it.
	/// With base 'D:\' the entry 'PGA/a.txt' passes, while '../a.txt' under base 'D:\Data' resolves
	/// to 'D:\a.txt' and fails. The added separator stops 'D:\Data2' from matching base 'D:\Data',
	/// and an empty base means the current directory.
	/// </summary>
	private static bool IsEntryWithinFolder(string strBaseFolder, string strEntryName)
	{
		string baseFull = Path.GetFullPath(string.IsNullOrEmpty(strBaseFolder) ? "." : strBaseFolder);
		if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
		{
			baseFull += Path.DirectorySeparatorChar;
		}
		string entryFull = Path.GetFullPath(Path.Combine(baseFull, strEntryName.Replace('/', Path.DirectorySeparatorChar)));
		return entryFull.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// Tries to open the file for exclusive read; an IOException, such as a sharing violation while
	/// another process holds it, means locked. OpenOrCreate would create a missing file, so callers
	/// check that it exists first. Other exceptions reach the caller.
	/// </summary>
	public bool FileIsLocked(string strFullFileName)
	{
		bool result = false;
		try
		{
			FileStream fileStream = File.Open(strFullFileName, FileMode.OpenOrCreate, FileAccess.Read, FileShare.None);
			fileStream.Close();
			fileStream?.Dispose();
		}
		catch (IOException)
		{
			result = true;
		}
		return result;
	}

	private void Do_While_Exception(Exception ex)
	{
		MsgFor_StatusAndLog(ex.Message, Message_Update.LOG_FILE);
	}

	/// <summary>
	/// Ends the message loop of the calling thread; the caller's remaining code still runs.
	/// </summary>
	private void Exit_Application()
	{
		Application.ExitThread();
	}

	/// <summary>
	/// The local variable hides the static field of the same name, hence the class-qualified
	/// assignment. A setting 'd:' becomes 'D:\'.
	/// </summary>
	private void Set_Default_InCal_Path()
	{
		string strInCalDrive = null;
		if (Parser_bsetting_file_for_InCal(ref strInCalDrive))
		{
			strInCalDrive = strInCalDrive.ToUpper();
			Form_InCalExtractor.strInCalDrive = strInCalDrive + "\\";
		}
	}

	private bool Parser_bsetting_file_for_InCal(ref string strInCalDrive)
	{
		MsgFor_StatusAndLog("Reading Default InCal location from ETools settings");
		if (!Find_From_Configuration_File("Paths", "ESDN_Gateway_Location", ref strInCalDrive))
		{
			return false;
		}
		return true;
	}

	private bool Check_Folder(string strFolder)
	{
		if (Directory.Exists(strFolder))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Counts files in subfolders too; a folder holding only empty subfolders reports no files.
	/// </summary>
	private bool Check_FolderFiles(string strFolder)
	{
		string[] array = new string[1] { "" };
		if (Directory.Exists(strFolder))
		{
			array = Directory.GetFiles(strFolder, "*", SearchOption.AllDirectories);
		}
		if (array.Length != 0)
		{
			return true;
		}
		return false;
	}

	private void Validate_OR_Create_InCalFolder(string strInCalPath)
	{
		if (!Check_Folder(strInCalPath) && !Create_InCal_Folder(strInCalPath))
		{
			MsgFor_StatusAndLog("Failed to access InCal folder");
			User_Messages("InCal Extraction Utility failed to access InCal folder,Please contact Torrania Support team or Distributor", MessagesIcon.ERROR);
		}
	}

	private bool Create_InCal_Folder(string strInCalPath)
	{
		string path = (strInCalDrive = Directory.GetDirectoryRoot(Directory.GetCurrentDirectory())) + "PGA";
		Directory.CreateDirectory(path);
		if (Check_Folder(path))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Filling bETools_Installed is what later steps use; the working-folder check runs whichever
	/// way the search goes.
	/// </summary>
	private void Find_ETools()
	{
		if (Find_Utility_Supported_ETools())
		{
			Validate_Utility_Folder_For_ETools();
		}
		else
		{
			Validate_Utility_Folder_For_ETools();
		}
	}

	/// <summary>
	/// In effect the current directory must hold both the settings file and the tool executable,
	/// and the settings version must then pass; otherwise the user is told and the application
	/// exits.
	/// </summary>
	private void Validate_Utility_Folder_For_ETools()
	{
		bool[] array = new bool[3];
		array[0] = Find_file(strConfigFile);
		array[1] = Find_file(strCalibrExe);
		if ((array[0] && array[1]) || (array[0] && array[2]))
		{
			if (!Check_EToolsVersion_From_BSettingsFile())
			{
				User_Messages("No compatible 'Electronic Tool' detected on the machine \n\nExtractor shall now abort", MessagesIcon.STOP);
				MsgFor_StatusAndLog("No compatible 'Electronic Tool' detected on the machine \n\nExtractor shall now abort.");
				Exit_Application();
			}
		}
		else
		{
			User_Messages("Supporting application not found on the machine.\n\nExtractor shall now abort", MessagesIcon.STOP);
			MsgFor_StatusAndLog("Supporting application not found on the machine.\n\nExtractor shall now abort");
			Exit_Application();
		}
	}

	/// <summary>
	/// Checks each group's Config key and records the result; returns true if any group is
	/// installed. The order matters for shared fields each check overwrites, such as the registry
	/// build number.
	/// </summary>
	private bool Find_Utility_Supported_ETools()
	{
		bETools_Installed[(int)EtoolsGroup.TORRANIA_GROUP] = Find_Installed_ETools_From_WindowsRegistry(EtoolsGroup.TORRANIA_GROUP);
		bETools_Installed[(int)EtoolsGroup.TORRANIA_ATS] = Find_Installed_ETools_From_WindowsRegistry(EtoolsGroup.TORRANIA_ATS);
		bETools_Installed[(int)EtoolsGroup.TORRANIA_BPU] = Find_Installed_ETools_From_WindowsRegistry(EtoolsGroup.TORRANIA_BPU);
		bETools_Installed[(int)EtoolsGroup.ENGINEERING] = Find_Installed_ETools_From_WindowsRegistry(EtoolsGroup.ENGINEERING);
		if (bETools_Installed[(int)EtoolsGroup.TORRANIA_GROUP] || bETools_Installed[(int)EtoolsGroup.TORRANIA_ATS] || bETools_Installed[(int)EtoolsGroup.ENGINEERING] || bETools_Installed[(int)EtoolsGroup.TORRANIA_BPU])
		{
			return true;
		}
		return false;
	}

	private bool Find_Installed_ETools_From_WindowsRegistry(EtoolsGroup iETools)
	{
		RegistryKey registryKey = null;
		switch (iETools)
		{
		// TorraNia and the Engineering Tool share one Config key. They are told apart by their
		// version values below.
		case EtoolsGroup.TORRANIA_GROUP:
		case EtoolsGroup.ENGINEERING:
			registryKey = Registry.LocalMachine.OpenSubKey(strConfig_RegKey_For_Torrania_or_Engineering);
			break;
		case EtoolsGroup.TORRANIA_ATS:
			registryKey = Registry.LocalMachine.OpenSubKey(strConfig_RegKey_For_TorraniaATS);
			break;
		case EtoolsGroup.TORRANIA_BPU:
			registryKey = Registry.LocalMachine.OpenSubKey(strConfig_RegKey_For_TorraniaBPU);
			break;
		}
		if (registryKey == null)
		{
			return false;
		}
		MsgFor_StatusAndLog("Validating Etools registry entry");
		// For the non-Engineering groups, installed means the product version value exists and its
		// 'Tool Version' passes Check_for_EToolsMainVersion; a group without those values counts
		// as not installed.
		if (iETools == EtoolsGroup.TORRANIA_GROUP || iETools == EtoolsGroup.TORRANIA_ATS || iETools == EtoolsGroup.TORRANIA_BPU)
		{
			MsgFor_StatusAndLog("Validating Etools Version");
			if (registryKey.GetValue("Bravo Version") != null)
			{
				// The value is cast to int, so it has to be stored as a DWORD.
				iRegValue_For_BravoVersion = (int)registryKey.GetValue("Bravo Version");
			}
			if (registryKey.GetValue("TorraNia Version") != null)
			{
				// Version texts are appended with a space. List_Torrania_Group later looks for
				// product markers in the combined text.
				strRegValue_For_Torrania = strRegValue_For_Torrania + " " + (string)registryKey.GetValue("TorraNia Version");
				if (registryKey.GetValue("Tool Version") != null)
				{
					string strEToolsVersion = (string)registryKey.GetValue("Tool Version");
					MsgFor_StatusAndLog("Tool Version :" + strEToolsVersion, Message_Update.LOG_FILE);
					return Check_for_EToolsMainVersion(strEToolsVersion);
				}
			}
		}
		else if (iETools == EtoolsGroup.ENGINEERING)
		{
			if (registryKey.GetValue("Bravo Version") != null)
			{
				iRegValue_For_BravoVersion = (int)registryKey.GetValue("Bravo Version");
			}
			// The Engineering group also needs its own version value, a passing 'Tool Version' and
			// a positive answer from IsEngineeringToolActive; an exception there counts as not
			// installed.
			if (registryKey.GetValue("EngTool Version") != null && registryKey.GetValue("Tool Version") != null)
			{
				string strEToolsVersion = (string)registryKey.GetValue("Tool Version");
				if (Check_for_EToolsMainVersion(strEToolsVersion))
				{
					try
					{
						return Global_Variable.IsEngineeringToolActive();
					}
					catch
					{
						WriteLogFile("", "", "Engineering tool is not active");
						return false;
					}
				}
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Uses the first four characters without 'V' as a number. 'V8.5.2' becomes 8.5, is accepted
	/// and lowers bVersionBelow8point5; 'V8.0' is accepted and leaves it unchanged. Text that does
	/// not parse makes double.Parse throw. Below 8.0 a nonzero build number alone decides,
	/// otherwise the older version texts are matched.
	/// </summary>
	private bool Check_for_EToolsMainVersion(string strEToolsVersion)
	{
		string text = strEToolsVersion;
		if (text.Length > 4)
		{
			text = text.Remove(4);
		}
		text = text.Replace("V", "");
		if (double.Parse(text, CultureInfo.InvariantCulture) >= 8.0)
		{
			bVersionBelow8point5 &= double.Parse(text, CultureInfo.InvariantCulture) < 8.5;
			return true;
		}
		if (iRegValue_For_BravoVersion != 0)
		{
			if (iRegValue_For_BravoVersion > iBravoVersion)
			{
				return true;
			}
		}
		else if (strEToolsVersion.Contains(strV8pt0))
		{
			if (strUtilityVersion.Contains(strV8pt0))
			{
				return true;
			}
		}
		else if (strEToolsVersion.Contains(strV8pt5))
		{
			bVersionBelow8point5 = false;
			if (strUtilityVersion.Contains(strV8pt5))
			{
				return true;
			}
		}
		else if (strEToolsVersion.Contains(strV9pt0))
		{
			bVersionBelow8point5 = false;
			if (strUtilityVersion.Contains(strV9pt0))
			{
				return true;
			}
		}
		else if (strEToolsVersion.Contains(strV7pt5))
		{
			// An older release ends the application; the method itself still returns false.
			User_Messages("No compatible 'Electronic Tool' detected on the machine.\n\nExtractor shall now abort", MessagesIcon.STOP);
			MsgFor_StatusAndLog("No compatible 'Electronic Tool' detected on the machine.");
			Exit_Application();
		}
		else if (strEToolsVersion.Contains(strV1pt0))
		{
			// V1.0 and V2.0 are accepted unless this utility's own version contains V8.0.
			bVersionBelow8point5 = false;
			if (!strUtilityVersion.Contains(strV8pt0))
			{
				return true;
			}
		}
		else if (strEToolsVersion.Contains(strV2pt0))
		{
			bVersionBelow8point5 = false;
			if (!strUtilityVersion.Contains(strV8pt0))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A missing or empty file returns ErrorFalse with only a status line, even when bIShowMessage
	/// is true. Otherwise a valid zip returns ErrorTrue and sets nzipFileCount; an invalid one is
	/// logged, and a message box appears when requested or when reading threw.
	/// </summary>
	private ErrorType Is_Valid_InCal_ZipFile(string strZipFile, ref int nzipFileCount, bool bIShowMessage = true)
	{
		ErrorType errorType = ErrorType.ErrorFalse;
		FileInfo fileInfo = new FileInfo(strZipFile);
		if (!fileInfo.Exists || fileInfo.Length == 0L)
		{
			MsgFor_StatusAndLog("InCal" + strZipFile + " file is Empty or does not exist", Message_Update.STATUS_VIEW);
			return errorType;
		}
		try
		{
			if (strZipFile != null && !strZipFile.Equals("Select the downloaded InCal zip File"))
			{
				errorType = Check_For_ESDNINFO_DAT_File(strZipFile, ref nzipFileCount);
				if (errorType == ErrorType.ErrorTrue)
				{
					return errorType;
				}
			}
			MsgFor_StatusAndLog("InCal zip file validation FAILED", Message_Update.BOTH);
		}
		catch (FileLoadException)
		{
		}
		if (errorType == ErrorType.ErrorException || bIShowMessage)
		{
			User_Messages("Invalid InCal zip file. Please select a valid InCal zip file.", MessagesIcon.ERROR);
		}
		return errorType;
	}

	/// <summary>
	/// A zip is valid when DotNetZip's CheckZip accepts it and some entry is named exactly
	/// 'PGA/ESDN/ESDNINFO.DAT', compared case-sensitively with forward slashes. nzipFileCount then
	/// gets every entry of the zip, directory entries included. Any exception gives ErrorException.
	/// </summary>
	private ErrorType Check_For_ESDNINFO_DAT_File(string strSourcePath, ref int nzipFileCount)
	{
		try
		{
			FileInfo fileInfo = new FileInfo(strSourcePath);
			if (fileInfo.Length != 0L && ZipFile.CheckZip(strSourcePath))
			{
				using (ZipFile zipFile = ZipFile.Read(strSourcePath))
				{
					if (zipFile.Count == 0)
					{
						return ErrorType.ErrorFalse;
					}
					foreach (ZipEntry item in zipFile)
					{
						if (item.FileName.Equals("PGA/ESDN/ESDNINFO.DAT"))
						{
							nzipFileCount = zipFile.Count;
							return ErrorType.ErrorTrue;
						}
					}
				}
			}
		}
		catch (Exception)
		{
			return ErrorType.ErrorException;
		}
		return ErrorType.ErrorFalse;
	}

	/// <summary>
	/// Reads Tool_Version from the settings file and trims it like the registry check: 8.0 or
	/// higher passes. Unlike the registry check, V1.0 and V2.0 pass only when this utility's
	/// version contains V8.5 or V9.0. A missing setting returns false.
	/// </summary>
	private bool Check_EToolsVersion_From_BSettingsFile()
	{
		string strEToolsVersion = null;
		string text = null;
		if (Parser_bsetting_file_for_EToolVersion(ref strEToolsVersion))
		{
			text = strEToolsVersion;
			if (4 < text.Length)
			{
				text = text.Remove(4);
			}
			text = text.Replace("V", "");
			if (double.Parse(text, CultureInfo.InvariantCulture) >= 8.0)
			{
				return true;
			}
			if (strEToolsVersion == null)
			{
				return true;
			}
			if (strEToolsVersion.Contains(strV8pt5))
			{
				bVersionBelow8point5 = false;
				if (strUtilityVersion.Contains(strV8pt5))
				{
					return true;
				}
			}
			else if (strEToolsVersion.Contains(strV9pt0))
			{
				bVersionBelow8point5 = false;
				if (strUtilityVersion.Contains(strV9pt0))
				{
					return true;
				}
			}
			else if (strEToolsVersion.Contains(strV1pt0))
			{
				bVersionBelow8point5 = false;
				if (strUtilityVersion.Contains(strV8pt5) || strUtilityVersion.Contains(strV9pt0))
				{
					return true;
				}
			}
			else if (strEToolsVersion.Contains(strV2pt0))
			{
				bVersionBelow8point5 = false;
				if (strUtilityVersion.Contains(strV8pt5) || strUtilityVersion.Contains(strV9pt0))
				{
					return true;
				}
			}
		}
		return false;
	}

	private bool Parser_bsetting_file_for_EToolVersion(ref string strEToolsVersion)
	{
		if (!Find_From_Configuration_File("Config", "Tool_Version", ref strEToolsVersion))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Finds the first element named strConfig_Node and returns its attribute strNode_Element;
	/// later elements with that name are not examined. The file is opened from the current
	/// directory, and with XmlResolver null no external resources are loaded.
	/// </summary>
	private bool Find_From_Configuration_File(string strConfig_Node, string strNode_Element, ref string strNode_Value)
	{
		if (!Find_file(strConfigFile))
		{
			MsgFor_StatusAndLog("ETools configuration file does not exists", Message_Update.LOG_FILE);
			return false;
		}
		XmlTextReader xmlTextReader = new XmlTextReader(strConfigFile);
		xmlTextReader.XmlResolver = null;
		while (xmlTextReader.Read())
		{
			switch (xmlTextReader.NodeType)
			{
			case XmlNodeType.Element:
				if (xmlTextReader.Name.Equals(strConfig_Node))
				{
					while (xmlTextReader.MoveToNextAttribute())
					{
						if (xmlTextReader.Name.Equals(strNode_Element))
						{
							strNode_Value = xmlTextReader.Value;
							xmlTextReader.Close();
							return true;
						}
					}
					xmlTextReader.Close();
					return false;
				}
				break;
			case XmlNodeType.Text:
			case XmlNodeType.EndElement:
				break;
			}
		}
		xmlTextReader.Close();
		return false;
	}

	/// <summary>
	/// Relative names resolve against the current directory. The 'does not exist' message uses the
	/// default NON route and is dropped.
	/// </summary>
	private bool Find_file(string strFileName)
	{
		if (!new FileInfo(strFileName).Exists)
		{
			MsgFor_StatusAndLog(" File does not exist" + strFileName);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Each box is modal and owned by the form's Owner; the button pressed is not returned.
	/// </summary>
	private void User_Messages(string strMsg, MessagesIcon msgIcon)
	{
		switch (msgIcon)
		{
		case MessagesIcon.HAND:
			MessageBox.Show(base.Owner, strMsg, strDialogHeading, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			break;
		case MessagesIcon.EXCLAMATION:
			MessageBox.Show(base.Owner, strMsg, strDialogHeading, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			break;
		case MessagesIcon.INFORMATION:
			MessageBox.Show(base.Owner, strMsg, strDialogHeading, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			break;
		case MessagesIcon.QUESTION:
			MessageBox.Show(base.Owner, strMsg, strDialogHeading, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
			break;
		case MessagesIcon.WARNING:
			MessageBox.Show(base.Owner, strMsg, strDialogHeading, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			break;
		case MessagesIcon.ERROR:
			MessageBox.Show(base.Owner, strMsg, strDialogHeading, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			break;
		case MessagesIcon.STOP:
			MessageBox.Show(base.Owner, strMsg, strDialogHeading, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			break;
		case MessagesIcon.ASTERISK:
			MessageBox.Show(base.Owner, strMsg, strDialogHeading, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			break;
		default:
			MessageBox.Show(strMsg);
			break;
		}
	}

	private void helpToolStripMenuItem_Click(object sender, EventArgs e)
	{
	}

	/// <summary>
	/// The extraction check runs first; the download question runs after it, and its answer sets
	/// Cancel last.
	/// </summary>
	private void InCalExtracto_FormCloseing(object sender, FormClosingEventArgs e)
	{
		if (bExitForm)
		{
			e.Cancel = false;
		}
		else
		{
			MessageBox.Show(base.Owner, "InCal extraction in progress. Cannot close the application at this moment. \nClick 'Ok' to continue with the extraction.", "InCal Downloader & Extractor", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			e.Cancel = true;
		}
		if (bIsDownloadInprogress)
		{
			if (DialogResult.Yes == MessageBox.Show(base.Owner, "File Download is in progress... \nClosing the application will discontinue download. \n\nDo you wish to STOP the download?", "InCal Downloader & Extractor", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation))
			{
				e.Cancel = false;
			}
			else
			{
				e.Cancel = true;
			}
		}
	}

	/// <summary>
	/// Opens the help file from the current directory with the program Windows associates with it.
	/// </summary>
	private void helpToolStripMenuItem1_Click(object sender, EventArgs e)
	{
		if (Find_file(strInCalExtractorHelpFile))
		{
			Process.Start(strInCalExtractorHelpFile);
		}
		else
		{
			User_Messages("Incal Extractor help not available", MessagesIcon.INFORMATION);
		}
	}

	private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
	{
		if (UtilityLaunchfromGroup == EtoolsGroup.TORRANIA_GROUP || UtilityLaunchfromGroup == EtoolsGroup.TORRANIA_ATS || UtilityLaunchfromGroup == EtoolsGroup.ENGINEERING)
		{
			AboutForm aboutForm = new AboutForm();
			aboutForm.ShowDialog();
		}
		else if (UtilityLaunchfromGroup == EtoolsGroup.TORRANIA_BPU)
		{
			Form2 form = new Form2();
			form.ShowDialog();
		}
	}

	/// <summary>
	/// Reports the server as unavailable and re-enables the online controls; callers that fall back
	/// to offline mode tick the check box afterwards.
	/// </summary>
	public void CommonException(string StrMessage)
	{
		MessageBox.Show(Resources.MsgForCoW_Server_Access, Resources.MsgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
		MsgFor_StatusAndLog("Access to WebInCal server is currently unavailable. Please try after some time..." + StrMessage, Message_Update.STATUS_VIEW);
		bIsDownloadInprogress = false;
		Enable_ONLINE_Download_Extraction_Controls(isEnabled: true);
	}

	/// <summary>
	/// Sends a HEAD request with the same headers as the downloads and returns Content-Length in MB
	/// rounded to two decimals: 5,767,168 bytes gives 5.5. Returns 0 when the header is missing,
	/// the length is not positive, or anything throws.
	/// </summary>
	private double GetFileSizeFromCoW(string strUrl, string TokenAccessCode)
	{
		double result = 0.0;
		try
		{
			WebRequest webRequest = WebRequest.Create(strUrl);
			webRequest.Headers.Clear();
			webRequest.Headers.Add(Global_Variable.UserName, Global_Variable.Not_Applicable);
			webRequest.Headers.Add(Global_Variable.SP_Code, Global_Variable.Not_Applicable);
			webRequest.Headers.Add(Global_Variable.Distribution_Channel, Global_Variable.Not_Applicable);
			webRequest.Headers.Add(Global_Variable.Application_ID, Global_Variable.Not_Applicable);
			webRequest.Headers.Add(Global_Variable.Authorization, TokenAccessCode);
			webRequest.Method = "HEAD";
			WebResponse response = webRequest.GetResponse();
			if (response.Headers.Get("Content-Length") == null)
			{
				MsgFor_StatusAndLog("InCal Files are not available at website", Message_Update.STATUS_VIEW);
				response.Close();
				return 0.0;
			}
			long num = long.Parse(response.Headers.Get("Content-Length"), CultureInfo.InvariantCulture);
			if (num > 0)
			{
				result = Math.Round(Convert.ToDouble(num) / 1024.0 / 1024.0, 2);
			}
			response.Close();
		}
		catch (Exception)
		{
			return result;
		}
		return result;
	}

	/// <summary>
	/// Prepares and starts one asynchronous download for URL index nCurrentFileDownloadCount into
	/// '&lt;downloads&gt;\&lt;id&gt;.zip', deleting an older file of that name first. The download
	/// button calls it once per URL. Returns false when the folder cannot be made, the settings
	/// path is missing, there is no token or the start throws.
	/// </summary>
	public bool InCalFileDownloadUsingThread(int nCurrentFileDownloadCount)
	{
		linkToDownloadControlsSupportSpreasheet.Enabled = false;
		iHaveZipFileCheck.Enabled = false;
		Btn_Browse_IncalExtract_Path.Enabled = false;
		User_Path.Enabled = false;
		strZIP_File_Name = GetDeviceID(m_GlobalAPI_Download_URL_With_ParameterList.ElementAt(nCurrentFileDownloadCount));
		// Handlers are attached per client and detached again by AllInCalDownload_Completed or
		// stopDownloadingALLEvet.
		m_webClientList[nCurrentFileDownloadCount].DownloadFileCompleted += AllInCalDownload_Completed;
		m_webClientList[nCurrentFileDownloadCount].DownloadProgressChanged += AllInCalDownload_ProgressChanged;
		if (Find_From_Configuration_File("Paths", "Installation_Path", ref strInCal_FileDownloadPath))
		{
			m_strDownloadFullPath = strInCal_FileDownloadPath + "\\TorraNia InCal Downloads";
			try
			{
				Directory.CreateDirectory(m_strDownloadFullPath);
			}
			catch (Exception ex)
			{
				MessageBox.Show(Resources.DirectoryCreationProcessFailed, ex.ToString());
				return false;
			}
			if (File.Exists(m_strDownloadFullPath + "\\" + strZIP_File_Name + ".zip"))
			{
				File.Delete(m_strDownloadFullPath + "\\" + strZIP_File_Name + ".zip");
			}
		}
		else
		{
			MessageBox.Show(Resources.SettingFileUnavailable);
			return false;
		}
		m_speedCalcStopWatch.Start();
		btn_DownloadInCal.Enabled = false;
		bIsDownloadInprogress = true;
		ComboBox_ModelSelectDropDown.Enabled = false;
		try
		{
			if (!string.IsNullOrEmpty(m_strAccessToken))
			{
				m_webClientList[nCurrentFileDownloadCount].Headers.Clear();
				m_webClientList[nCurrentFileDownloadCount].Headers.Add(Global_Variable.UserName, Global_Variable.Not_Applicable);
				m_webClientList[nCurrentFileDownloadCount].Headers.Add(Global_Variable.SP_Code, Global_Variable.Not_Applicable);
				m_webClientList[nCurrentFileDownloadCount].Headers.Add(Global_Variable.Distribution_Channel, Global_Variable.Not_Applicable);
				m_webClientList[nCurrentFileDownloadCount].Headers.Add(Global_Variable.Application_ID, Global_Variable.Not_Applicable);
				m_webClientList[nCurrentFileDownloadCount].Headers.Add(Global_Variable.Authorization, m_strAccessToken);
				m_webClientList[nCurrentFileDownloadCount].DownloadFileAsync(new Uri(m_GlobalAPI_Download_URL_With_ParameterList.ElementAt(nCurrentFileDownloadCount)), m_strDownloadFullPath + "\\" + strZIP_File_Name + ".zip");
				// Added after the download has started and after the five headers above, so the
				// handlers read this slot index back as the sixth header, index 5.
				m_webClientList[nCurrentFileDownloadCount].Headers.Add("DeviceID", nCurrentFileDownloadCount.ToString());
			}
			else
			{
				CommonException("");
				iHaveZipFileCheck.Enabled = true;
				iHaveZipFileCheck.Checked = true;
				Btn_Browse_IncalExtract_Path.Enabled = true;
				User_Path.Enabled = true;
				TextBox__InCalZipfile_Path.Text = Resources.SelectTheDownlodedInCalZipFile;
				return false;
			}
		}
		catch (Exception ex)
		{
			CommonException(ex.Message);
			iHaveZipFileCheck.Enabled = true;
			iHaveZipFileCheck.Checked = true;
			Btn_Browse_IncalExtract_Path.Enabled = true;
			User_Path.Enabled = true;
			TextBox__InCalZipfile_Path.Text = Resources.SelectTheDownlodedInCalZipFile;
			return false;
		}
		// Only the first download shows the progress controls and hooks the watchdog, which ends
		// up with a 30-second interval.
		if (nCurrentFileDownloadCount == 0)
		{
			DownloadManagerTimer.Tick += DownloadManagerTimerEventProcessorMethod;
			DownloadManagerTimer.Interval = 120000;
			DownloadManagerTimer.Start();
			MsgFor_StatusAndLog("Downloading latest WebInCal zip file from website... Download may take several minutes.", Message_Update.STATUS_VIEW);
			DownloadProgressBar.Visible = true;
			DownloadProgressBar.Maximum = iHundred;
			DownloadProgressBar.Value = iZero;
			DownloadProgressBar.Style = ProgressBarStyle.Continuous;
			labelSpeed.Visible = true;
			lbl_SizeAndProgressIndicator.Visible = true;
			lblPercentage.Visible = true;
			statusBarDownalodInfo.Visible = true;
			labelSpeed.Text = string.Format(Resources.DownloadSpeed, "0.00");
			lbl_SizeAndProgressIndicator.Text = "Downloading 0.00  MB out of 0.00 MB.";
			lblPercentage.Text = "Completed : 0.0 %";
			DownloadManagerTimer.Stop();
			DownloadManagerTimer.Interval = 30000;
			DownloadManagerTimer.Start();
			// For a group, the path box already shows the group zip that extraction will create.
			if (strSelectedModelName.Equals("ALL") || strSelectedModelName.Equals("CONSUMER") || strSelectedModelName.Equals("COMMERCIAL"))
			{
				TextBox__InCalZipfile_Path.Text = m_strDownloadFullPath + "\\" + strSelectedModelName + ".zip";
				statusBarDownalodInfo.Text = "Downloading " + strSelectedModelName + ".zip file...";
			}
			else
			{
				TextBox__InCalZipfile_Path.Text = m_strDownloadFullPath + "\\" + strZIP_File_Name + ".zip";
				statusBarDownalodInfo.Text = "Downloading " + strZIP_File_Name + ".zip file...";
			}
		}
		return true;
	}

	/// <summary>
	/// Returns -1 until a size thread has stored the id; the download button waits on that.
	/// </summary>
	private double GetZipFileSize(string strRef_Name)
	{
		double result = -1.0;
		lock (locker)
		{
			if (m_DeviceIdAllSize_List != null && !m_DeviceIdAllSize_List.TryGetValue(strRef_Name, out result))
			{
				result = -1.0;
			}
		}
		return result;
	}

	/// <summary>
	/// Detaches the handlers from every client and from the watchdog, then hides the progress
	/// controls and stops the timer.
	/// </summary>
	public void stopDownloadingALLEvet()
	{
		foreach (WebClient webClient in m_webClientList)
		{
			webClient.DownloadFileCompleted -= AllInCalDownload_Completed;
			webClient.DownloadProgressChanged -= AllInCalDownload_ProgressChanged;
		}
		DownloadManagerTimer.Tick -= DownloadManagerTimerEventProcessorMethod;
		m_nCurrentDownloadCount = m_GlobalAPI_Download_URL_With_ParameterList.Count();
		DownloadProgressBar.Visible = false;
		labelSpeed.Visible = false;
		lbl_SizeAndProgressIndicator.Visible = false;
		lblPercentage.Visible = false;
		statusBarDownalodInfo.Visible = false;
		DownloadManagerTimer.Stop();
	}

	/// <summary>
	/// Checks the base folder and the connection, confirms with the user, then gathers the package
	/// sizes and starts one download per URL. A total size of 0, which also happens without a
	/// token, switches to offline mode instead.
	/// </summary>
	private void btn_DownloadInCal_Click(object sender, EventArgs e)
	{
		if (!Directory.Exists(User_Path.Text))
		{
			MessageBox.Show(Resources.PleaseSelectAValidPathToExtract, Resources.InCalDownloaderAndExtractor, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			return;
		}
		if (!CheckInternetAvailableStatus())
		{
			MessageBox.Show("Internet connection is not available.\nVerify your connection and try again later.\n\nDownload operation cannot proceed further...", "InCal Downloader & Extractor", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			return;
		}
		// The target shown in the prompt is '<base>\PGA'.
		strInCalDrive = User_Path.Text + "\\";
		DialogResult dialogResult = MessageBox.Show(base.Owner, "Downloading & Extracting InCal may take several minutes depending on the Internet connection speed.\n\nNOTE: Extraction of the downloaded file would start automatically after completion of download process.\nExtracted files will be moved to: " + strInCalDrive + "PGA\nIf you want to change the extraction directory, click NO and make necessary selection.\n\nDo you wish to download the InCal now?", "InCal Downloader & Extractor", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		if (dialogResult == DialogResult.Yes)
		{
			TotalDownloadSizeMB = 0.0;
			m_nCurrentDownloadCount = 0;
			bDownloadWasSuccessful = true;
			Global_Variable.DeviceId.Clear();
			if (!string.IsNullOrEmpty(m_strAccessToken))
			{
				WriteLogFile("", "", "AllInCalDownload_Start");
				MsgFor_StatusAndLog("Validating InCal Zip file size.....Downloading will begin in a moment...\n", Message_Update.STATUS_VIEW);
				linkToDownloadControlsSupportSpreasheet.Enabled = false;
				iHaveZipFileCheck.Enabled = false;
				btn_DownloadInCal.Enabled = false;
				ComboBox_ModelSelectDropDown.Enabled = false;
				m_webClientList.Clear();
				m_nBytesReceivedList.Clear();
				for (int i = 0; i < m_GlobalAPI_Download_URL_With_ParameterList.Count(); i++)
				{
					m_webClientList.Add(new WebClient());
					m_nBytesReceivedList.Add(0L);
					string deviceID = GetDeviceID(m_GlobalAPI_Download_URL_With_ParameterList.ElementAt(i));
					// Waits, pumping messages, until the size thread for this id has stored a
					// result; a failed query stores 0, which also ends the wait.
					double zipFileSize;
					while (true)
					{
						zipFileSize = GetZipFileSize(deviceID);
						if (zipFileSize != -1.0)
						{
							break;
						}
						Application.DoEvents();
						Thread.Sleep(10);
					}
					// A package with size 0 adds nothing but is still requested;
					// AllInCalDownload_Completed lets its failure pass.
					TotalDownloadSizeMB += zipFileSize;
				}
			}
			if (TotalDownloadSizeMB > 0.0)
			{
				for (int j = 0; j < m_GlobalAPI_Download_URL_With_ParameterList.Count(); j++)
				{
					// Downloads all start here and run in parallel; if one cannot start,
					// stopDownloadingALLEvet detaches the handlers of all clients.
					if (!InCalFileDownloadUsingThread(j))
					{
						stopDownloadingALLEvet();
						break;
					}
				}
			}
			else
			{
				CommonException("");
				iHaveZipFileCheck.Enabled = true;
				iHaveZipFileCheck.Checked = true;
				TextBox__InCalZipfile_Path.Text = Resources.SelectTheDownlodedInCalZipFile;
			}
		}
	}

	/// <summary>
	/// Raised on the UI thread for any client. It stores this client's byte count in its slot, sums
	/// all slots, shows speed, size and percentage, then restarts the watchdog.
	/// </summary>
	private void AllInCalDownload_ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
	{
		// The slot index comes from the sixth header, the 'DeviceID' value added in
		// InCalFileDownloadUsingThread.
		int nSlot = int.Parse(((WebClient)sender).Headers.GetValues(5)[0]);
		long nTotalBytes = 0L;
		if (nSlot >= 0)
		{
			m_nBytesReceivedList[nSlot] = e.BytesReceived;
			foreach (long nBytesReceived in m_nBytesReceivedList)
			{
				nTotalBytes += nBytesReceived;
			}
		}
		// Speed in KB per second since the stopwatch started: 10,240,000 bytes after 20 s shows
		// 500.00.
		labelSpeed.Text = string.Format(Resources.DownloadSpeed, (nTotalBytes / 1024.0 / m_speedCalcStopWatch.Elapsed.TotalSeconds).ToString("0.00"));
		lbl_SizeAndProgressIndicator.Text = "Downloading " + ((float)nTotalBytes / 1024f / 1024f).ToString("0.00", CultureInfo.InvariantCulture) + " MB out of " + TotalDownloadSizeMB.ToString("0.00", CultureInfo.InvariantCulture) + " MB.";
		DownloadProgressBar.Visible = true;
		// TotalDownloadSizeMB holds the summed package sizes in megabytes, so the received bytes
		// are converted to MB first. For example, 52,428,800 bytes received against a 100.00 MB
		// total gives 50.0 %.
		double percent = ((float)nTotalBytes / 1024f / 1024f / TotalDownloadSizeMB) * 100.0;
		if (percent >= 99.9)
		{
			percent = 100.0;
		}
		// A percentage above 100, possible when the reported sizes understate the data, is not
		// shown, which keeps the bar value in range.
		if (percent <= 100.0)
		{
			DownloadProgressBar.Value = (int)percent;
			lblPercentage.Text = "Completed : " + percent.ToString("0.0", CultureInfo.InvariantCulture) + " %";
		}
		DownloadManagerTimer.Stop();
		DownloadManagerTimer.Interval = 30000;
		DownloadManagerTimer.Start();
	}

	/// <summary>
	/// Queries each id in its batch and stores the size; ids in m_DeviceIdAll_List are distinct and
	/// the dictionary was cleared first, so Dictionary.Add meets no duplicate.
	/// </summary>
	public void WorkerThreadDownloadFileSizeManager(object obj)
	{
		List<int> list = (List<int>)obj;
		for (int i = 0; i < list.Count(); i++)
		{
			double fileSize;
			if (m_Is_ChineseUser)
			{
				fileSize = GetFileSizeFromCoW(coW.Get_ChinaAPI_URL(m_bCOWProductionServerFlag) + "?deviceid=" + m_DeviceIdAll_List.ElementAt(list[i]), m_strAccessToken);
			}
			else
			{
				fileSize = GetFileSizeFromCoW(coW.Get_GlobalAPI_URL(m_bCOWProductionServerFlag) + "?deviceid=" + m_DeviceIdAll_List.ElementAt(list[i]), m_strAccessToken);
			}
			// The size threads share one Dictionary, which does not take concurrent adds or reads.
			lock (locker)
			{
				m_DeviceIdAllSize_List.Add(m_DeviceIdAll_List.ElementAt(list[i]), fileSize);
			}
		}
	}

	/// <summary>
	/// Runs when 30 seconds pass without a progress event: it stops the watchdog, hides the
	/// progress display, reports no connection and returns the form to offline mode.
	/// </summary>
	private void DownloadManagerTimerEventProcessorMethod(object timerMethodObject, EventArgs timerMethodEventArgs)
	{
		DownloadManagerTimer.Stop();
		DownloadProgressBar.Visible = false;
		labelSpeed.Visible = false;
		lbl_SizeAndProgressIndicator.Visible = false;
		lblPercentage.Visible = false;
		statusBarDownalodInfo.Visible = false;
		MessageBox.Show(Resources.InternateConnectionIsNotAvailable, Resources.InCalDownloaderAndExtractor, MessageBoxButtons.OK, MessageBoxIcon.Hand);
		// The handlers are unhooked below, so no completion sees this flag. The next download sets
		// it back before it starts.
		bDownloadWasSuccessful = false;
		bIsDownloadInprogress = false;
		btn_DownloadInCal.Enabled = true;
		linkToDownloadControlsSupportSpreasheet.Enabled = true;
		iHaveZipFileCheck.Enabled = true;
		ComboBox_ModelSelectDropDown.Enabled = true;
		stopDownloadingALLEvet();
		iHaveZipFileCheck.Checked = true;
		Btn_Browse_IncalExtract_Path.Enabled = true;
		User_Path.Enabled = true;
		TextBox__InCalZipfile_Path.Text = Resources.SelectTheDownlodedInCalZipFile;
		lbl_SizeAndProgressIndicator.Text = "";
		lblPercentage.Text = "";
		labelSpeed.Text = "";
		statusBarDownalodInfo.Text = "";
	}

	/// <summary>
	/// Runs on the UI thread for each finished client. A success, or the expected failure of a 0 MB
	/// package, counts toward the total, and the last one runs the whole extraction inside this
	/// handler. Any other failure detaches all handlers and switches to offline mode.
	/// </summary>
	private void AllInCalDownload_Completed(object sender, AsyncCompletedEventArgs e)
	{
		string[] values = ((WebClient)sender).Headers.GetValues(5);
		// A package whose size request found none (0 MB) is expected to fail here and is dropped
		// at validation. Any other failed download fails the run.
		if (bDownloadWasSuccessful && (e.Error == null || GetZipFileSize(GetDeviceID(m_GlobalAPI_Download_URL_With_ParameterList.ElementAt(int.Parse(values[0])))) == 0.0))
		{
			if (m_nCurrentDownloadCount < m_GlobalAPI_Download_URL_With_ParameterList.Count() - 1)
			{
				m_nCurrentDownloadCount++;
			}
			else
			{
				DownloadManagerTimer.Tick -= DownloadManagerTimerEventProcessorMethod;
				m_speedCalcStopWatch.Reset();
				bIsDownloadInprogress = false;
				DownloadManagerTimer.Stop();
				DownloadProgressBar.Visible = false;
				labelSpeed.Visible = false;
				lbl_SizeAndProgressIndicator.Visible = false;
				lblPercentage.Visible = false;
				statusBarDownalodInfo.Visible = false;
				MsgFor_StatusAndLog("Latest WebInCal zip file downloaded successfully. Extraction will begin in a moment...\n", Message_Update.STATUS_VIEW);
				// Extraction blocks here until done, so the online controls come back only
				// afterwards.
				Extract_InCal_Zip_File(isJustExtract: false);
				btn_DownloadInCal.Enabled = true;
				linkToDownloadControlsSupportSpreasheet.Enabled = true;
				iHaveZipFileCheck.Enabled = true;
				ComboBox_ModelSelectDropDown.Enabled = true;
			}
		}
		else
		{
			MsgFor_StatusAndLog("WebInCal downloaded FAILED due to loss of Internet connection. Aborting the operation...\n", Message_Update.STATUS_VIEW);
			bDownloadWasSuccessful = true;
			stopDownloadingALLEvet();
			iHaveZipFileCheck.Enabled = true;
			iHaveZipFileCheck.Checked = true;
			Btn_Browse_IncalExtract_Path.Enabled = true;
			User_Path.Enabled = true;
			TextBox__InCalZipfile_Path.Text = Resources.SelectTheDownlodedInCalZipFile;
			return;
		}
		// This client's handlers are detached once it has finished. The label texts are cleared
		// when the counter reads 1, right after the first of several downloads ends; the next
		// progress event fills them again.
		int nSlot = int.Parse(values[0]);
		if (nSlot >= 0)
		{
			m_webClientList[nSlot].DownloadFileCompleted -= AllInCalDownload_Completed;
			m_webClientList[nSlot].DownloadProgressChanged -= AllInCalDownload_ProgressChanged;
			if (m_nCurrentDownloadCount == 1)
			{
				lbl_SizeAndProgressIndicator.Text = "";
				lblPercentage.Text = "";
				labelSpeed.Text = "";
				statusBarDownalodInfo.Text = "";
			}
		}
	}

	/// <summary>
	/// Downloads the release spreadsheet with a fresh token and a single client; the completion
	/// handler opens it and restores the controls. A failure to create the folder is only reported,
	/// and the download is still attempted.
	/// </summary>
	private void linkToDownloadControlsSupportSpreasheet_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		if (!CheckInternetAvailableStatus())
		{
			MessageBox.Show(Resources.InternetConnectionIsNotAvailable, Resources.InCalDownloaderAndExtractor, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			return;
		}
		btn_DownloadInCal.Enabled = false;
		ComboBox_ModelSelectDropDown.Enabled = false;
		using (m_webClient = new WebClient())
		{
			m_webClient.DownloadFileCompleted += UpdateXLSX_Download_OperationCompleted;
			m_webClient.DownloadProgressChanged += UpdateXLSX_Download_ProgressChangedEvent;
			if (!Find_From_Configuration_File("Paths", "Installation_Path", ref strInCal_FileDownloadPath))
			{
				MessageBox.Show(Resources.SettingsFileUnavailableCannotExtract);
				return;
			}
			string text = strInCal_FileDownloadPath + "\\TorraNia InCal Downloads";
			try
			{
				Directory.CreateDirectory(text);
			}
			catch (Exception ex)
			{
				MessageBox.Show(Resources.DirectoryCreationProcessFailed, ex.ToString());
			}
			m_speedCalcStopWatch.Start();
			linkToDownloadControlsSupportSpreasheet.Enabled = false;
			try
			{
				string strToken = Get_TokenFromCoW();
				if (!string.IsNullOrEmpty(strToken))
				{
					m_webClient.Headers.Clear();
					m_webClient.Headers.Add(Global_Variable.UserName, Global_Variable.Not_Applicable);
					m_webClient.Headers.Add(Global_Variable.SP_Code, Global_Variable.Not_Applicable);
					m_webClient.Headers.Add(Global_Variable.Distribution_Channel, Global_Variable.Not_Applicable);
					m_webClient.Headers.Add(Global_Variable.Application_ID, Global_Variable.Not_Applicable);
					m_webClient.Headers.Add(Global_Variable.Authorization, strToken);
					// The spreadsheet comes from the global API URL whichever region was detected.
					m_webClient.DownloadFileAsync(new Uri(coW.Get_GlobalAPI_URL(m_bCOWProductionServerFlag) + "?filename=" + strControlSoftwareUpdateFileName), text + "\\" + strControlSoftwareUpdateFileName);
				}
				else
				{
					CommonException("");
					return;
				}
			}
			catch (WebException ex)
			{
				CommonException(ex.Message);
				return;
			}
			catch (Exception ex)
			{
				CommonException(ex.Message);
				return;
			}
			labelSpeed.Visible = true;
			lbl_SizeAndProgressIndicator.Visible = false;
			lblPercentage.Visible = false;
			statusBarDownalodInfo.Visible = false;
			DownloadProgressBar.Visible = true;
			DownloadProgressBar.Maximum = iHundred;
			DownloadProgressBar.Value = iZero;
			DownloadProgressBar.Style = ProgressBarStyle.Continuous;
			DownloadProgressBar.MarqueeAnimationSpeed = iTen;
		}
	}

	/// <summary>
	/// Same speed formula as the package downloads, for one client.
	/// </summary>
	private void UpdateXLSX_Download_ProgressChangedEvent(object sender, DownloadProgressChangedEventArgs e)
	{
		labelSpeed.Text = string.Format(Resources.DownloadSpeed, (e.BytesReceived / 1024.0 / m_speedCalcStopWatch.Elapsed.TotalSeconds).ToString("0.00", CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// The spreadsheet is opened through its file association when HKEY_CLASSES_ROOT has the
	/// spreadsheet application's ProgID key; otherwise the user is told. The download and model
	/// controls come back only in online mode.
	/// </summary>
	private void UpdateXLSX_Download_OperationCompleted(object sender, AsyncCompletedEventArgs e)
	{
		m_speedCalcStopWatch.Reset();
		linkToDownloadControlsSupportSpreasheet.Enabled = true;
		bIsDownloadInprogress = false;
		if (e.Cancelled)
		{
			labelSpeed.Visible = false;
			labelSpeed.Text = "";
			lbl_SizeAndProgressIndicator.Visible = false;
			statusBarDownalodInfo.Visible = false;
			lblPercentage.Visible = false;
			MessageBox.Show(Resources.DownloadHasBeenCanceled);
		}
		else
		{
			DownloadProgressBar.Visible = false;
			MsgFor_StatusAndLog("Control Software Release Update File downloaded Successfully...", Message_Update.STATUS_VIEW);
			if (Registry.ClassesRoot.OpenSubKey("Excel.Application") != null)
			{
				labelSpeed.Visible = false;
				labelSpeed.Text = "";
				Process.Start(strInCal_FileDownloadPath + "\\TorraNia InCal Downloads\\" + strControlSoftwareUpdateFileName);
			}
			else
			{
				MessageBox.Show(Resources.ControlSoftwareReleaseUpdate);
			}
		}
		labelSpeed.Visible = false;
		lbl_SizeAndProgressIndicator.Visible = false;
		lblPercentage.Visible = false;
		statusBarDownalodInfo.Visible = false;
		if (iHaveZipFileCheck.Checked)
		{
			ComboBox_ModelSelectDropDown.Enabled = false;
			btn_DownloadInCal.Enabled = false;
		}
		else
		{
			ComboBox_ModelSelectDropDown.Enabled = true;
			btn_DownloadInCal.Enabled = true;
		}
		m_webClient.DownloadFileCompleted -= UpdateXLSX_Download_OperationCompleted;
		m_webClient.DownloadProgressChanged -= UpdateXLSX_Download_ProgressChangedEvent;
		lbl_SizeAndProgressIndicator.Text = "";
		lblPercentage.Text = "";
		labelSpeed.Text = "";
		statusBarDownalodInfo.Text = "";
	}

	/// <summary>
	/// Enables or disables the zip path label, the path box and the Browse and Extract buttons
	/// together.
	/// </summary>
	private void Enable_Offline_Extraction_Controls(bool isEnabled)
	{
		label_InCalZipFile_Path.Enabled = isEnabled;
		TextBox__InCalZipfile_Path.Enabled = isEnabled;
		button_Select_InCal_Zip_File.Enabled = isEnabled;
		button_Extract_InCal.Enabled = isEnabled;
	}

	private void Enable_ONLINE_Download_Extraction_Controls(bool isEnabled)
	{
		btn_DownloadInCal.Enabled = isEnabled;
		ComboBox_ModelSelectDropDown.Enabled = isEnabled;
	}

	/// <summary>
	/// Ticked: offline controls on, download and model selection off; unticked: the reverse.
	/// </summary>
	private void iHaveZipFileCheck_CheckedChanged(object sender, EventArgs e)
	{
		if (iHaveZipFileCheck.Checked)
		{
			Enable_Offline_Extraction_Controls(isEnabled: true);
			Enable_ONLINE_Download_Extraction_Controls(isEnabled: false);
		}
		else
		{
			Enable_Offline_Extraction_Controls(isEnabled: false);
			Enable_ONLINE_Download_Extraction_Controls(isEnabled: true);
		}
	}

	public static bool CheckInternetAvailableStatus()
	{
		if (ConnectionChecker.IsConnected())
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Rebuilds the URL list for the new selection from the China or global base URL. Groups add
	/// one URL per id in their list, for example 35 for 'CONSUMER'; a single model adds the id
	/// found in Global_Variable.dictModel_IDs, and an unknown model leaves the list empty after a
	/// message.
	/// </summary>
	private void ComboBox_ModelSelectDropDown_SelectedIndexChanged(object sender, EventArgs e)
	{
		strSelectedModelName = ComboBox_ModelSelectDropDown.SelectedItem.ToString();
		if (m_GlobalAPI_Download_URL_With_ParameterList.Count > 0)
		{
			m_GlobalAPI_Download_URL_With_ParameterList.Clear();
		}
		if (m_Is_ChineseUser)
		{
			if (strSelectedModelName.Equals("ALL"))
			{
				for (int i = 0; i < m_DeviceIdAll_List.Count(); i++)
				{
					m_GlobalAPI_Download_URL_With_ParameterList.Add(coW.Get_ChinaAPI_URL(m_bCOWProductionServerFlag) + "?deviceid=" + m_DeviceIdAll_List.ElementAt(i));
				}
				strZIP_File_Name = "ALL";
				return;
			}
			if (strSelectedModelName.Equals("CONSUMER"))
			{
				for (int j = 0; j < m_DeviceIdConsumer_List.Count(); j++)
				{
					m_GlobalAPI_Download_URL_With_ParameterList.Add(coW.Get_ChinaAPI_URL(m_bCOWProductionServerFlag) + "?deviceid=" + m_DeviceIdConsumer_List.ElementAt(j));
				}
				strZIP_File_Name = "CONSUMER";
				return;
			}
			if (strSelectedModelName.Equals("COMMERCIAL"))
			{
				for (int k = 0; k < m_DeviceIdCommercial_List.Count(); k++)
				{
					m_GlobalAPI_Download_URL_With_ParameterList.Add(coW.Get_ChinaAPI_URL(m_bCOWProductionServerFlag) + "?deviceid=" + m_DeviceIdCommercial_List.ElementAt(k));
				}
				strZIP_File_Name = "COMMERCIAL";
				return;
			}
			string text = "";
			if (Global_Variable.dictModel_IDs.TryGetValue(strSelectedModelName, out text))
			{
				m_GlobalAPI_Download_URL_With_ParameterList.Add(coW.Get_ChinaAPI_URL(m_bCOWProductionServerFlag) + "?deviceid=" + text);
				strZIP_File_Name = text;
			}
			else
			{
				MessageBox.Show(Resources.TheDeviceIdDoesNotExist);
			}
			return;
		}
		if (strSelectedModelName.Equals("ALL"))
		{
			for (int l = 0; l < m_DeviceIdAll_List.Count(); l++)
			{
				m_GlobalAPI_Download_URL_With_ParameterList.Add(coW.Get_GlobalAPI_URL(m_bCOWProductionServerFlag) + "?deviceid=" + m_DeviceIdAll_List.ElementAt(l));
			}
			strZIP_File_Name = "ALL";
			return;
		}
		if (strSelectedModelName.Equals("CONSUMER"))
		{
			for (int m = 0; m < m_DeviceIdConsumer_List.Count(); m++)
			{
				m_GlobalAPI_Download_URL_With_ParameterList.Add(coW.Get_GlobalAPI_URL(m_bCOWProductionServerFlag) + "?deviceid=" + m_DeviceIdConsumer_List.ElementAt(m));
			}
			strZIP_File_Name = "CONSUMER";
			return;
		}
		if (strSelectedModelName.Equals("COMMERCIAL"))
		{
			for (int n = 0; n < m_DeviceIdCommercial_List.Count(); n++)
			{
				m_GlobalAPI_Download_URL_With_ParameterList.Add(coW.Get_GlobalAPI_URL(m_bCOWProductionServerFlag) + "?deviceid=" + m_DeviceIdCommercial_List.ElementAt(n));
			}
			strZIP_File_Name = "COMMERCIAL";
			return;
		}
		string text2 = "";
		if (Global_Variable.dictModel_IDs.TryGetValue(strSelectedModelName, out text2))
		{
			m_GlobalAPI_Download_URL_With_ParameterList.Add(coW.Get_GlobalAPI_URL(m_bCOWProductionServerFlag) + "?deviceid=" + text2);
			strZIP_File_Name = text2;
		}
		else
		{
			MessageBox.Show(Resources.TheDeviceIdDoesNotExist);
		}
	}

	/// <summary>
	/// Adds the keys of Global_Variable.dictModel_IDs in enumeration order and selects the first,
	/// which needs at least one entry; the selection raises
	/// ComboBox_ModelSelectDropDown_SelectedIndexChanged.
	/// </summary>
	private void ParseSettingsFileAnd_PopulateModelSelectorDropDownBoxItems()
	{
		ComboBox_ModelSelectDropDown.BeginUpdate();
		foreach (KeyValuePair<string, string> item in Global_Variable.dictModel_IDs)
		{
			ComboBox_ModelSelectDropDown.Items.Add(item.Key);
		}
		ComboBox_ModelSelectDropDown.EndUpdate();
		ComboBox_ModelSelectDropDown.SelectedIndex = 0;
	}

	/// <summary>
	/// The chosen folder replaces User_Path; cancelling keeps the old text.
	/// </summary>
	private void Btn_Browse_IncalExtract_Path_Click(object sender, EventArgs e)
	{
		FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
		folderBrowserDialog.SelectedPath = User_Path.Text;
		if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
		{
			strfolderPath = folderBrowserDialog.SelectedPath;
			User_Path.Clear();
			User_Path.AppendText(strfolderPath);
		}
	}

	/// <summary>
	/// User_Path is cleared first, so it stays empty when the setting is missing.
	/// </summary>
	private void getToolESDNPathFromBSetting()
	{
		string strNode_Value = null;
		Find_From_Configuration_File("Paths", "ESDN_Gateway_Location", ref strNode_Value);
		User_Path.Clear();
		if (!string.IsNullOrEmpty(strNode_Value))
		{
			User_Path.Text = strNode_Value;
		}
	}

	private void InCalMessageUpdate()
	{
		// Reads two lines from 'Bv_UpdMan.cfg' in the current directory, a URL and a file name,
		// downloads that file to the start folder and, if the file exists, decrypts it and shows
		// the broadcast text. A missing config file or one with fewer than two lines throws here,
		// inside the constructor. A failed download is only logged.
		string[] array = File.ReadAllLines("Bv_UpdMan.cfg");
		string strURL = array[0];
		string strUpdaterFileName = array[1];
		FileInfo decryptedFile = new FileInfo("Updater_Decrypted.txt");
		FileInfo updaterFile = new FileInfo(strUpdaterFileName);
		if (!WebDownloader.DownloadFile(strURL, strUpdaterFileName, Application.StartupPath + "\\"))
		{
			MsgFor_StatusAndLog("Issue in Downloading Updater.txt File", Message_Update.LOG_FILE);
		}
		if (updaterFile.Exists)
		{
			if (GetLockDll.DecryptFile(updaterFile.FullName))
			{
				ShowBroadcastInCalMsg(decryptedFile.FullName);
			}
			else
			{
				MsgFor_StatusAndLog("Issue in Decrypting Updater.txt File", Message_Update.LOG_FILE);
			}
		}
	}

	/// <summary>
	/// Shows the seventh comma-separated field of the first line containing 'BroadcastInCalMsg'.
	/// For 'BroadcastInCalMsg,a,b,c,d,e,Hello' that is 'Hello'; a comma inside the message cuts it
	/// short, and a line with fewer fields throws.
	/// </summary>
	private void ShowBroadcastInCalMsg(string strName)
	{
		string[] lines = File.ReadAllLines(strName);
		foreach (string text in lines)
		{
			if (text.Contains("BroadcastInCalMsg"))
			{
				string strMessage = text.Split(',')[6];
				richTextInformation.AppendText(strMessage);
				break;
			}
		}
	}

	/// <summary>
	/// Posts the form-encoded body to the region's token URL and cuts the token out of the response
	/// text without a JSON parser: it takes the comma-separated field containing 'access_token',
	/// the text between its first and second ':', and removes quotes and spaces.
	/// '"access_token":"abc"' gives 'abc'. Any failure restores the online controls and returns an
	/// empty string.
	/// </summary>
	private string Get_TokenFromCoW()
	{
		string text = "";
		try
		{
			string strResponse = "";
			m_webClient.Headers.Clear();
			m_webClient.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
			// The certificate callback is process-wide on ServicePointManager and accepts a server
			// certificate only when there are no policy errors.
			ServicePointManager.ServerCertificateValidationCallback = (object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors) => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
			if (m_Is_ChineseUser)
			{
				strResponse = m_webClient.UploadString(coW.Get_ChinaAPI_TokenGeneration_URL(), "POST", coW.Get_ChinaAPI_Parameters(m_bCOWProductionServerFlag));
			}
			else
			{
				strResponse = m_webClient.UploadString(coW.Get_GlobalAPI_TokenGeneration_URL(m_bCOWProductionServerFlag), "POST", coW.Get_GlobalAPI_Parameters(m_bCOWProductionServerFlag));
			}
			string[] array = strResponse.Split(',');
			for (int i = 0; i < array.Length; i++)
			{
				string strField = array[i];
				if (!strField.Contains("access_token"))
				{
					continue;
				}
				array[i] = "";
				array = strField.Split(':');
				text = array[1];
				text = text.Replace('"', ' ');
				text = text.Replace(" ", "");
				text = text.Replace("}", " ");
				break;
			}
		}
		catch (WebException ex)
		{
			linkToDownloadControlsSupportSpreasheet.Enabled = true;
			bIsDownloadInprogress = false;
			Enable_ONLINE_Download_Extraction_Controls(isEnabled: true);
			text = "";
			WriteLogFile("", "", ex.Message.ToString() + "  Secret expires on 04/06/25 for chinese.");
		}
		catch (Exception)
		{
			linkToDownloadControlsSupportSpreasheet.Enabled = true;
			bIsDownloadInprogress = false;
			Enable_ONLINE_Download_Extraction_Controls(isEnabled: true);
			text = "";
		}
		return text;
	}

	/// <summary>
	/// True when the local time zone id is 'China Standard Time' or the current culture name is one
	/// of the listed values; anything else uses the global API.
	/// </summary>
	public static bool IsChineseUser()
	{
		string id = TimeZoneInfo.Local.Id;
		string name = CultureInfo.CurrentCulture.Name;
		if (name == "Chinese" || id == "China Standard Time" || name == "China" || name == "zh-Hans" || name == "zh-Hant")
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Decides which file to copy for one support file and returns its path, or an empty string to
	/// refuse it. The decompression helper returns a path, empty when it made no decompressed copy.
	/// With a copy, devices needing decompression get the original for most groups and the copy for
	/// Engineering, devices not needing it are refused, and the copy is deleted except for
	/// Engineering. Refused names are added once to Global_Variable.DeviceId.
	/// </summary>
	private string CheckInScope(string DeviceName, string SourceFilePath, EtoolsGroup iETools)
	{
		string text = "";
		// short.Parse throws when Global_Variable.Split does not give a number, and the copier's
		// catch turns that into a failed copy.
		short deviceId = short.Parse(Global_Variable.Split(DeviceName));
		IntPtr decompressedFilePath_ = Global_Variable.GetDecompressedFilePath_(SourceFilePath, false);
		Marshal.ReadInt32(decompressedFilePath_);
		text = Global_Variable.GetASCIIToString(decompressedFilePath_);
		bool flag = Global_Variable.IsDecompressionNeededForDeviceID(deviceId);
		string strCopySource = "";
		if (text != "")
		{
			strCopySource = ((!flag) ? "" : ((iETools != EtoolsGroup.ENGINEERING) ? SourceFilePath : text));
			if (iETools != EtoolsGroup.ENGINEERING && File.Exists(text))
			{
				File.Delete(text);
			}
		}
		else if (flag && (iETools == EtoolsGroup.ENGINEERING || iETools == EtoolsGroup.TORRANIA_GROUP))
		{
			// Without a decompressed copy, a device that needs one still gets the original file
			// for TorraNia or the Engineering Tool, but only when backwards compatibility is on in
			// the settings.
			strCopySource = (m_bBackwardsCompatibility ? SourceFilePath : "");
		}
		else
		{
			strCopySource = SourceFilePath;
		}
		// DeviceName is the file name, so the failure list shows names such as '28.DFA' rather
		// than bare ids.
		if (strCopySource == "" && !Global_Variable.DeviceId.Contains(DeviceName))
		{
			Global_Variable.DeviceId.Add(DeviceName);
		}
		return strCopySource;
	}

	/// <summary>
	/// Disposes the designer components along with the form.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Creates and lays out the controls and wires their event handlers. The zip path box accepts
	/// drops, Extract starts disabled, the download progress controls start hidden, and the check
	/// box starts unticked, which the constructor relies on when it ticks it.
	/// </summary>
	private void InitializeComponent()
	{
		ComponentResourceManager resources = new ComponentResourceManager(typeof(Form_InCalExtractor));
		button_Select_InCal_Zip_File = new Button();
		button_Extract_InCal = new Button();
		label_InCalZipFile_Path = new Label();
		label_InCalPath = new Label();
		tabControl_Status = new TabControl();
		tabPage1 = new TabPage();
		textBox_Status = new TextBox();
		lblExtractioProgress = new Label();
		ExtractionProgressIndicator = new ProgressBar();
		label2 = new Label();
		TextBox__InCalZipfile_Path = new TextBox();
		btn_DownloadInCal = new Button();
		DownloadProgressBar = new ProgressBar();
		iHaveZipFileCheck = new CheckBox();
		label3 = new Label();
		exitToolStripMenuItem = new ToolStripMenuItem();
		toolStripMenuItem2 = new ToolStripMenuItem();
		helpToolStripMenuItem1 = new ToolStripMenuItem();
		aboutToolStripMenuItem = new ToolStripMenuItem();
		menuStrip_InCal = new MenuStrip();
		linkToDownloadControlsSupportSpreasheet = new LinkLabel();
		labelSpeed = new Label();
		lbl_ModelSelect = new Label();
		ComboBox_ModelSelectDropDown = new ComboBox();
		lbl_SizeAndProgressIndicator = new Label();
		User_Path = new TextBox();
		Btn_Browse_IncalExtract_Path = new Button();
		lblPercentage = new Label();
		statusStrip1 = new StatusStrip();
		statusBarDownalodInfo = new ToolStripStatusLabel();
		toolStripStatusLabel1 = new ToolStripStatusLabel();
		richTextInformation = new RichTextBox();
		tabControl_Status.SuspendLayout();
		tabPage1.SuspendLayout();
		menuStrip_InCal.SuspendLayout();
		statusStrip1.SuspendLayout();
		SuspendLayout();
		button_Select_InCal_Zip_File.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
		button_Select_InCal_Zip_File.Location = new Point(500, 254);
		button_Select_InCal_Zip_File.Name = "button_Select_InCal_Zip_File";
		button_Select_InCal_Zip_File.Size = new Size(160, 28);
		button_Select_InCal_Zip_File.TabIndex = 11;
		button_Select_InCal_Zip_File.Text = Resources.BrowseInCalZipFile;
		button_Select_InCal_Zip_File.UseVisualStyleBackColor = true;
		button_Select_InCal_Zip_File.Click += new EventHandler(button_Select_InCal_Zip_File_Click);
		button_Extract_InCal.Enabled = false;
		button_Extract_InCal.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
		button_Extract_InCal.Location = new Point(551, 295);
		button_Extract_InCal.Name = "button_Extract_InCal";
		button_Extract_InCal.Size = new Size(109, 28);
		button_Extract_InCal.TabIndex = 14;
		button_Extract_InCal.Text = Resources.Extract;
		button_Extract_InCal.UseVisualStyleBackColor = true;
		button_Extract_InCal.Click += new EventHandler(button_Extract_InCal_Click);
		label_InCalZipFile_Path.AutoSize = true;
		label_InCalZipFile_Path.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
		label_InCalZipFile_Path.Location = new Point(21, 261);
		label_InCalZipFile_Path.Name = "label_InCalZipFile_Path";
		label_InCalZipFile_Path.Size = new Size(87, 13);
		label_InCalZipFile_Path.TabIndex = 9;
		label_InCalZipFile_Path.Text = Resources.InCalZipFilePath;
		label_InCalPath.AutoSize = true;
		label_InCalPath.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
		label_InCalPath.Location = new Point(24, 302);
		label_InCalPath.Name = "label_InCalPath";
		label_InCalPath.Size = new Size(56, 13);
		label_InCalPath.TabIndex = 12;
		label_InCalPath.Text = Resources.ExtractTo;
		tabControl_Status.Controls.Add(tabPage1);
		tabControl_Status.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
		tabControl_Status.Location = new Point(22, 379);
		tabControl_Status.Name = "tabControl_Status";
		tabControl_Status.SelectedIndex = 0;
		tabControl_Status.Size = new Size(638, 174);
		tabControl_Status.TabIndex = 7;
		tabPage1.BackColor = Color.Transparent;
		tabPage1.Controls.Add(textBox_Status);
		tabPage1.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
		tabPage1.Location = new Point(4, 22);
		tabPage1.Name = "tabPage1";
		tabPage1.Padding = new Padding(3);
		tabPage1.Size = new Size(630, 183);
		tabPage1.TabIndex = 0;
		tabPage1.Text = Resources.Status;
		textBox_Status.BorderStyle = BorderStyle.None;
		textBox_Status.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
		textBox_Status.Location = new Point(6, 3);
		textBox_Status.MaxLength = 102767;
		textBox_Status.Multiline = true;
		textBox_Status.Name = "textBox_Status";
		textBox_Status.ReadOnly = true;
		textBox_Status.ScrollBars = ScrollBars.Vertical;
		textBox_Status.Size = new Size(618, 134);
		textBox_Status.TabIndex = 0;
		lblExtractioProgress.AutoSize = true;
		lblExtractioProgress.Location = new Point(485, 333);
		lblExtractioProgress.Name = "lblExtractioProgress";
		lblExtractioProgress.Size = new Size(157, 13);
		lblExtractioProgress.TabIndex = 16;
		lblExtractioProgress.Text = Resources.ExtractionProcessCompleted;
		ExtractionProgressIndicator.BackColor = SystemColors.Control;
		ExtractionProgressIndicator.ForeColor = Color.Transparent;
		ExtractionProgressIndicator.Location = new Point(22, 349);
		ExtractionProgressIndicator.Name = "ExtractionProgressIndicator";
		ExtractionProgressIndicator.Size = new Size(638, 23);
		ExtractionProgressIndicator.TabIndex = 15;
		label2.AutoSize = true;
		label2.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
		label2.Location = new Point(23, 166);
		label2.Name = "label2";
		label2.Size = new Size(0, 13);
		label2.TabIndex = 13;
		label2.Visible = false;
		TextBox__InCalZipfile_Path.AllowDrop = true;
		TextBox__InCalZipfile_Path.Enabled = false;
		TextBox__InCalZipfile_Path.ForeColor = SystemColors.GrayText;
		TextBox__InCalZipfile_Path.Location = new Point(145, 256);
		TextBox__InCalZipfile_Path.Multiline = true;
		TextBox__InCalZipfile_Path.Name = "TextBox__InCalZipfile_Path";
		TextBox__InCalZipfile_Path.Size = new Size(349, 28);
		TextBox__InCalZipfile_Path.TabIndex = 10;
		TextBox__InCalZipfile_Path.Text = Resources.SelectTheDownloadedInCalZipFile;
		TextBox__InCalZipfile_Path.DragDrop += new DragEventHandler(InCal_Zip_File_DragDrop);
		TextBox__InCalZipfile_Path.DragEnter += new DragEventHandler(InCal_Zip_File_DragEnter);
		btn_DownloadInCal.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
		btn_DownloadInCal.Location = new Point(348, 103);
		btn_DownloadInCal.Name = "btn_DownloadInCal";
		btn_DownloadInCal.Size = new Size(312, 42);
		btn_DownloadInCal.TabIndex = 3;
		btn_DownloadInCal.Text = Resources.DownloadAndExtractWebInCal;
		btn_DownloadInCal.UseVisualStyleBackColor = true;
		btn_DownloadInCal.Click += new EventHandler(btn_DownloadInCal_Click);
		DownloadProgressBar.Location = new Point(24, 163);
		DownloadProgressBar.Name = "DownloadProgressBar";
		DownloadProgressBar.Size = new Size(636, 25);
		DownloadProgressBar.TabIndex = 6;
		DownloadProgressBar.Visible = false;
		iHaveZipFileCheck.AutoSize = true;
		iHaveZipFileCheck.Location = new Point(24, 224);
		iHaveZipFileCheck.Name = "iHaveZipFileCheck";
		iHaveZipFileCheck.Size = new Size(420, 17);
		iHaveZipFileCheck.TabIndex = 8;
		iHaveZipFileCheck.Text = "Check this to extract WebInCal or Client CD zip file manually, if already downloaded.";
		iHaveZipFileCheck.UseVisualStyleBackColor = true;
		iHaveZipFileCheck.CheckedChanged += new EventHandler(iHaveZipFileCheck_CheckedChanged);
		label3.AutoSize = true;
		label3.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
		label3.Location = new Point(24, 195);
		label3.Name = "label3";
		label3.Size = new Size(601, 15);
		label3.TabIndex = 7;
		label3.Text = "NOTE: If you have InCal Zip file, select the CheckBox below to proceed with offline extraction.";
		exitToolStripMenuItem.Font = new Font("Tahoma", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
		exitToolStripMenuItem.Name = "exitToolStripMenuItem";
		exitToolStripMenuItem.Size = new Size(40, 20);
		exitToolStripMenuItem.Text = Resources.Exit;
		exitToolStripMenuItem.Click += new EventHandler(exitToolStripMenuItem_Click);
		toolStripMenuItem2.DropDownItems.AddRange(new ToolStripItem[2] { helpToolStripMenuItem1, aboutToolStripMenuItem });
		toolStripMenuItem2.Font = new Font("Tahoma", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
		toolStripMenuItem2.Name = "toolStripMenuItem2";
		toolStripMenuItem2.Size = new Size(44, 20);
		toolStripMenuItem2.Text = Resources.Help;
		helpToolStripMenuItem1.Font = new Font("Tahoma", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
		helpToolStripMenuItem1.Name = "helpToolStripMenuItem1";
		helpToolStripMenuItem1.Size = new Size(117, 22);
		helpToolStripMenuItem1.Text = Resources.Help;
		helpToolStripMenuItem1.Click += new EventHandler(helpToolStripMenuItem1_Click);
		aboutToolStripMenuItem.Font = new Font("Tahoma", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
		aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
		aboutToolStripMenuItem.Size = new Size(117, 22);
		aboutToolStripMenuItem.Text = Resources.About;
		aboutToolStripMenuItem.Click += new EventHandler(aboutToolStripMenuItem_Click);
		menuStrip_InCal.Items.AddRange(new ToolStripItem[2] { exitToolStripMenuItem, toolStripMenuItem2 });
		menuStrip_InCal.Location = new Point(0, 0);
		menuStrip_InCal.Name = "menuStrip_InCal";
		menuStrip_InCal.Size = new Size(685, 24);
		menuStrip_InCal.TabIndex = 17;
		menuStrip_InCal.Text = Resources.MenuStrip1;
		linkToDownloadControlsSupportSpreasheet.AutoSize = true;
		linkToDownloadControlsSupportSpreasheet.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
		linkToDownloadControlsSupportSpreasheet.Location = new Point(119, 30);
		linkToDownloadControlsSupportSpreasheet.Name = "linkToDownloadControlsSupportSpreasheet";
		linkToDownloadControlsSupportSpreasheet.Size = new Size(441, 16);
		linkToDownloadControlsSupportSpreasheet.TabIndex = 0;
		linkToDownloadControlsSupportSpreasheet.TabStop = true;
		linkToDownloadControlsSupportSpreasheet.Text = Resources.ClickHereToDownloadAndOpen;
		linkToDownloadControlsSupportSpreasheet.LinkClicked += new LinkLabelLinkClickedEventHandler(linkToDownloadControlsSupportSpreasheet_LinkClicked);
		labelSpeed.AutoSize = true;
		labelSpeed.Location = new Point(504, 149);
		labelSpeed.Name = "labelSpeed";
		labelSpeed.Size = new Size(156, 13);
		labelSpeed.TabIndex = 5;
		labelSpeed.Text = "Download speed:                      ";
		labelSpeed.Visible = false;
		lbl_ModelSelect.AutoSize = true;
		lbl_ModelSelect.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
		lbl_ModelSelect.Location = new Point(22, 118);
		lbl_ModelSelect.Name = "lbl_ModelSelect";
		lbl_ModelSelect.Size = new Size(90, 16);
		lbl_ModelSelect.TabIndex = 1;
		lbl_ModelSelect.Text = Resources.SelectModel;
		ComboBox_ModelSelectDropDown.DropDownStyle = ComboBoxStyle.DropDownList;
		ComboBox_ModelSelectDropDown.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
		ComboBox_ModelSelectDropDown.FormattingEnabled = true;
		ComboBox_ModelSelectDropDown.Location = new Point(114, 115);
		ComboBox_ModelSelectDropDown.Name = "ComboBox_ModelSelectDropDown";
		ComboBox_ModelSelectDropDown.Size = new Size(210, 24);
		ComboBox_ModelSelectDropDown.TabIndex = 2;
		ComboBox_ModelSelectDropDown.SelectedIndexChanged += new EventHandler(ComboBox_ModelSelectDropDown_SelectedIndexChanged);
		lbl_SizeAndProgressIndicator.AutoSize = true;
		lbl_SizeAndProgressIndicator.Location = new Point(22, 149);
		lbl_SizeAndProgressIndicator.Name = "lbl_SizeAndProgressIndicator";
		lbl_SizeAndProgressIndicator.Size = new Size(136, 13);
		lbl_SizeAndProgressIndicator.TabIndex = 4;
		lbl_SizeAndProgressIndicator.Text = Resources.SizeAndProgressIndicator;
		lbl_SizeAndProgressIndicator.Visible = false;
		User_Path.Location = new Point(145, 295);
		User_Path.Multiline = true;
		User_Path.Name = "User_Path";
		User_Path.Size = new Size(243, 28);
		User_Path.TabIndex = 18;
		Btn_Browse_IncalExtract_Path.Location = new Point(420, 295);
		Btn_Browse_IncalExtract_Path.Name = "Btn_Browse_IncalExtract_Path";
		Btn_Browse_IncalExtract_Path.Size = new Size(108, 26);
		Btn_Browse_IncalExtract_Path.TabIndex = 19;
		Btn_Browse_IncalExtract_Path.Text = Resources.Browse;
		Btn_Browse_IncalExtract_Path.UseVisualStyleBackColor = true;
		Btn_Browse_IncalExtract_Path.Click += new EventHandler(Btn_Browse_IncalExtract_Path_Click);
		lblPercentage.AutoSize = true;
		lblPercentage.Location = new Point(302, 149);
		lblPercentage.Name = "lblPercentage";
		lblPercentage.Size = new Size(66, 13);
		lblPercentage.TabIndex = 20;
		lblPercentage.Text = Resources.Completed;
		lblPercentage.Visible = false;
		statusStrip1.Items.AddRange(new ToolStripItem[2] { statusBarDownalodInfo, toolStripStatusLabel1 });
		statusStrip1.Location = new Point(0, 608);
		statusStrip1.Name = "statusStrip1";
		statusStrip1.Size = new Size(685, 22);
		statusStrip1.TabIndex = 21;
		statusStrip1.Text = Resources.StatusStrip1;
		statusBarDownalodInfo.Name = "statusBarDownalodInfo";
		statusBarDownalodInfo.Size = new Size(0, 67);
		statusBarDownalodInfo.Visible = false;
		toolStripStatusLabel1.Name = "toolStripStatusLabel1";
		toolStripStatusLabel1.Size = new Size(0, 67);
		richTextInformation.Location = new Point(25, 55);
		richTextInformation.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
		richTextInformation.Name = "richTextInformation";
		richTextInformation.Size = new Size(630, 40);
		richTextInformation.Enabled = false;
		richTextInformation.BorderStyle = BorderStyle.None;
		richTextInformation.ForeColor = Color.Red;
		AutoScaleDimensions = new SizeF(6f, 13f);
		AutoScaleMode = AutoScaleMode.Font;
		BackColor = SystemColors.Control;
		ClientSize = new Size(685, 595);
		Controls.Add(richTextInformation);
		Controls.Add(statusStrip1);
		Controls.Add(lblPercentage);
		Controls.Add(Btn_Browse_IncalExtract_Path);
		Controls.Add(User_Path);
		Controls.Add(lbl_SizeAndProgressIndicator);
		Controls.Add(ComboBox_ModelSelectDropDown);
		Controls.Add(lbl_ModelSelect);
		Controls.Add(labelSpeed);
		Controls.Add(linkToDownloadControlsSupportSpreasheet);
		Controls.Add(label3);
		Controls.Add(iHaveZipFileCheck);
		Controls.Add(DownloadProgressBar);
		Controls.Add(btn_DownloadInCal);
		Controls.Add(label2);
		Controls.Add(ExtractionProgressIndicator);
		Controls.Add(lblExtractioProgress);
		Controls.Add(tabControl_Status);
		Controls.Add(label_InCalPath);
		Controls.Add(label_InCalZipFile_Path);
		Controls.Add(TextBox__InCalZipfile_Path);
		Controls.Add(button_Extract_InCal);
		Controls.Add(button_Select_InCal_Zip_File);
		Controls.Add(menuStrip_InCal);
		FormBorderStyle = FormBorderStyle.FixedSingle;
		Icon = (Icon)resources.GetObject("$this.Icon");
		MainMenuStrip = menuStrip_InCal;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "Form_InCalExtractor";
		StartPosition = FormStartPosition.CenterScreen;
		Text = "TorraNia InCal Downloader & Extractor V16.0";
		FormClosing += new FormClosingEventHandler(InCalExtracto_FormCloseing);
		Load += new EventHandler(InCalExtractor_Load);
		tabControl_Status.ResumeLayout(performLayout: false);
		tabPage1.ResumeLayout(performLayout: false);
		tabPage1.PerformLayout();
		menuStrip_InCal.ResumeLayout(performLayout: false);
		menuStrip_InCal.PerformLayout();
		statusStrip1.ResumeLayout(performLayout: false);
		statusStrip1.PerformLayout();
		ResumeLayout(performLayout: false);
		PerformLayout();
	}
}
