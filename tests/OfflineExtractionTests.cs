/*
 * Exercises the offline path of the InCal extractor: a zip built from the Package list is dropped
 * or typed into the form, extracted into a chosen folder, and its support files copied into each
 * installed tool's folders under Harness.Tools. AssertCopiedToTools checks the exact contents of
 * those folders, and ClearTools empties them between runs so each check sees only the files from
 * the latest extraction. ActivateEngineeringTool sets the registry value before the start and
 * removes it in a finally block. The second test walks the extract button through each refusal in
 * turn, reusing one started form.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using SolneRen;
using Xunit;

namespace Tests;

public class OfflineExtractionTests
{
	/// <summary>
	/// The placeholder takes a device folder such as "28/M28", so each formatted path ends in
	/// "/TORRANIA SUPPORT FILES/" under that device.
	/// </summary>
	private const string Support = "PGA/ESDN/CALIBRATE/{0}/TORRANIA SUPPORT FILES/";

	/// <summary>
	/// The first entry, ESDNINFO.DAT, is the one the refusal test leaves out to get "Invalid InCal
	/// zip file." The "gz:" prefix is stripped before extraction paths are checked, and its file is
	/// compared against Harness.Gzip output in the tools' folders.
	/// </summary>
	public static readonly string[] Package =
	{
		"PGA/ESDN/ESDNINFO.DAT",
		"PGA/ESDN/CALIBRATE/28/M28/readme.txt",
		"gz:" + string.Format(Support, "28/M28") + "28.m28.DFA",
		string.Format(Support, "28/M28") + "28.m28.SRV",
		string.Format(Support, "30/M30") + "30.m30.DFA",
		string.Format(Support, "30/M30") + "30.m30.CAP",
		string.Format(Support, "10/PCATS") + "10.pcats.DFA",
		string.Format(Support, "10/PCATS") + "10.pcats.SRV",
		string.Format(Support, "10/PCATS") + "10.pcats.cap",
		string.Format(Support, "10/PCATS") + "pcats.cap",
		string.Format(Support, "112/MPC3331") + "112.mpc.DFA",
		string.Format(Support, "112/MPC3331") + "112.mpc.cap",
		string.Format(Support, "113/HMI401") + "113.hmi.cap"
	};

	/// <summary>
	/// What each installed tool's folders hold after the package is copied.
	/// </summary>
	public static void AssertCopiedToTools()
	{
		// Both sides are sorted, so order does not matter, but any extra or missing file in the
		// folder fails the check; only the folder's top level is listed.
		void Holds(string folder, params string[] files) => Assert.Equal(files.OrderBy(f => f), Directory.GetFiles(Path.Combine(Harness.Tools, folder)).Select(Path.GetFileName).OrderBy(f => f));
		Holds("TorraNia/Data", "28.m28.DFA", "28.m28.SRV", "30.m30.DFA", "10.pcats.DFA", "10.pcats.SRV", "112.mpc.DFA");
		Holds("TorraNia/Simulator", "30.m30.CAP", "10.pcats.cap", "pcats.cap", "112.mpc.cap", "113.hmi.cap");
		Holds("ATS/Data", "10.pcats.DFA", "10.pcats.SRV");
		// Capture files are copied whatever their names.
		Holds("ATS/Simulator", "10.pcats.cap", "pcats.cap");
		Holds("BPU/Data", "112.mpc.DFA");
		Holds("BPU/Simulator", "112.mpc.cap", "113.hmi.cap");
		Holds("Eng/Data", "28.m28.DFA", "30.m30.DFA", "10.pcats.DFA", "112.mpc.DFA");
		Holds("Shared", "28.m28.DFA", "30.m30.DFA", "10.pcats.DFA", "112.mpc.DFA");
		// The tools get the package's compressed file as it is; the Engineering Tool its decompressed copy.
		Assert.Equal(Harness.Gzip("28.m28.DFA"), File.ReadAllBytes(Path.Combine(Harness.Tools, "TorraNia/Data/28.m28.DFA")));
		Assert.Equal("28.m28.DFA", File.ReadAllText(Path.Combine(Harness.Tools, "Eng/Data/28.m28.DFA")));
		Assert.Equal("28.m28.DFA", File.ReadAllText(Path.Combine(Harness.Tools, "Shared/28.m28.DFA")));
	}

	/// <summary>
	/// Only files are deleted, so the tool folder tree stays in place for the next copy.
	/// </summary>
	public static void ClearTools()
	{
		foreach (string file in Directory.GetFiles(Harness.Tools, "*", SearchOption.AllDirectories))
		{
			File.Delete(file);
		}
	}

	/// <summary>
	/// The Engineering Tool records its activation under its Config key, as it does when a user
	/// activates it; the test starts behind that check.
	/// </summary>
	public static void ActivateEngineeringTool(bool active)
	{
		using RegistryKey config = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Wow6432Node\\Torlalor\\BServer\\Config");
		// Removing the value with throwOnMissingValue false lets the cleanup run even when no
		// value was set.
		if (active)
		{
			config.SetValue("EngTool Activated", 1, RegistryValueKind.DWord);
		}
		else
		{
			config.DeleteValue("EngTool Activated", false);
		}
	}

	[Fact]
	public void DroppedZipIsExtractedAndCopiedToEachTool()
	{
		string zip = Harness.MakeZip(Path.Combine(Harness.Root, "offline", "InCal.zip"), Package);
		string target = Directory.CreateDirectory(Path.Combine(Harness.Root, "offline", "extract")).FullName;
		ClearTools();
		ActivateEngineeringTool(true);
		try
		{
			Harness.Server(false);
			using Harness h = Harness.Start();
			h.Do(() => h.Field<CheckBox>("iHaveZipFileCheck").Checked = true);
			// The drop handler is called directly with a FileDrop DataObject holding the zip's
			// path, standing in for a real drag from the file manager.
			h.Call("InCal_Zip_File_DragDrop", null, new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { zip }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
			h.Do(() => h.Field<TextBox>("User_Path").Text = target);
			h.Click("button_Extract_InCal");
			Assert.True(h.HasMessage("InCal extraction process completed successfully."));
			// Every Package entry, with its "gz:" marker removed, must exist at the same relative
			// path under the target folder.
			Assert.All(Package, entry => Assert.True(File.Exists(Path.Combine(target, entry.Replace("gz:", "")))));
			AssertCopiedToTools();

			// A package with capture files for device 112 alone, on a machine that never had
			// any for 113.
			Directory.Delete(Form_InCalExtractor.strCAP_Files_folder, true);
			ClearTools();
			h.ClearMessages();
			// This zip holds only ESDNINFO.DAT and the single 112 capture file, so the copy must
			// still succeed with nothing for device 113.
			h.Do(() => h.Field<TextBox>("TextBox__InCalZipfile_Path").Text = Harness.MakeZip(Path.Combine(Harness.Root, "offline", "112.zip"), Package[0], string.Format(Support, "112/MPC3331") + "112.mpc.cap"));
			h.Click("button_Extract_InCal");
			Assert.True(h.HasMessage("InCal extraction process completed successfully."));
			Assert.True(File.Exists(Path.Combine(Harness.Tools, "BPU/Simulator/112.mpc.cap")));
		}
		finally
		{
			ActivateEngineeringTool(false);
		}
	}

	[Fact]
	public void ExtractRefusesTheMistakesItChecks()
	{
		string folder = Path.Combine(Harness.Root, "mistakes");
		string zip = Harness.MakeZip(Path.Combine(folder, "InCal.zip"), Package);
		// Skip(1) drops ESDNINFO.DAT and keeps every other entry.
		string noInfo = Harness.MakeZip(Path.Combine(folder, "NoInfo.zip"), Package.Skip(1).ToArray());
		Harness.Server(false);
		using Harness h = Harness.Start();
		h.Do(() => h.Field<CheckBox>("iHaveZipFileCheck").Checked = true);
		h.Click("button_Extract_InCal");
		Assert.True(h.HasMessage("Please select a valid InCal zip file to extract."));
		h.Do(() => h.Field<TextBox>("TextBox__InCalZipfile_Path").Text = zip);
		h.Do(() => h.Field<TextBox>("User_Path").Text = Path.Combine(folder, "missing"));
		h.Click("button_Extract_InCal");
		Assert.True(h.HasMessage("Please select a valid path to extract."));
		h.Do(() => h.Field<TextBox>("TextBox__InCalZipfile_Path").Text = noInfo);
		h.Do(() => h.Field<TextBox>("User_Path").Text = folder);
		h.Click("button_Extract_InCal");
		Assert.True(h.HasMessage("Invalid InCal zip file."));
		// The refused package must leave nothing extracted under the target folder.
		Assert.False(Directory.Exists(Path.Combine(folder, "PGA", "ESDN")));
		// A folder in the place of the package's last file makes its extraction fail.
		Directory.CreateDirectory(Path.Combine(folder, Package.Last()));
		h.Do(() => h.Field<TextBox>("TextBox__InCalZipfile_Path").Text = zip);
		h.Click("button_Extract_InCal");
		Assert.False(h.HasMessage("InCal extraction process completed successfully."));
		// A tool whose Paths key is gone fails the copy.
		h.Do(() => h.Field<TextBox>("User_Path").Text = Directory.CreateDirectory(Path.Combine(folder, "free")).FullName);
		// Whether or not the asserts pass, install.sh is run again afterwards with the same two
		// folders.
		Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\Wow6432Node\\Torlalor\\TorraNiaATS\\BServer\\Paths");
		try
		{
			h.Click("button_Extract_InCal");
			Assert.True(h.HasMessage("Copying terminated as Support files path not found : TorraNiaATS Data"));
			Assert.True(h.HasMessage("Please contact TorraNia Support team or Distributor"));
			Assert.False(h.HasMessage("InCal extraction process completed successfully."));
		}
		finally
		{
			Harness.Sh("install.sh", Harness.Bin, Harness.Tools);
		}
	}
}
