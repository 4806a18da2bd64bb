/*
 * Checks the form's menu and link actions through the harness: the release spreadsheet download,
 * Help without its guide, which About dialog matches the start folder, and the guards on closing.
 * Tests that change shared files or registry paths restore them in finally blocks, because later
 * tests reuse the same install.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using SolneRen;
using Xunit;

namespace Tests;

public class MenuTests
{
	[Fact]
	public void ReleaseSpreadsheetLinkDownloadsTheFileAndSaysWhereItIs()
	{
		string sheet = Path.Combine(Harness.Tools, "TorraNia", "TorraNia InCal Downloads", "Control Software Release Update.xlsx");
		// Deleted first, so the assertion below can only pass on a fresh download from the server.
		File.Delete(sheet);
		File.WriteAllText(Path.Combine(Harness.ServerFolder, "Control Software Release Update.xlsx"), "release sheet");
		Harness.Server(true);
		using Harness h = Harness.Start();
		h.Call("linkToDownloadControlsSupportSpreasheet_LinkClicked", null, null);
		h.WaitForMessage("Control Software Release Update.xlsx is downloaded to the 'TorraNia InCal Downloads' folder");
		Assert.Equal("release sheet", File.ReadAllText(sheet));
		// The link is enabled again once the download has finished.
		Assert.True(h.Do(() => h.Field<LinkLabel>("linkToDownloadControlsSupportSpreasheet").Enabled));
	}

	[Fact]
	public void HelpWithoutTheGuideSaysItIsNotAvailable()
	{
		string guide = Path.Combine(Harness.Bin, Form_InCalExtractor.strInCalExtractorHelpFile);
		Harness.Server(false);
		using Harness h = Harness.Start();
		// The guide is moved away only after Start, so the form loads normally, and it is restored
		// even when the assertion fails.
		File.Move(guide, guide + ".away");
		try
		{
			h.Do(() => h.Field<ToolStripMenuItem>("helpToolStripMenuItem1").PerformClick());
			Assert.True(h.HasMessage("Incal Extractor help not available"));
		}
		finally
		{
			File.Move(guide + ".away", guide);
		}
	}

	[Fact]
	public void AboutShowsTheDialogOfTheFolderTheProgramStartedFrom()
	{
		Harness.Server(false);
		Assert.IsType<AboutForm>(ShowAbout());
		// Started from the BPU folder: its "PwrGen Common" is the program's folder.
		using RegistryKey torrania = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\Torlalor\\BServer\\Paths", true);
		using RegistryKey bpu = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\Torlalor\\TorraNiaBPU\\BServer\\Paths", true);
		string bpuFolder = (string)bpu.GetValue("PwrGen Common");
		// TorraNia's entry is moved off the program's folder, so that only the BPU entry matches
		// it.
		torrania.SetValue("PwrGen Common", bpuFolder);
		bpu.SetValue("PwrGen Common", Harness.Bin);
		try
		{
			Assert.IsType<Form2>(ShowAbout());
		}
		finally
		{
			bpu.SetValue("PwrGen Common", bpuFolder);
			torrania.SetValue("PwrGen Common", Harness.Bin);
		}
	}

	private static Form ShowAbout()
	{
		using Harness h = Harness.Start();
		// BeginInvoke rather than Do, because About is modal and Invoke would block until the
		// dialog closed.
		h.Form.BeginInvoke((Action)(() => h.Field<ToolStripMenuItem>("aboutToolStripMenuItem").PerformClick()));
		Form about = null;
		h.WaitFor(() => (about = Harness.OpenForms().FirstOrDefault(f => f is AboutForm && f.Visible)) != null);
		// The name shows its "&" rather than taking it as a mnemonic.
		Assert.Contains(about.Controls.OfType<Label>(), l => l.Text.Contains("Downloader & Extractor") && !l.UseMnemonic);
		// The dialog is closed on its own thread; the closed form is returned so that the caller
		// can check its type.
		about.BeginInvoke((Action)about.Close);
		h.WaitFor(() => !about.Visible);
		return about;
	}

	[Fact]
	public void ExitAndCloseAreGuardedWhileExtractingOrDownloading()
	{
		// The form runs on a thread of its own because Exit ends that thread's message loop.
		Harness.Server(false);
		using Harness h = Harness.Start(ownThread: true);
		// While an extraction runs, closing is refused with its message.
		Form_InCalExtractor.bExitForm = false;
		h.Do(() => h.Form.Close());
		// Reset at once, so that later closes, including the one in Dispose, are not refused.
		Form_InCalExtractor.bExitForm = true;
		Assert.True(h.HasMessage("InCal extraction in progress. Cannot close the application at this moment."));
		Assert.False(h.Exited);
		// During a download, the user's answer decides.
		h.SetField("bIsDownloadInprogress", true);
		// Answering No keeps the form open; the later Yes lets Exit go through and Main return.
		h.Answer = text => "No";
		h.Do(() => h.Form.Close());
		Assert.True(h.HasMessage("File Download is in progress..."));
		Assert.False(h.Exited);
		h.Answer = text => "Yes";
		h.Do(() => h.Field<ToolStripMenuItem>("exitToolStripMenuItem").PerformClick());
		h.WaitFor(() => h.Exited);
	}
}
