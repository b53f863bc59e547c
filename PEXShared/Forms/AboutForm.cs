/*
 * A small modal box shows the program's name in bold above the version string. It closes from its
 * OK soft key or from Return or Escape.
 */
using System.Drawing;
using System.Windows.Forms;
using PEXShared.Data;
using PEXShared.Miscellaneous;

namespace PEXShared.Forms
{
	/// <summary>
	/// The About box: the program's name and version.
	/// </summary>
	internal class AboutForm : Form
	{
		internal Label lblName = new Label();
		internal Label lblVersion = new Label();

		public AboutForm()
		{
			this.Name = "AboutForm";
			this.Text = SharedStrings.AboutExpress;
			this.ClientSize = new Size(240, 100);
			this.StartPosition = FormStartPosition.CenterParent;
			this.BackColor = Color.White;
			this.lblName.Text = SharedStrings.AppName;
			this.lblName.Font = Constants.FontBold;
			// Built from the localized Version word plus Constants.CurrentVersion.
			this.lblVersion.Text = SharedStrings.Version + " " + Constants.CurrentVersion;
			this.lblVersion.Font = Constants.FontNormal;
			// Top-docked controls are laid out in reverse order of adding, so lblName, added last,
			// ends up above lblVersion.
			foreach (Label label in new Label[] { this.lblVersion, this.lblName })
			{
				label.Dock = DockStyle.Top;
				// Each label is twice the bold font's height tall, which fills the 100-pixel
				// client area with room to spare.
				label.Height = 2 * Constants.FontBoldHeight;
				label.TextAlign = ContentAlignment.MiddleCenter;
				this.Controls.Add(label);
			}
			this.Menu = new MainMenu();
			this.Menu.MenuItems.Add(SharedStrings.OK, delegate { this.Close(); });
			// KeyPreview lets the form see Return and Escape before any child control does.
			this.KeyPreview = true;
			this.KeyDown += delegate(object sender, KeyEventArgs e)
			{
				if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Escape)
				{
					this.Close();
				}
			};
		}
	}
}
