/*
 * Lets the user send an item as an SMS or an e-mail. The caller sets Content to an object
 * implementing ISupportShareContent, which supplies the message templates. On Load, the form
 * builds a RenderedControl with a send-type radio pair, a recipient field with a contacts picker,
 * the sender name and an optional message. It preselects the radio from the saved
 * ExpressSettings.ShareType. Picking a radio button changes the message length limit and the fee
 * notice. The Share menu item validates the recipients, fills the template's <Name> and <Message>
 * placeholders and sends. Closing, by any route, writes the chosen type and sender name back to
 * ExpressSettings and saves them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.WindowsMobile.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

using PEXShared.Controls;
using PEXShared.Controls.DataEntry;
using PEXShared.Data;
using PEXShared.Forms;
using PEXShared.Interfaces;
using PEXShared.Miscellaneous;
using PEXShared.util.logging;

namespace DraroDor.Forms
{
    public class ShareContentForm : PEXShared.Forms.BaseForm
    {
        #region Properties -----------------------------------------------------------------------

        private object _Content;
        /// <summary>
        /// Object being shared. menuItemShare_Click only sends when this is an
        /// ISupportShareContent; for anything else the Share command does nothing and the form
        /// stays open.
        /// </summary>
        public object Content
        {
            get { return _Content; }
            set { _Content = value; }
        }

        private ShareContext _Context;
        public ShareContext Context
        {
            get { return _Context; }
            set { _Context = value; }
        }

        #endregion
        #region Fields ---------------------------------------------------------------------------

        private System.ComponentModel.IContainer components;
        private MainMenu mainMenu1;
        private PEXShared.Controls.DataEntry.RenderedControl rcControls;
        private MenuItem menuItemBack;
        private MenuItem menuItemShare;

        /// <summary>
        /// These rendered items are created in field initializers, which run before the constructor
        /// body. So they read Data.Strings and ExpressSettings.ShareName at construction time, not
        /// at Load.
        /// </summary>
        private RenderedButton rfContacts = 
            new RenderedButton("contacts", Data.Strings.ContactsEllipsis, 80, RenderedButton.ButtonAlignment.Left);

        /// <summary>
        /// The SMS and e-mail radio buttons share the group name "share". Their IntFieldValue is 1
        /// for whichever is selected, and every handler below branches on that value.
        /// </summary>
        private RenderedRadioButton rfShareSMS =
            new RenderedRadioButton("sms", Data.Strings.SMS, RenderedButton.ButtonAlignment.Left, 0, "share");

        private RenderedRadioButton rfShareEmail =
            new RenderedRadioButton("email", SharedStrings.EMail, RenderedButton.ButtonAlignment.Left, 0, "share");

        private RenderedField rfShareFrom = 
            new RenderedField("name", ExpressSettings.ShareName, 0, Data.Strings.FromLabel);

        /// <summary>
        /// Optional user text, substituted for &lt;Message&gt; in the template. Its LimitText is 20
        /// in SMS mode and 0 in e-mail mode.
        /// </summary>
        private RenderedField rfShareMessage = 
            new RenderedField("message", string.Empty, 0, Data.Strings.YourMessage);

        /// <summary>
        /// Recipient list. It holds phone numbers joined by "," in SMS mode and addresses joined by
        /// ";" in e-mail mode, and each send path splits or passes it accordingly.
        /// </summary>
        private RenderedField rfShareTo =
            new RenderedField("shareto", string.Empty, 0, SharedStrings.To + ":");

        /// <summary>
        /// The fee or requirement notice shown at the bottom. It is kept as a field so the radio
        /// handlers can change its text after Load.
        /// </summary>
        private RenderedStatic rfStatic;

        #endregion
        #region Constructors/Dispose -------------------------------------------------------------

        /// <summary>
        /// Handlers are attached after InitializeComponent so the menu items exist when
        /// LocalizeForm replaces their design-time text.
        /// </summary>
        public ShareContentForm()
        {
            PEXShared.util.logging.Logger.global.entering("ShareContentForm", "ctor");
            InitializeComponent();
            LocalizeForm();

            Activated += new EventHandler(ShareContentForm_Activated);
            Deactivate += new EventHandler(ShareContentForm_Deactivate);
            Load += new EventHandler(ShareContentForm_Load);
            Closing += new CancelEventHandler(ShareContentForm_Closing);
            KeyDown += new KeyEventHandler(ShareContentForm_KeyDown);
            
            base.InitializeTitleBarCommandBar(null, Data.Strings.Share);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemBack = new System.Windows.Forms.MenuItem();
            this.menuItemShare = new System.Windows.Forms.MenuItem();
            this.rcControls = new PEXShared.Controls.DataEntry.RenderedControl();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemBack);
            this.mainMenu1.MenuItems.Add(this.menuItemShare);
            // 
            // menuItemBack
            // 
            this.menuItemBack.Text = "Back";
            this.menuItemBack.Click += new System.EventHandler(this.menuItemBack_Click);
            // 
            // menuItemShare
            // 
            this.menuItemShare.Text = "Share";
            this.menuItemShare.Click += new System.EventHandler(this.menuItemShare_Click);
            // 
            // rcControls
            // 
            this.rcControls.Visible = false;
            this.rcControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rcControls.Name = "rcControls";
            this.rcControls.TabIndex = 0;
            // 
            // ShareContentForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.Controls.Add(this.rcControls);
            this.KeyPreview = true;
            this.Location = new System.Drawing.Point(0, 0);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "ShareContentForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);
        }

        #endregion
        #region Private Methods ------------------------------------------------------------------

        /// <summary>
        /// Overwrites the fixed designer captions with localized text.
        /// </summary>
        private void LocalizeForm()
        {
            menuItemBack.Text = SharedStrings.Back;
            menuItemShare.Text = Data.Strings.Share;
        }

        #endregion
        #region Event Handlers -------------------------------------------------------------------

        /// <summary>
        /// Activated and Deactivate keep the shared Configuration.IsAppActive flag in step with
        /// this form's focus.
        /// </summary>
        private void ShareContentForm_Activated(object sender, EventArgs e)
        {
            Configuration.IsAppActive = true;
        }

		private void ShareContentForm_Deactivate(object sender, EventArgs e)
		{
			Configuration.IsAppActive = false;
		}

        /// <summary>
        /// Builds the whole entry layout at load time in a fixed visual order: prompt, radios,
        /// recipient, contacts button, sender, message, notice. The optional half-lines add spacing
        /// only on taller screens.
        /// </summary>
        private void ShareContentForm_Load(object sender, EventArgs e)
        {
            StringFormat sf = new StringFormat();
            // A screen taller than 240 pixels counts as high resolution and gets the extra
            // half-line spacers.
            bool HiResDevice = Screen.PrimaryScreen.Bounds.Height > 240;
            
            string sRates = string.Empty;

            ActiveControl = rcControls;
            
            // The saved share type picks the initial radio selection and notice. Any value other
            // than Email, including SMS, falls into the default branch: SMS is selected and the
            // message is capped at 20 characters, as in rcControls_CustomFormButtonClicked.
            switch (ExpressSettings.ShareType)
            {
                case ExpressSettings.ContentShareType.Email:
                    rfShareEmail.IntFieldValue = 1;
                    sRates = Data.Strings.RequiresEmailApp;
                    break;

                default:
                    rfShareSMS.IntFieldValue = 1;
                    rfShareMessage.LimitText = 20;
                    sRates = SharedStrings.StandardDataFeesApply;
                    break;
            }

            // Created before it is added so the radio handlers can later change its StrText and
            // invalidate the control.
            rfStatic = new RenderedStatic(sRates, sf, false, Color.Black);

            // Caching is turned off before adding items, presumably so text changed later, such as
            // rfStatic.StrText, is redrawn.
            rcControls.CacheEnabled = false;
            rcControls.AddStatic(new RenderedStatic(Data.Strings.SelectSendOption, sf, false, Color.Black));
            rcControls.AddButton(rfShareSMS);
            rcControls.AddButton(rfShareEmail);
            
            if (HiResDevice)
            {
                rcControls.AddHalfLine();
            }

            rcControls.AddField(rfShareTo);
            rcControls.AddButton(rfContacts);

            if (HiResDevice)
            {
                rcControls.AddHalfLine();
            }

            rcControls.AddField(rfShareFrom);
            rcControls.AddField(rfShareMessage);

            if (HiResDevice)
            {
                rcControls.AddHalfLine();
            }

            rcControls.AddStatic(rfStatic);

            rcControls.CustomFormButtonClicked +=
                new PEXShared.Controls.CustomFormButtonClicked(rcControls_CustomFormButtonClicked);

            // The control is shown only once fully populated; the designer leaves it hidden. The
            // initial selection index is then set and editing starts.
            rcControls.Visible = true;
            rcControls.SelectedNdx = 2;
            rcControls.BeginEditMode(0);
        }
        
        /// <summary>
        /// Runs on every close, including Back and the Close calls after a send. It persists the
        /// selected send type and the sender name, which may have been set to "A Friend" by a send,
        /// so the next share opens the same way. If neither radio reads 1, ShareType is left
        /// unchanged.
        /// </summary>
        private void ShareContentForm_Closing(object sender, CancelEventArgs e)
        {
            if (rfShareEmail.IntFieldValue == 1)
            {
                ExpressSettings.ShareType = ExpressSettings.ContentShareType.Email;
            }
            else if (rfShareSMS.IntFieldValue == 1)
            {
                ExpressSettings.ShareType = ExpressSettings.ContentShareType.SMS;
            }
            ExpressSettings.ShareName = rfShareFrom.StrFieldValue;
            ExpressSettings.SaveToCache();
        }
        
        /// <summary>
        /// Forwards navigation keys to the active control. Arrows move the selection, Return
        /// triggers the selected item's action, and any other key goes to HandleKey for text entry.
        /// </summary>
        private void ShareContentForm_KeyDown(object sender, KeyEventArgs e)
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
        /// Handles clicks on rendered buttons, identified by the item names given in the field
        /// initializers.
        /// </summary>
        private void rcControls_CustomFormButtonClicked(object sender, PEXShared.Controls.CustomFormEventArgs e)
        {
            if (e.Item.Name == "contacts")
            {
                // In e-mail mode the picker only offers contacts with an e-mail address. The
                // chosen value is appended to any existing recipients after a ";" separator. For
                // example, "a@x" plus "b@y" gives "a@x;b@y".
                if (rfShareEmail.IntFieldValue == 1)
                {
                    ChooseContactDialog contactDialog = new ChooseContactDialog();
                    contactDialog.Title = SharedStrings.SelectRecipient;
                    contactDialog.RequiredProperties = new ContactProperty[] 
                    {
                        ContactProperty.Email1Address,
                        ContactProperty.Email2Address,
                        ContactProperty.Email3Address
                    };

                    if (contactDialog.ShowDialog() == DialogResult.OK)
                    {
                        Contact contact = contactDialog.SelectedContact;
                        if (contact != null)
                        {
                            if (rfShareTo.StrFieldValue.Length > 0)
                            {
                                rfShareTo.StrFieldValue += ";";
                            }
                            rfShareTo.StrFieldValue += contactDialog.SelectedPropertyValue;
                            rcControls.Invalidate();
                        }
                    }
                }
                else
                {
                    // In SMS mode the picker offers contacts with a phone number. The contact's
                    // mobile number is preferred over whichever number was picked, as long as it
                    // is not empty. Numbers are appended with ",", matching the Split(',') in
                    // menuItemShare_Click.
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
                        string sPhone = contactDialog.SelectedPropertyValue;
                        if (contactDialog.SelectedContact.MobileTelephoneNumber != string.Empty)
                        {
                            sPhone = contactDialog.SelectedContact.MobileTelephoneNumber;
                        }
                        if (sPhone != string.Empty)
                        {
                            if (rfShareTo.StrFieldValue.Length > 0)
                            {
                                rfShareTo.StrFieldValue += ",";
                            }
                            rfShareTo.StrFieldValue += sPhone;

                            rcControls.Invalidate();
                        }
                    }
                }
            }
            else if (e.Item.Name == "sms")
            {
                rfShareMessage.LimitText = 20;
                if (rfShareMessage.StrFieldValue.Length > 20)
                {
                    rfShareMessage.StrFieldValue = rfShareMessage.StrFieldValue.Substring(0, 20);
                }
                rfStatic.StrText = SharedStrings.StandardDataFeesApply;
                rcControls.Invalidate();
            }
            else if (e.Item.Name == "email")
            {
                rfShareMessage.LimitText = 0;
                rfStatic.StrText = Data.Strings.RequiresEmailApp;
                rcControls.Invalidate();
            }
        }
        
        private void menuItemBack_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Sends the share in the currently selected mode. EndEditMode runs first so text still
        /// being typed is committed to the field values that are read below.
        /// </summary>
        private void menuItemShare_Click(object sender, EventArgs e)
        {
            rcControls.EndEditMode();
            
            // E-mail path. It needs a non-blank recipient and at least one e-mail account. With
            // exactly one account, that account is used without asking; with several, the user
            // picks one. A cancelled choice leaves AcctName empty, and nothing is sent.
            if (rfShareEmail.IntFieldValue == 1)
            {
                // Validate the to field
                if (rfShareTo.StrFieldValue.Trim().Length == 0)
                {
                    MessageBox.Show(Data.Strings.PhoneNumberMsg, SharedStrings.AppName);
                    return;
                }

                // Make sure an email account exists
                List<OutlookAccount> accts = Utility.GetEMailAccounts();

                if (accts.Count == 0)
                {
                    MessageBox.Show(SharedStrings.NoActiveEmailAcctsMsg, SharedStrings.AppName);
                    return;
                }

                string AcctName = string.Empty;
                if (accts.Count == 1)
                {
                    AcctName = accts[0].Name;
                }
                else
                {
                    OutlookAccountsForm frm = new OutlookAccountsForm();
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        AcctName = frm.AccountName;
                    }
                    // Brings this form back to the front after the account-choice dialog closes.
                    Activate();
                }

                if (AcctName != string.Empty)
                {
                    ISupportShareContent supportsShare = Content as ISupportShareContent;

                    if (supportsShare != null)
                    {
                        Cursor.Current = Cursors.WaitCursor;

                        string sBody = supportsShare.ProvideEmailBody();

                        // Who's it from?
                        if (rfShareFrom.StrFieldValue.Equals(string.Empty))
                        {
                            // An empty sender name is replaced and written back to the field, so
                            // Closing also saves this default as ShareName.
                            rfShareFrom.StrFieldValue = "A Friend";
                        }
                        sBody = sBody.Replace("<Name>", rfShareFrom.StrFieldValue);

                        // Add the message (if provided)
                        string sMessage = rfShareMessage.StrFieldValue;
                        if (!sMessage.Equals(string.Empty))
                        {
                            // A non-empty message gets three newlines so it is separated from the
                            // template text that follows <Message>. An empty message simply
                            // removes the placeholder.
                            sMessage += "\n\n\n";
                        }
                        sBody = sBody.Replace("<Message>", sMessage);

                        // The whole ";"-joined recipient string is passed as one value. The form
                        // closes after the confirmation message.
                        Utility.EMail(AcctName, rfShareTo.StrFieldValue, supportsShare.ProvideEmailSubject(), sBody, null);

                        Cursor.Current = Cursors.Default;

                        MessageBox.Show(
                            Data.Strings.MessageSentTo + rfShareTo.StrFieldValue,
                            SharedStrings.AppName);

                        Close();
                    }
                }
            }
            else
            {
                // Validate the to field
                if (rfShareTo.StrFieldValue.Trim().Length < 10)
                {
                    MessageBox.Show(Data.Strings.PhoneNumberMsg, SharedStrings.AppName);
                    return;
                }

                ISupportShareContent supportsShare = Content as ISupportShareContent;

                if (supportsShare != null)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    string sSmsBody = supportsShare.ProvideSmsMessage();

                    // Who's it from?
                    if (rfShareFrom.StrFieldValue.Equals(string.Empty))
                    {
                        rfShareFrom.StrFieldValue = "A Friend";
                    }
                    sSmsBody = sSmsBody.Replace("<Name>", rfShareFrom.StrFieldValue);

                    // Add the message
                    sSmsBody = sSmsBody.Replace("<Message>", rfShareMessage.StrFieldValue);

                    // Each comma-separated entry is formatted and sent separately, and only the
                    // successful numbers are collected. For example, with "A,B" where only B
                    // fails, success becomes "A" in its formatted form, and that is what the
                    // confirmation reports.
                    string[] phones = rfShareTo.StrFieldValue.Split(',');
                    string success = string.Empty;
                    foreach (string phonesplit in phones)
                    {
                        string sFormattedPhone = Utility.FormatPhoneNumberRaw(phonesplit);
                        if (Utility.SendSMSMessage(sFormattedPhone, sSmsBody))
                        {
                            if (success.Length > 0)
                            {
                                success += ", ";
                            }
                            success += sFormattedPhone;
                        }
                    }
                    Cursor.Current = Cursors.Default;

                    // The form closes after either message. A partial failure is visible only
                    // through which numbers are missing from the confirmation.
                    if (success.Length > 0)
                    {
                        MessageBox.Show(
                            Data.Strings.MessageSentTo + success, SharedStrings.AppName);
                    }
                    else
                    {
                        MessageBox.Show(Data.Strings.CannotDeliverSMS, SharedStrings.AppName);
                    }

                    Close();
                }
            }
        }

        #endregion
    }
}
