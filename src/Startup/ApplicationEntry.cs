/*
 * Limits the program to one running instance with a named mutex, checks that three files exist,
 * asks the user to confirm no devices are connected, then runs the extractor form. A missing file
 * or a "No" answer ends start-up without the form.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Initialization;
using Localization;
using SolneRen;
using SolneRen.Properties;

namespace Startup;

internal static class ApplicationEntry
{
	[STAThread]
	private static void Main()
	{
		Mutex mutex = new Mutex(initiallyOwned: true, ResourceStrings.GetString(21012), out var createdNew);
		// A second instance finds the mutex already created and returns silently.
		if (!createdNew)
		{
			return;
		}
		Application.EnableVisualStyles();
		Application.SetCompatibleTextRenderingDefault(defaultValue: false);
		AppInitializer.Initialize();
		CheckRequiredFiles();
		if (MessageBox.Show(Resources.PleaseMakeSureNoDeviceAreConnected, Resources.InCalExtractionUtility, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
		{
			Application.Run(new Form_InCalExtractor());
			// Keeps the mutex reachable until the form closes, so garbage collection cannot free
			// it while this instance runs.
			GC.KeepAlive(mutex);
			mutex.ReleaseMutex();
		}
		else if (Application.MessageLoop)
		{
			Application.Exit();
		}
		else
		{
			Environment.Exit(1);
		}
	}

	private static void CheckRequiredFiles()
	{
		if (!FileExists(ResourceStrings.GetString(20326)))
		{
			ShowMissingFilesAndExit();
		}
		if (!FileExists(ResourceStrings.GetString(20296)))
		{
			ShowMissingFilesAndExit();
		}
		if (!FileExists(ResourceStrings.GetString(20356)))
		{
			ShowMissingFilesAndExit();
		}
	}

	private static void ShowMissingFilesAndExit()
	{
		MessageBox.Show(ResourceStrings.GetString(21092), ResourceStrings.GetString(21324), MessageBoxButtons.OK, MessageBoxIcon.Hand);
		// Without a running message loop, the process is ended directly with exit code 1.
		if (Application.MessageLoop)
		{
			Application.Exit();
		}
		else
		{
			Environment.Exit(1);
		}
	}

	private static bool FileExists(string path)
	{
		if (new FileInfo(path).Exists)
		{
			return true;
		}
		return false;
	}
}
