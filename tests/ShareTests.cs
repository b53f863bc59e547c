using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DraroDor.Data;
using PEXShared.Controls.DataEntry;
using PEXShared.Data;
using Xunit;

namespace DraroDor.Tests
{
	/// <summary>
	/// Recommending DraroDor by SMS (ShareForm) and sharing a channel's content by SMS or e-mail
	/// (ShareContentForm).
	/// </summary>
	public class ShareTests
	{
		/// <summary>
		/// The form a rule catches when open() shows it.
		/// </summary>
		private static Form Open(App app, string name, Action open)
		{
			Form form = null;
			app.OnForm(name, f => form = f);
			open();
			app.Until(() => form != null);
			Assert.NotNull(form);
			return form;
		}

		/// <summary>
		/// Runs on the form's thread and waits until it ends, with the modal forms it shows.
		/// </summary>
		private static void Run(App app, Form form, Action a)
		{
			bool bDone = false;
			form.BeginInvoke((Action)(() => { a(); bDone = true; }));
			app.Until(() => bDone);
			Assert.True(bDone, "the form's handler did not end");
		}

		private static void Press(App app, Form form, params Keys[] keys)
		{
			foreach (Keys key in keys)
			{
				Run(app, form, () => App.Call(form, form.Name + "_KeyDown", form, new KeyEventArgs(key)));
			}
		}

		/// <summary>
		/// Types into the field being edited, as the user's keys would.
		/// </summary>
		private static void Type(App app, Form form, string rc, string text)
		{
			Run(app, form, () => ((TextBox)App.Field(App.Field(form, rc), "editBox")).Text = text);
		}

		private static void Share(App app, Form form)
		{
			app.OnMessage();
			Run(app, form, () => ((MenuItem)App.Field(form, "menuItemShare")).PerformClick());
		}

		/// <summary>
		/// The contact picker's row (one per contact and phone or e-mail property), with OK.
		/// </summary>
		private static void PickContact(App app, int row, string title = null)
		{
			app.OnForm(f => f.Text == (title ?? Strings.SelectContact), f =>
			{
				f.Controls.OfType<ListBox>().Single().SelectedIndex = row;
				f.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
			});
		}

		private static Form OpenChannel(App app)
		{
			return Open(app, "ChannelForm", () => app.Post(() => MainScreenTests.Grid(app).Action()));
		}

		/// <summary>
		/// The channel's Share, which shows ShareContentForm with its rows.
		/// </summary>
		private static Form ShareFrom(App app, Form channel)
		{
			Form form = Open(app, "ShareContentForm", () => channel.BeginInvoke((Action)(() => ((MenuItem)App.Field(channel, "menuShare")).PerformClick())));
			Assert.True(app.Do(() => ((Control)App.Field(form, "rcControls")).Visible));
			return form;
		}

		[Fact]
		public void ShareFormWarnsOnAShortNumberAndTextsTheLinkToAPickedOrTypedNumber()
		{
			using (App app = App.Start())
			{
				app.WaitUpdated();
				Form form = Open(app, "ShareForm", () => app.Click("menuShare"));
				RenderedControl rc = (RenderedControl)App.Field(form, "rcData");
				RenderedField phone = (RenderedField)App.Field(form, "rfPhoneNumber");
				Type(app, form, "rcData", "5550123");
				Share(app, form);
				Assert.Equal(Strings.PhoneNumberMsg, app.LastMessage);
				Assert.True(app.Do(() => rc.SelectedNdx == 0 && ((TextBox)App.Field(rc, "editBox")).Visible && ((TextBox)App.Field(rc, "editBox")).Text == "5550123"));

				// Contacts... fills the number; an empty From is sent as "A Friend".
				PickContact(app, 0);
				Press(app, form, Keys.Down, Keys.Return);
				Assert.Equal("206-555-0101", phone.StrFieldValue);
				Share(app, form);
				Assert.Equal(Strings.MessageSentTo + "(206) 555-0101", app.LastMessage);
				Assert.Equal("To: 2065550101\n\nA Friend has given you DraroDor news & sports.  Select link below.\rhttp://share.example/gp.php?t=2065550101&f=", App.Outbox("sms").Single());
				Assert.Equal(string.Empty, phone.StrFieldValue);

				// A typed number and name.
				Press(app, form, Keys.Up, Keys.Return);
				Type(app, form, "rcData", "4255550199");
				Press(app, form, Keys.Down, Keys.Down, Keys.Return);
				Type(app, form, "rcData", "Pat");
				Share(app, form);
				Assert.Equal(Strings.MessageSentTo + "(425) 555-0199", app.LastMessage);
				Assert.StartsWith("To: 4255550199\n\nPat has given you DraroDor", App.Outbox("sms").Last());
				Run(app, form, form.Close);
			}

			// The field cache keeps what the fields held when the form was left: the cleared
			// number and the name, also after a restart.
			using (App app = App.Start(false))
			{
				Form form = Open(app, "ShareForm", () => app.Click("menuShare"));
				Assert.Equal(string.Empty, ((RenderedField)App.Field(form, "rfPhoneNumber")).StrFieldValue);
				Assert.Equal("Pat", ((RenderedField)App.Field(form, "rfFrom")).StrFieldValue);
				Run(app, form, form.Close);
			}
		}

