using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ionic.Zip;
using Xunit;

namespace Tests;

public class DownloadTests
{
	private static readonly string Downloads = Path.Combine(Harness.Tools, "TorraNia", "TorraNia InCal Downloads");

	/// <summary>
	/// Builds a support file's path inside a package: Support("28/M28", "28.m28.DFA") gives
	/// PGA/ESDN/CALIBRATE/28/M28/TORRANIA SUPPORT FILES/28.m28.DFA.
	/// </summary>
	private static string Support(string device, string file) => $"PGA/ESDN/CALIBRATE/{device}/TORRANIA SUPPORT FILES/{file}";

	private static Harness StartOnServerPackages()
	{
		// The "gz:" prefix stores 28's DFA gzip-compressed, so it goes through the decompression
		// rules; 30 and 31 carry plain files, and 30 also carries a CAP.
		Harness.MakeZip(Path.Combine(Harness.ServerFolder, "28.zip"), "PGA/ESDN/ESDNINFO.DAT", "PGA/ESDN/CALIBRATE/28/data.bin", "gz:" + Support("28/M28", "28.m28.DFA"), Support("28/M28", "28.m28.SRV"));
		Harness.MakeZip(Path.Combine(Harness.ServerFolder, "30.zip"), "PGA/ESDN/ESDNINFO.DAT", "PGA/ESDN/CALIBRATE/30/data.bin", Support("30/M30", "30.m30.DFA"), Support("30/M30", "30.m30.CAP"));
		Harness.MakeZip(Path.Combine(Harness.ServerFolder, "31.zip"), "PGA/ESDN/ESDNINFO.DAT", "PGA/ESDN/CALIBRATE/31/data.bin", Support("31/M31", "31.m31.DFA"));
		OfflineExtractionTests.ClearTools();
		Harness.Server(true);
		return Harness.Start();
	}

	private static void Download(Harness h, string model, string target)
	{
		h.Do(() => h.Field<ComboBox>("ComboBox_ModelSelectDropDown").SelectedItem = model);
		h.Do(() => h.Field<TextBox>("User_Path").Text = target);
		h.Click("btn_DownloadInCal");
	}

	private static string Status(Harness h) => h.Do(() => h.Field<TextBox>("textBox_Status").Text);

	private static void WaitForAllSizes(Harness h)
	{
		// Waits until a size is recorded for every device id in the list, so later steps do not
		// race the size queries.
		h.WaitFor(() => h.Field<Dictionary<string, double>>("m_DeviceIdAllSize_List").Count == h.Field<List<string>>("m_DeviceIdAll_List").Count);
	}

	[Fact]
	public void AModelAndAGroupAreDownloadedExtractedAndCopied()
	{
		using Harness h = StartOnServerPackages();
		string target = Directory.CreateDirectory(Path.Combine(Harness.Root, "download", "model")).FullName;
		Download(h, "Consumer 28", target);
		h.WaitForMessage("InCal extraction process completed successfully.");
		Assert.True(File.Exists(Path.Combine(Downloads, "28.zip")));
		Assert.True(File.Exists(Path.Combine(target, Support("28/M28", "28.m28.SRV"))));
		// TorraNia's Data folder gets 28's DFA still gzip-compressed, byte for byte as it was put
		// in the package.
		Assert.Equal(Harness.Gzip("28.m28.DFA"), File.ReadAllBytes(Path.Combine(Harness.Tools, "TorraNia/Data/28.m28.DFA")));

		// Clears the recorded messages so the next wait cannot match the success message of the
		// first download.
		h.ClearMessages();
		target = Directory.CreateDirectory(Path.Combine(Harness.Root, "download", "group")).FullName;
		Download(h, "CONSUMER", target);
		h.WaitForMessage("InCal extraction process completed successfully.");
		// A group download merges its models' packages into one CONSUMER.zip, and the ESDNINFO.DAT
		// they share appears only once.
		using (ZipFile merged = ZipFile.Read(Path.Combine(Downloads, "CONSUMER.zip")))
		{
			string[] entries = { "PGA/ESDN/CALIBRATE/28/data.bin", "PGA/ESDN/CALIBRATE/30/data.bin", "PGA/ESDN/CALIBRATE/31/data.bin", "PGA/ESDN/ESDNINFO.DAT", Support("28/M28", "28.m28.DFA"), Support("28/M28", "28.m28.SRV"), Support("30/M30", "30.m30.CAP"), Support("30/M30", "30.m30.DFA"), Support("31/M31", "31.m31.DFA") };
			Assert.Equal(entries.OrderBy(n => n), merged.Where(e => !e.IsDirectory).Select(e => e.FileName).OrderBy(n => n));
		}
		Assert.True(File.Exists(Path.Combine(target, Support("31/M31", "31.m31.DFA"))));
		Assert.Equal(new[] { "28.m28.DFA", "28.m28.SRV", "30.m30.DFA", "31.m31.DFA" }, Directory.GetFiles(Path.Combine(Harness.Tools, "TorraNia/Data")).Select(Path.GetFileName).OrderBy(n => n));
		// 30's CAP goes to Simulator rather than Data, which is why Data lists only the DFA and
		// SRV files.
		Assert.True(File.Exists(Path.Combine(Harness.Tools, "TorraNia/Simulator/30.m30.CAP")));
	}

