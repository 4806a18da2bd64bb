/*
 * Builds a fixed-size About dialog in code from a product name, with a version line and an OK
 * button that closes it as the accept button.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SolneRen;

/// <summary>
/// Help ▸ About for a start from the TorraNia, ATS or Engineering Tool folder.
/// </summary>
public class AboutForm : Form
{
	public AboutForm()
		: this("TorraNia InCal Downloader & Extractor")
	{
	}

	protected AboutForm(string strProductName)
	{
		Label label = new Label();
		Button button = new Button();
		label.AutoSize = true;
		// Without this the "&" in "Downloader & Extractor" would be taken as a mnemonic prefix and
		// hidden; MenuTests checks it.
		label.UseMnemonic = false;
		label.Location = new Point(20, 20);
		label.Text = strProductName + "\n\nVersion V16.0";
		button.DialogResult = DialogResult.OK;
		button.Location = new Point(120, 90);
		button.Text = "OK";
		AcceptButton = button;
		ClientSize = new Size(300, 130);
		Controls.Add(label);
		Controls.Add(button);
		FormBorderStyle = FormBorderStyle.FixedDialog;
		MaximizeBox = false;
		MinimizeBox = false;
		StartPosition = FormStartPosition.CenterParent;
		Text = "About " + strProductName;
	}
}
