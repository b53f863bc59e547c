/*
 * Lists the device's e-mail account names and returns the chosen one through AccountName. OK, a
 * double-click and Enter all go through Choose. Choose sets the name and a DialogResult of OK only
 * when a row is selected. Cancel and Escape end the dialog with Cancel and leave AccountName
 * empty.
 */
using System.Drawing;
using System.Windows.Forms;
using PEXShared.Data;
using PEXShared.Miscellaneous;

namespace PEXShared.Forms
{
	/// <summary>
	/// Lets the user pick one of the device's e-mail accounts.
	/// </summary>
	public class OutlookAccountsForm : Form
	{
		internal ListBox lbAccounts = new ListBox();
		internal Button btnOK = new Button();
		internal Button btnCancel = new Button();

		public OutlookAccountsForm()
		{
			this.Name = "OutlookAccountsForm";
			this.Text = SharedStrings.EMail;
			this.ClientSize = new Size(240, 200);
			this.StartPosition = FormStartPosition.CenterParent;
			this.AccountName = string.Empty;
			foreach (OutlookAccount account in Utility.GetEMailAccounts())
			{
				this.lbAccounts.Items.Add(account.Name);
			}
			// The first account starts selected, so OK works at once. With no accounts nothing is
			// selected and Choose does nothing.
			if (this.lbAccounts.Items.Count > 0)
			{
				this.lbAccounts.SelectedIndex = 0;
			}
			this.lbAccounts.Dock = DockStyle.Fill;
			this.lbAccounts.DoubleClick += delegate { this.Choose(); };
			this.btnOK.Text = SharedStrings.OK;
			this.btnOK.Click += delegate { this.Choose(); };
			this.btnCancel.Text = SharedStrings.Cancel;
			// Setting DialogResult on the button makes a click close the modal form with Cancel.
			this.btnCancel.DialogResult = DialogResult.Cancel;
			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			// With right-to-left flow, Cancel, added first, sits at the right edge and OK sits to
			// its left.
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Height = this.btnOK.Height + 8;
			buttons.Controls.Add(this.btnCancel);
			buttons.Controls.Add(this.btnOK);
			// The list is added before the button panel, so its Fill docking takes whatever space
			// the bottom panel leaves.
			this.Controls.Add(this.lbAccounts);
			this.Controls.Add(buttons);
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
		}

		/// <summary>
		/// The chosen account's name; empty until OK.
		/// </summary>
		public string AccountName { get; private set; }

		private void Choose()
		{
			if (this.lbAccounts.SelectedIndex >= 0)
			{
				this.AccountName = (string)this.lbAccounts.SelectedItem;
				// Setting DialogResult closes a form shown with ShowDialog.
				this.DialogResult = DialogResult.OK;
			}
		}
	}
}
