// Stand-in for the Windows Mobile SDK's Microsoft.WindowsMobile.Forms.ChooseContactDialog (this machine has no phone): a modal form listing the contacts of device.xml.
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

namespace Microsoft.WindowsMobile.Forms
{
	/// <summary>
	/// The contact picker: one "Name: value" row per contact and required property that has a value.
	/// </summary>
	public class ChooseContactDialog
	{
		public string Title { get; set; }
		public ContactProperty[] RequiredProperties { get; set; }
		public Contact SelectedContact { get; private set; }
		public string SelectedPropertyValue { get; private set; }

		public DialogResult ShowDialog()
		{
			List<Contact> contacts = new List<Contact>();
			List<string> values = new List<string>();
			ListBox list = new ListBox { Dock = DockStyle.Fill };
			foreach (Contact c in OutlookSession.Contacts)
			{
				foreach (ContactProperty p in this.RequiredProperties ?? new ContactProperty[0])
				{
					string value = (string)typeof(Contact).GetProperty(p.ToString()).GetValue(c, null);
					if (value.Length > 0)
					{
						contacts.Add(c);
						values.Add(value);
						list.Items.Add(c.FileAs + ": " + value);
					}
				}
			}
			if (list.Items.Count > 0)
			{
				list.SelectedIndex = 0;
			}

			using (Form form = new Form())
			{
				Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
				Button cancel = new Button { Text = "Cancel", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
				ok.Click += delegate
				{
					if (list.SelectedIndex >= 0)
					{
						form.DialogResult = DialogResult.OK;
					}
				};
				form.Text = this.Title;
				form.Controls.AddRange(new Control[] { list, ok, cancel });
				form.AcceptButton = ok;
				form.CancelButton = cancel;

				DialogResult result = form.ShowDialog();
				if (result == DialogResult.OK)
				{
					this.SelectedContact = contacts[list.SelectedIndex];
					this.SelectedPropertyValue = values[list.SelectedIndex];
				}
				return result;
			}
		}
	}
}
