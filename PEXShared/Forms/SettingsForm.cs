/*
 * The settings form builds one RenderedControl holding radio groups and text fields, with each
 * group preselected from the current ExpressSettings. The keyboard drives it through
 * BaseForm.ActiveControl. Save reads the groups back by button index and cleans the channel order
 * against the registered plug-ins. It then stores and saves everything, and only afterwards
 * recalculates the next auto-update time or raises a locale change, and only when those settings
 * changed.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using PEXShared.Controls.DataEntry;
using PEXShared.Data;
using PEXShared.Miscellaneous;

namespace PEXShared.Forms
{
	/// <summary>
	/// Edits the user settings the programs read: toolbar, news ticker, banner ads, auto update,
	/// channel order, language and the user's own phone number.
	/// </summary>
	internal class SettingsForm : BaseForm
	{
		/// <summary>
		/// The string tables the program ships, in the order of rbLanguage.
		/// </summary>
		internal static readonly string[] Languages = { "en", "es" };

		internal RenderedControl rcSettings = new RenderedControl();
		// Each group in order: on/off groups [On, Off]; rbAutoUpdate by AutoUpdateTypes; rbLanguage by Languages.
		internal RenderedRadioButton[] rbToolbar, rbTicker, rbBannerAds, rbAutoUpdate, rbLanguage;
		internal RenderedField rfChannelOrder, rfPhone;

		public SettingsForm()
		{
			this.Name = "SettingsForm";
			this.Text = SharedStrings.ExpressSettings;
			this.ClientSize = new Size(240, 294);
			this.StartPosition = FormStartPosition.CenterParent;
			this.KeyPreview = true;
			this.rcSettings.Dock = DockStyle.Fill;
			this.rcSettings.CacheEnabled = false;
			this.Controls.Add(this.rcSettings);

			// Index 0 is On, so a true setting selects the first button.
			this.rbToolbar = this.AddGroup("toolbar", SharedStrings.Toolbar, ExpressSettings.ShowToolbar ? 0 : 1, SharedStrings.On, SharedStrings.Off);
			this.rbTicker = this.AddGroup("ticker", SharedStrings.NewsTicker, ExpressSettings.ShowTopNewsTicker ? 0 : 1, SharedStrings.On, SharedStrings.Off);
			this.rbBannerAds = this.AddGroup("ads", SharedStrings.BannerAds, ExpressSettings.ShowBannerAds ? 0 : 1, SharedStrings.On, SharedStrings.Off);
			// The enum value is used directly as a button index, and Save casts the chosen index
			// back.
			this.rbAutoUpdate = this.AddGroup("autoupdate", SharedStrings.AutoUpdate, (int)ExpressSettings.AutoUpdateType, SharedStrings.Off, SharedStrings.Hourly, SharedStrings.Daily);
			this.rcSettings.AddHalfLine();
			this.rfChannelOrder = new RenderedField("channelorder", ExpressSettings.ChannelOrder, 0, SharedStrings.ChannelOrder);
			this.rcSettings.AddField(this.rfChannelOrder);
			// IndexOf gives -1 for a language not in the list, and Math.Max turns that into 0, so
			// an unknown language shows "en" as chosen.
			this.rbLanguage = this.AddGroup("language", SharedStrings.Language, Math.Max(0, Array.IndexOf(Languages, ExpressSettings.Language)), NativeName(Languages[0]), NativeName(Languages[1]));
			this.rcSettings.AddHalfLine();
			this.rfPhone = new RenderedField("phone", ExpressSettings.Phone, 0, SharedStrings.MyPhoneNumber);
			this.rfPhone.Numeric = true;
			this.rcSettings.AddField(this.rfPhone);

			MainMenu menu = new MainMenu();
			menu.MenuItems.Add(SharedStrings.Back, delegate { this.Close(); });
			menu.MenuItems.Add(SharedStrings.Save, delegate
			{
				this.Save();
				// Setting DialogResult closes the modal form after the save.
				this.DialogResult = DialogResult.OK;
			});
			this.SetMainMenu(menu);
			this.KeyDown += new KeyEventHandler(this.SettingsForm_KeyDown);
			// Setting ActiveControl on Load gives rcSettings focus. While it is set,
			// BaseForm.ProcessDialogKey lets the arrow keys reach SettingsForm_KeyDown.
			this.Load += delegate { this.ActiveControl = this.rcSettings; };
		}

		/// <summary>
		/// Adds a heading and one radio button per text, the chosen one set; returns the buttons.
		/// </summary>
		private RenderedRadioButton[] AddGroup(string group, string heading, int nChosen, params string[] texts)
		{
			this.rcSettings.AddHalfLine();
			this.rcSettings.AddStatic(new RenderedStatic(heading, null, true, Color.Black));
			RenderedRadioButton[] buttons = new RenderedRadioButton[texts.Length];
			for (int i = 0; i < texts.Length; i++)
			{
				// Button names are the group plus its index, for example "toolbar0". The last
				// argument gives all buttons of a group the same group name.
				buttons[i] = new RenderedRadioButton(group + i, texts[i], RenderedButton.ButtonAlignment.Left, (i == nChosen) ? 1 : 0, group);
				this.rcSettings.AddButton(buttons[i]);
			}
			return buttons;
		}

		private static string NativeName(string language)
		{
			string name = CultureInfo.GetCultureInfo(language).NativeName;
			// Capitalizes the first letter of the culture's native name, so a name that starts in
			// lower case is shown with a capital.
			return char.ToUpper(name[0]) + name.Substring(1);
		}

		private static int Chosen(RenderedRadioButton[] group)
		{
			// FindIndex gives -1 when no button is set, which becomes 0, the first choice.
			return Math.Max(0, Array.FindIndex(group, delegate(RenderedRadioButton rb) { return rb.IntFieldValue == 1; }));
		}

		/// <summary>
		/// Keeps the registered aliases of the text, each once, and appends the registered ones
		/// left out, so every channel keeps its tile.
		/// </summary>
		internal static string CleanChannelOrder(string text)
		{
			// The leading comma lets the check for ",ALIAS," match whole aliases only, so an alias
			// that is part of a longer one is not taken as present.
			string order = ",";
			foreach (string s in text.Split(','))
			{
				// Entries are trimmed and upper-cased before lookup, so " news" and "NEWS" count
				// as one entry.
				string alias = s.Trim().ToUpperInvariant();
				if (ExpressSettings.Instance.GetPlugin(alias) != null && !order.Contains("," + alias + ","))
				{
					order += alias + ",";
				}
			}
			// Example: with plug-ins NEWS, WEATHER and SPORTS registered and found by GetPlugin,
			// the text "news, Weather,NEWS,xyz" first gives ",NEWS,WEATHER,", then SPORTS is
			// appended.
			foreach (RegisteredPlugin plugin in ExpressSettings.Instance.Plugins)
			{
				if (!order.Contains("," + plugin.Alias + ","))
				{
					order += plugin.Alias + ",";
				}
			}
			// Stripping the outer commas turns ",NEWS,WEATHER,SPORTS," into "NEWS,WEATHER,SPORTS".
			// Empty text with no plug-ins gives an empty string.
			return order.Trim(',');
		}

		/// <summary>
		/// Writes the settings and saves them; a new language makes the programs show their texts again.
		/// </summary>
		internal void Save()
		{
			// Editing is ended before any field value is read.
			this.rcSettings.EndEditMode();
			// Button 0 of each on/off group is On, so its set state is the setting.
			ExpressSettings.ShowToolbar = this.rbToolbar[0].IntFieldValue == 1;
			ExpressSettings.ShowTopNewsTicker = this.rbTicker[0].IntFieldValue == 1;
			ExpressSettings.ShowBannerAds = this.rbBannerAds[0].IntFieldValue == 1;
			ExpressSettings.AutoUpdateTypes autoUpdate = (ExpressSettings.AutoUpdateTypes)Chosen(this.rbAutoUpdate);
			// Compared before the assignment, so the change can still be seen afterwards.
			bool bAutoUpdateChanged = autoUpdate != ExpressSettings.AutoUpdateType;
			ExpressSettings.AutoUpdateType = autoUpdate;
			ExpressSettings.ChannelOrder = CleanChannelOrder(this.rfChannelOrder.StrFieldValue);
			// Puts the cleaned order back into the field, so the form shows what was stored.
			this.rfChannelOrder.StrFieldValue = ExpressSettings.ChannelOrder;
			string language = Languages[Chosen(this.rbLanguage)];
			bool bLanguageChanged = language != ExpressSettings.Language;
			ExpressSettings.Language = language;
			ExpressSettings.Phone = Utility.FormatPhoneNumberRaw(this.rfPhone.StrFieldValue);
			// Everything is stored before the follow-up calls below run.
			ExpressSettings.SaveToCache();
			if (bAutoUpdateChanged)
			{
				// The next auto-update time is recalculated only when the auto-update choice
				// actually changed.
				Utility.CalcNextAutoUpdateTime(false);
			}
			if (bLanguageChanged)
			{
				// The locale change is raised only for a different language; saving the same one
				// does nothing here.
				BaseStrings.OnLocaleChanged();
			}
		}

		/// <summary>
		/// KeyPreview sends keys here first. Arrows move within the ActiveControl, Return triggers
		/// its action, and every other key goes to its HandleKey.
		/// </summary>
		private void SettingsForm_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Up:
					this.ActiveControl.MoveUp();
					break;
				case Keys.Down:
					this.ActiveControl.MoveDown();
					break;
				case Keys.Left:
					this.ActiveControl.MoveLeft(false);
					break;
				case Keys.Right:
					this.ActiveControl.MoveRight(false);
					break;
				case Keys.Return:
					this.ActiveControl.Action();
					break;
				default:
					this.ActiveControl.HandleKey(e);
					break;
			}
		}
	}
}