	[Fact]
	public void DownloadRefusesAMissingFolderAndReportsWhatFails()
	{
		using Harness h = StartOnServerPackages();
		// A target folder that does not exist is refused before any download starts.
		Download(h, "Consumer 28", Path.Combine(Harness.Root, "download", "missing"));
		Assert.True(h.HasMessage("Please select a valid path to extract."));
		// A folder in the place of a package's file makes its extraction fail.
		string target = Directory.CreateDirectory(Path.Combine(Harness.Root, "download", "blocked")).FullName;
		Directory.CreateDirectory(Path.Combine(target, Support("28/M28", "28.m28.SRV")));
		Download(h, "Consumer 28", target);
		h.WaitFor(() => Status(h).Contains("--- END OF EXTRACTION PROCESS ---"));
		Assert.Contains("28.zip FAILED", Status(h));
		Assert.False(h.HasMessage("InCal extraction process completed successfully."));
		// Commercial 10 has no package on the server, so the form reports the server unavailable,
		// ticks the I-have-a-zip box and resets the zip path prompt.
		Download(h, "Commercial 10", Harness.Root);
		Assert.True(h.HasMessage("WebInCal server is currently unavailable"));
		Assert.True(h.Do(() => h.Field<CheckBox>("iHaveZipFileCheck").Checked));
		Assert.Equal("Select the downloaded InCal zip File", h.Do(() => h.Field<TextBox>("TextBox__InCalZipfile_Path").Text));
		// A package that leaves the server after its size was read fails the group's download.
		WaitForAllSizes(h);
		File.Delete(Path.Combine(Harness.ServerFolder, "31.zip"));
		// Unticks the box that the failed request left ticked, so the next click downloads again.
		h.Do(() => h.Field<CheckBox>("iHaveZipFileCheck").Checked = false);
		Download(h, "CONSUMER", target);
		h.WaitFor(() => Status(h).Contains("WebInCal downloaded FAILED"));
		Assert.False(h.HasMessage("InCal extraction process completed successfully."));
	}

	[Fact]
	public void ADownloadAfterTheWatchdogFiredGoesThrough()
	{
		using Harness h = StartOnServerPackages();
		// The sizes are read first, so the pause stalls the download itself rather than the size
		// queries.
		WaitForAllSizes(h);
		string target = Directory.CreateDirectory(Path.Combine(Harness.Root, "download", "stalled")).FullName;
		// A server that stops answering stalls the download until the 30-second watchdog fires.
		Harness.PauseServer(true);
		Download(h, "Consumer 28", target);
		h.WaitForMessage("Internet connection is not available. Download operation is aborted.");
		Harness.PauseServer(false);
		// The abort also leaves the box ticked, so it is unticked before the retry.
		h.Do(() => h.Field<CheckBox>("iHaveZipFileCheck").Checked = false);
		Download(h, "Consumer 28", target);
		h.WaitForMessage("InCal extraction process completed successfully.");
	}
}
