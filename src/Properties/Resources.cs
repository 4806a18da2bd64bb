/*
 * Holds the form's fixed English texts as expression-bodied properties, each returning a literal
 * on every read, so nothing is loaded from a resource file.
 */
namespace SolneRen.Properties;

/// <summary>
/// The form's texts.
/// </summary>
internal static class Resources
{
	internal static string About => "About";

	internal static string Browse => "Browse";

	internal static string BrowseInCalZipFile => "Browse InCal Zip File";

	internal static string ClickHereToDownloadAndOpen => "Click here to download and open Control Software Release Update";

	/// <summary>
	/// Carries a literal 0.0 % figure; the property itself never yields another percentage.
	/// </summary>
	internal static string Completed => "Completed : 0.0 %";

	internal static string ControlSoftwareReleaseUpdate => "Control Software Release Update.xlsx is downloaded to the 'TorraNia InCal Downloads' folder of the installation path.";

	internal static string CopyingSupportFiles => "Copying support files...";

	internal static string DirectoryCreationProcessFailed => "Directory creation process failed.";

	internal static string DownloadAndExtractWebInCal => "Download and Extract WebInCal";

	internal static string DownloadHasBeenCanceled => "Download has been canceled.";

	/// <summary>
	/// A composite format string: string.Format(DownloadSpeed, 120) gives "Download speed: 120
	/// KB/s".
	/// </summary>
	internal static string DownloadSpeed => "Download speed: {0} KB/s";

	internal static string Exit => "Exit";

	internal static string Extract => "Extract";

	internal static string ExtractTo => "Extract To :";

	/// <summary>
	/// Like Completed, this carries a literal 0 % figure.
	/// </summary>
	internal static string ExtractionProcessCompleted => "Extraction Process 0 % Completed";

	internal static string Help => "Help";

	internal static string InCalDownloaderAndExtractor => "InCal Downloader & Extractor";

	/// <summary>
	/// DownloadTests waits for this exact message as the sign that a download, its extraction and
	/// its copy have finished.
	/// </summary>
	internal static string InCalExtractionProcessCompletedSuccessFully => "InCal extraction process completed successfully.";

	internal static string InCalExtractionUtility => "InCal Extraction Utility";

	internal static string InCalZipFileExtraction => "InCal zip file extraction...";

	internal static string InCalZipFilePath => "InCal Zip File Path :";

	/// <summary>
	/// Unlike InternetConnectionIsNotAvailable below, this says a download was aborted;
	/// DownloadTests expects this wording after a stalled download.
	/// </summary>
	internal static string InternateConnectionIsNotAvailable => "Internet connection is not available. Download operation is aborted.";

	/// <summary>
	/// The "\n" breaks the message box text onto a second line.
	/// </summary>
	internal static string InternetConnectionIsNotAvailable => "Internet connection is not available.\nVerify your connection and try again later.";

	/// <summary>
	/// Holds a control's designer name rather than text a user reads, as does StatusStrip1.
	/// </summary>
	internal static string MenuStrip1 => "menuStrip1";

	internal static string MsgBoxCaption => "InCal Downloader & Extractor";

	/// <summary>
	/// DownloadTests matches the substring "WebInCal server is currently unavailable", so rewording
	/// that part breaks the test.
	/// </summary>
	internal static string MsgForCoW_Server_Access => "Access to WebInCal server is currently unavailable. Please try after some time...\n\nYou can still extract an InCal zip file you already have.";

	internal static string PleaseMakeSureNoDeviceAreConnected => "Please make sure no device are connected to the machine.\n\nDo you wish to continue?";

	internal static string PleaseSelectAValidInCalZipFileToExtract => "Please select a valid InCal zip file to extract.";

	internal static string PleaseSelectAValidPathToExtract => "Please select a valid path to extract.";

	internal static string SelectModel => "Select Model :";

	internal static string SelectTheDownloadedInCalZipFile => "Select the downloaded InCal zip File";

	/// <summary>
	/// Same text as SelectTheDownloadedInCalZipFile above; DownloadTests expects this wording in
	/// the zip path box after a server failure.
	/// </summary>
	internal static string SelectTheDownlodedInCalZipFile => "Select the downloaded InCal zip File";

	internal static string SettingFileUnavailable => "Setting file unavailable.";

	internal static string SettingsFileUnavailableCannotExtract => "Settings file unavailable. Cannot extract.";

	internal static string SizeAndProgressIndicator => "Size and progress indicator";

	internal static string Status => "Status";

	internal static string StatusStrip1 => "statusStrip1";

	internal static string TheDeviceIdDoesNotExist => "The device id does not exist.";
}
