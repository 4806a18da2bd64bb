using System.IO;
using System.Windows.Forms;

namespace Initialization;

internal static class AppInitializer
{
	/// <summary>
	/// Makes the program's folder the working folder, so the files the form opens by bare name
	/// (BSETTINGS.xml, Calibr.exe, Bv_UpdMan.cfg, the updater and help files) are the ones beside
	/// the program, where it also writes its log and the downloaded Updater.txt.
	/// </summary>
	public static void Initialize()
	{
		Directory.SetCurrentDirectory(Application.StartupPath);
	}
}
