/*
 * Starts the form through Harness and checks what it shows first: the model list, the default
 * extract path, the broadcast text and the offline mode taken when Harness.Server is given false.
 * One test makes the log path a folder so log writes fail, and one runs the program in a separate
 * mono process from a folder without BSETTINGS.xml, using xdotool to find and click the refusal
 * box.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SolneRen;
using Xunit;

namespace Tests;

public class StartTests
{
	[Fact]
	public void MainOpensTheFormOnTheInstalledTools()
	{
		Harness.Server(true);
		using Harness h = Harness.Start();
		Assert.True(h.HasMessage("no device are connected"));
		Assert.False(h.Exited);
		// Seven entries; the log test waits for this same count to know the start reached the
		// model list.
		Assert.Equal(new object[] { "ALL", "CONSUMER", "COMMERCIAL", "Consumer 28", "Consumer 30", "Commercial 10", "Commercial 110" }, h.Do(() => h.Field<ComboBox>("ComboBox_ModelSelectDropDown").Items.Cast<object>().ToArray()));
		Assert.Equal(Path.Combine(Harness.Tools, "ESDN"), h.Do(() => h.Field<TextBox>("User_Path").Text));
		// The device message must be the only message shown on a normal start.
		Assert.Single(h.Messages);
	}

	[Fact]
	public void StartGoesOnWhenTheLogCannotBeWritten()
	{
		// A folder in the log file's place makes every write to the log fail.
		string log = Path.Combine(Harness.Bin, "InCalUtilityLog.log");
		File.Delete(log);
		Directory.CreateDirectory(log);
		try
		{
			Harness.Server(true);
			using Harness h = Harness.Start();
			// Each failed write shows its message, and the start goes on to the model list.
			h.WaitFor(() => h.Do(() => h.Field<ComboBox>("ComboBox_ModelSelectDropDown").Items.Count) == 7);
			Assert.True(h.HasMessage("Exception thrown while extracting zip file"));
		}
		finally
		{
			Directory.Delete(log);
		}
	}

	[Fact]
	public void BroadcastMessageIsShownInRed()
	{
		Harness.Server(true);
		using Harness h = Harness.Start();
		RichTextBox info = h.Field<RichTextBox>("richTextInformation");
		Assert.Equal("New InCal packages are available on the WebInCal server.", h.Do(() => info.Text));
		Assert.Equal(Color.Red, h.Do(() => info.ForeColor));
	}

	[Fact]
	public void ServerUnavailableAtStartOpensOfflineMode()
	{
		Harness.Server(false);
		using Harness h = Harness.Start();
		Assert.True(h.HasMessage("WebInCal server is currently unavailable"));
		Assert.True(h.Do(() => h.Field<CheckBox>("iHaveZipFileCheck").Checked));
		Assert.True(h.Do(() => h.Field<Button>("button_Select_InCal_Zip_File").Enabled));
		Assert.False(h.Do(() => h.Field<Button>("btn_DownloadInCal").Enabled));
	}

	[Fact]
	public void StartWithARequiredFileMissingIsRefused()
	{
		// Main ends the process on this refusal, so the program runs in a process of its own, from
		// a copy of its folder without BSETTINGS.xml.
		string folder = Path.Combine(Harness.Root, "no-settings");
		Directory.CreateDirectory(folder);
		// Copies the libraries, the executable and the file named by strCalibrExe, but not
		// BSETTINGS.xml.
		foreach (string file in Directory.GetFiles(Harness.Bin).Where(f => f.EndsWith(".dll") || f.EndsWith(".so") || f.Contains("InCalExtractor.exe") || f.EndsWith(Form_InCalExtractor.strCalibrExe)))
		{
			File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
		}
		Process program = Process.Start(new ProcessStartInfo("mono", "InCalExtractor.exe") { WorkingDirectory = folder, UseShellExecute = false });
		// The refusal's message box carries the program's caption; on OK the process ends with 1.
		string box = "";
		// Polls every 100 ms up to 300 times, about 30 seconds, until xdotool finds a window.
		for (int i = 0; i < 300 && box == ""; i++)
		{
			Thread.Sleep(100);
			// The name is anchored with ^ and $ so only a window titled exactly with the dialog
			// heading matches.
			box = XDoTool("search --onlyvisible --name \"^" + Form_InCalExtractor.strDialogHeading + "$\"");
		}
		Assert.NotEqual("", box);
		string[] geometry = XDoTool("getwindowgeometry --shell " + box.Split('\n')[0]).Split('\n');
		// Reads a KEY=value line from xdotool's shell output, such as "WIDTH=300" giving 300.
		int Value(string name) => int.Parse(geometry.First(l => l.StartsWith(name + "=")).Substring(name.Length + 1));
		// Clicks the horizontal middle, 22 pixels above the bottom edge; with X=100, WIDTH=300,
		// Y=50, HEIGHT=150 that is (250, 178).
		XDoTool($"mousemove {Value("X") + Value("WIDTH") / 2} {Value("Y") + Value("HEIGHT") - 22} click 1");
		Assert.True(program.WaitForExit(30000));
		Assert.Equal(1, program.ExitCode);
	}

	private static string XDoTool(string args)
	{
		Process xdotool = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true });
		// Reading all output before WaitForExit keeps a full output pipe from blocking the child;
		// an empty result means no match.
		string output = xdotool.StandardOutput.ReadToEnd().Trim();
		xdotool.WaitForExit();
		return output;
	}
}