		[Fact]
		public void ShareContentTextsEachNumberWithTheMessageCutTo20AndRemembersModeAndName()
		{
			using (App app = App.Start())
			{
				app.WaitUpdated();
				Form channel = OpenChannel(app);
				Form form = ShareFrom(app, channel);
				Type(app, form, "rcControls", "206-555-0123");

				// A picked contact is added after a comma, by its mobile number when it has one.
				PickContact(app, 1);
				Press(app, form, Keys.Down, Keys.Return);
				Assert.Equal("206-555-0123,206-555-0101", ((RenderedField)App.Field(form, "rfShareTo")).StrFieldValue);
				Press(app, form, Keys.Down, Keys.Return);
				Type(app, form, "rcControls", "Pat");

				// A message typed in e-mail mode is cut to 20 characters in SMS mode.
				Press(app, form, Keys.Up, Keys.Up, Keys.Up, Keys.Return, Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Return);
				Type(app, form, "rcControls", "see this story before it goes");
				Press(app, form, Keys.Up, Keys.Up, Keys.Up, Keys.Up, Keys.Up, Keys.Return);
				Share(app, form);
				Assert.Equal(Strings.MessageSentTo + "2065550123, 2065550101", app.LastMessage);
				Assert.Equal(new[] { "To: 2065550123\n\nPat:  see this story befor", "To: 2065550101\n\nPat:  see this story befor" }, App.Outbox("sms"));
				Assert.False(app.Do(() => form.Visible));
				Assert.Equal(ExpressSettings.ContentShareType.SMS, ExpressSettings.ShareType);
				Assert.Equal("Pat", ExpressSettings.ShareName);
				Run(app, channel, channel.Close);
			}
		}

		[Fact]
		public void ShareContentByEmailAsksWhichOfSeveralAccountsFillsTheTemplateAndNeedsAnAccount()
		{
			string device = Path.Combine(App.Bin, "device.xml");
			string original = File.ReadAllText(device);
			try
			{
				using (App app = App.Start())
				{
					app.WaitUpdated();
					Form channel = OpenChannel(app);
					Form form = ShareFrom(app, channel);
					// The picker offers each contact's e-mail addresses.
					PickContact(app, 2, SharedStrings.SelectRecipient);
					Press(app, form, Keys.Up, Keys.Return, Keys.Down, Keys.Down, Keys.Return, Keys.Down, Keys.Down, Keys.Return);
					Type(app, form, "rcControls", "Enjoy");
					app.OnForm("OutlookAccountsForm", f => { ((ListBox)App.Field(f, "lbAccounts")).SelectedItem = "Work"; ((Button)App.Field(f, "btnOK")).PerformClick(); });
					Share(app, form);
					Assert.Equal(Strings.MessageSentTo + "casey.work@example.com", app.LastMessage);
					Assert.Equal("To: casey.work@example.com\n\nFrom: Work\nSubject: DraroDor NEWS\n\nA Friend thinks you would like this from DraroDor NEWS: \nEnjoy\n\n\n", App.Outbox("email").Single());
					Assert.False(app.Do(() => form.Visible));

					// E-mail mode is remembered; with no account nothing is sent, with one it is used.
					form = ShareFrom(app, channel);
					Assert.Equal(1, ((RenderedRadioButton)App.Field(form, "rfShareEmail")).IntFieldValue);
					Type(app, form, "rcControls", "sam@example.com");
					File.WriteAllText(device, "<device />");
					Share(app, form);
					Assert.Equal(SharedStrings.NoActiveEmailAcctsMsg, app.LastMessage);
					Assert.True(app.Do(() => form.Visible));
					File.WriteAllText(device, "<device><account Name=\"Home\" /></device>");
					Share(app, form);
					Assert.StartsWith("To: sam@example.com\n\nFrom: Home\n", App.Outbox("email").Last());
					Run(app, channel, channel.Close);
				}
			}
			finally
			{
				File.WriteAllText(device, original);
			}
		}
	}
}
