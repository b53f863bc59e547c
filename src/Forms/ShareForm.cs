/*
 * Sends a fixed SMS that tells the recipient about the application. The message carries the
 * sender's name and a link whose query holds both the recipient's and the device owner's
 * raw-formatted phone numbers. The constructor lays out the fields and chooses how the data-rates
 * notice is shown. Load makes the control visible and starts editing. The Share menu item
 * validates the number and sends one message. The form stays open after each send, and the number
 * field is cleared so another can be entered.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Microsoft.WindowsMobile.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

using PEXShared.Controls.DataEntry;
using PEXShared.Data;
using PEXShared.Miscellaneous;

namespace DraroDor.Forms
{
	internal class ShareForm : PEXShared.Forms.BaseForm
	{
		#region Fields ---------------------------------------------------------------------------

		private PEXShared.Controls.DataEntry.RenderedControl rcData;

		/// <summary>
		/// Recipient number. It is set Numeric in the constructor, and the Contacts button fills
		/// it.
		/// </summary>
		private RenderedField rfPhoneNumber = new RenderedField("phone_nbr", string.Empty, 0, Data.Strings.PhoneNumberLabel);
		/// <summary>
		/// Its width goes through Configuration.ScaleX, unlike the fixed width of 80 used in
		/// ShareContentForm.
		/// </summary>
		private RenderedButton rfContacts = new RenderedButton("contacts", Data.Strings.ContactsEllipsis, Configuration.ScaleX(80), RenderedButton.ButtonAlignment.Far);
		private RenderedField rfFrom = new RenderedField("from", string.Empty, 0, Data.Strings.FromLabel);

		private System.ComponentModel.IContainer components;
		private MainMenu mainMenuShare;
		private MenuItem menuItemBack;
		private MenuItem menuItemShare;

		#endregion
		#region Constructor/Dispose --------------------------------------------------------------

		/// <summary>
		/// Layout is built in the constructor rather than on Load, so all items exist before
		/// ShareForm_Load shows the control.
		/// </summary>
		public ShareForm()
		{
			InitializeComponent();
			LocalizeForm();

			Activated += new EventHandler(ShareForm_Activated);
			Deactivate += new EventHandler(ShareForm_Deactivate);

			rcData.ShowScrollbars = false;

			rcData.AddStatic(Data.Strings.ShareMessage);
			rcData.AddHalfLine();
			rcData.AddField(rfPhoneNumber);
			rcData.AddHalfLine();
			rcData.AddButton(rfContacts);
			rcData.AddHalfLine();
			rcData.AddField(rfFrom);
			rfPhoneNumber.Numeric = true;

			// On the UseMotoQLogic path, the data-rates text is added as a centered static line
			// below the fields. Otherwise it is drawn as a bold-italic footer, centered and
			// aligned to the bottom of the control.
			if (Configuration.UseMotoQLogic)
			{
				StringFormat sf = new StringFormat();
				sf.Alignment = StringAlignment.Center;
				rcData.AddHalfLine();
				rcData.AddStatic(new RenderedStatic(Data.Strings.DataRatesApply, sf, true, Color.Black));
			}
			else
			{
				rcData.StrFooter = Data.Strings.DataRatesApply;
				rcData.FooterColor = Color.Black;
				rcData.FooterFont = Constants.FontBoldItalic;
				rcData.FooterFormat = new StringFormat();
				rcData.FooterFormat.Alignment = StringAlignment.Center;
				rcData.FooterFormat.LineAlignment = StringAlignment.Far;
			}

			rcData.CustomFormButtonClicked += new PEXShared.Controls.CustomFormButtonClicked(rcData_CustomFormButtonClicked);

			base.InitializeTitleBarCommandBar(null, Data.Strings.SharePocketExpress);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.mainMenuShare = new System.Windows.Forms.MainMenu();
			this.menuItemBack = new System.Windows.Forms.MenuItem();
			this.menuItemShare = new System.Windows.Forms.MenuItem();
			this.rcData = new PEXShared.Controls.DataEntry.RenderedControl();
			this.SuspendLayout();
			// 
			// mainMenuShare
			// 
			this.mainMenuShare.MenuItems.Add(this.menuItemBack);
			this.mainMenuShare.MenuItems.Add(this.menuItemShare);
			// 
			// menuItemBack
			// 
			this.menuItemBack.Text = "";
			this.menuItemBack.Click += new System.EventHandler(this.menuItemBack_Click);
			// 
			// menuItemShare
			// 
			this.menuItemShare.Text = "";
			this.menuItemShare.Click += new System.EventHandler(this.menuItemShare_Click);
			// 
			// rcData
			// 
			this.rcData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rcData.Name = "rcData";
			this.rcData.TabIndex = 0;
			this.rcData.Visible = false;
			// 
			// ShareForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.Controls.Add(this.rcData);
			this.KeyPreview = true;
			this.Location = new System.Drawing.Point(0, 0);
			this.Menu = this.mainMenuShare;
			this.MinimizeBox = false;
			this.Name = "ShareForm";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ShareForm_KeyDown);
			this.Load += new System.EventHandler(this.ShareForm_Load);
			this.ResumeLayout(false);

		}

		#endregion
		#region Event Handlers -------------------------------------------------------------------

		private void ShareForm_Activated(object sender, EventArgs e)
		{
			Configuration.IsAppActive = true;
		}

		private void ShareForm_Deactivate(object sender, EventArgs e)
		{
			Configuration.IsAppActive = false;
		}

		/// <summary>
		/// Attaches the menu, then shows the control and starts editing the first item. The
		/// designer leaves the control hidden until here.
		/// </summary>
		private void ShareForm_Load(object sender, EventArgs e)
		{
			SetMainMenu(mainMenuShare);
			ActiveControl = rcData;

			rcData.Visible = true;
			rcData.BeginEditMode(0);

			Utility.AddMenuHack(this);
		}
		
		/// <summary>
		/// Forwards arrow keys, Return and other keys to the active control, the same way as
		/// ShareContentForm.
		/// </summary>
		private void ShareForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Up)
			{
				if (!ActiveControl.MoveUp())
				{
					return;
				}
			}
			else if (e.KeyCode == Keys.Down)
			{
				if (!ActiveControl.MoveDown())
				{
					return;
				}
			}
			else if (e.KeyCode == Keys.Left)
			{
				if (!ActiveControl.MoveLeft(false))
				{
					return;
				}
			}
			else if (e.KeyCode == Keys.Right)
			{
				if (!ActiveControl.MoveRight(false))
				{
					return;
				}
			}
			else if (e.KeyCode == Keys.Return)
			{
				ActiveControl.Action();
			}
			else
			{
				ActiveControl.HandleKey(e);
			}
		}
		
		/// <summary>
		/// Reacts to any rendered button click without checking which item was clicked; Contacts is
		/// the only button added. The picked number replaces the field's contents instead of being
		/// appended.
		/// </summary>
		private void rcData_CustomFormButtonClicked(object sender, PEXShared.Controls.CustomFormEventArgs e)
		{
			ChooseContactDialog contactDialog = new ChooseContactDialog();
			contactDialog.Title = Data.Strings.SelectContact;
			contactDialog.RequiredProperties = new ContactProperty[] 
				{
					ContactProperty.HomeTelephoneNumber,
					ContactProperty.MobileTelephoneNumber,
					ContactProperty.BusinessTelephoneNumber
				};
			
			if (contactDialog.ShowDialog() == DialogResult.OK)
			{
				Contact contact = contactDialog.SelectedContact;
				if (contact != null)
				{
					rfPhoneNumber.StrFieldValue = contactDialog.SelectedPropertyValue;
					rcData.Invalidate();
				}
			}
		}


		private void menuItemBack_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Builds and sends one SMS to the entered number.
		/// </summary>
		private void menuItemShare_Click(object sender, EventArgs e)
		{
			StringBuilder sb = new StringBuilder();

			rcData.EndEditMode();

			// Validate the phone number
			if (rfPhoneNumber.StrFieldValue.Trim().Length < 10)
			{
				MessageBox.Show(Data.Strings.PhoneNumberMsg, SharedStrings.AppName);
				rcData.SelectedNdx = 0;
				rcData.BeginEditMode(0);
				rcData.Invalidate();
				return;
			}

			string sFrom = rfFrom.StrFieldValue;
			if (sFrom.Equals(string.Empty))
			{
				// The default sender name is used only in the message; unlike ShareContentForm, it
				// is not written back to the field or saved.
				sFrom = "A Friend";
			}

			// The text is the sender name, a fixed sentence containing the app name, a carriage
			// return, and then a link. The link's query parameters t and f hold the recipient's
			// number and ExpressSettings.Phone, both raw-formatted.
			sb.Append(sFrom);
			sb.Append(" has given you ");
			sb.Append(SharedStrings.AppName);
			sb.Append(" news & sports.  Select link below.\r");
			sb.Append("http://share.example/gp.php?t=");
			sb.Append(Utility.FormatPhoneNumberRaw(rfPhoneNumber.StrFieldValue));
			sb.Append("&f=");
			sb.Append(Utility.FormatPhoneNumberRaw(ExpressSettings.Phone));
			
			Cursor.Current = Cursors.WaitCursor;

			// The number is raw-formatted for sending. The confirmation below shows it in display
			// format instead.
			bool success = Utility.SendSMSMessage(Utility.FormatPhoneNumberRaw(rfPhoneNumber.StrFieldValue), sb.ToString());

			Cursor.Current = Cursors.Default;
			if (success)
			{
				MessageBox.Show(
					Data.Strings.MessageSentTo +
					Utility.FormatPhoneNumberDisplay(rfPhoneNumber.StrFieldValue),
					SharedStrings.AppName);
			}
			else
			{
				MessageBox.Show(Data.Strings.CannotDeliverSMS, SharedStrings.AppName);
			}
			// The number is cleared whether or not the send succeeded, and the form stays open for
			// another share. Back is the only way to close it.
			rfPhoneNumber.StrFieldValue = string.Empty;
			rcData.Invalidate();
		}

		#endregion
		#region Private Methods ------------------------------------------------------------------

		private void LocalizeForm()
		{
			menuItemBack.Text = SharedStrings.Back;
			menuItemShare.Text = Data.Strings.Share;
		}

		#endregion
	}
}
