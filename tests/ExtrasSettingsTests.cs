/*
 * Drives the Extras tab and its catalogs, purchase answers, Settings, language changes, About and
 * Help through App. Most actions go through Run, which posts to the UI thread and then waits both
 * for every rule to be used and for the action itself to return. Press posts key messages through
 * Mono's internal XplatUI, so keys take the real message path to the focused control. Some tests
 * close the main form and then read the cache XML files, or restart with App.Start(false), to
 * check what was kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Channels;
using DraroDor.Controls;
using PEXShared.Data;
using PEXShared.Forms;
using PEXShared.Miscellaneous;
using Xunit;

namespace DraroDor.Tests
{
	/// <summary>
	/// The Extras tab and its catalog, Settings, About, Help and the change of language.
	/// </summary>
	public class ExtrasSettingsTests
	{
		private static string[] Tiles(App app)
		{
			return app.Do(() => MainScreenTests.Grid(app).GridItems.Select(i => i.Text).ToArray());
		}

		/// <summary>
		/// Runs a on the UI thread, its modal forms answered by the rules given before, and waits
		/// until it has returned.
		/// </summary>
		private static void Run(App app, Action a)
		{
			// bDone is set only after a returns; a modal call returns only once its form is
			// closed, so this needs both WaitAnswered and this flag.
			bool bDone = false;
			app.Post(() => { a(); bDone = true; });
			app.WaitAnswered();
			app.Until(() => bDone);
			// Until gives up silently on timeout; this assert turns a hang into a failure.
			Assert.True(bDone);
		}

		/// <summary>
		/// Key presses as the device delivers them: posted to the focused control, through the
		/// message loop of Mono's Windows Forms.
		/// </summary>
		private static void Press(App app, params Keys[] keys)
		{
			Type msg = typeof(Form).Assembly.GetType("System.Windows.Forms.Msg");
			// Msg and XplatUI are internal to Mono's System.Windows.Forms, so they are found by
			// name, and PostMessage is picked by its exact parameter types.
			MethodInfo post = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethod("PostMessage", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null);
			foreach (Keys key in keys)
			{
				// Each key is posted as two messages in turn.
				foreach (int wm in new[] { 0x100, 0x101 })
				{
					// Handle is read inside Do because the control belongs to the UI thread.
					app.Do(() => post.Invoke(null, new object[] { ((Control)app.Main.ActiveControl).Handle, Enum.ToObject(msg, wm), (IntPtr)(int)key, IntPtr.Zero }));
					// DoEvents pumps each message before the next is posted, so the keys are
					// handled in order.
					app.Do(() => Application.DoEvents());
				}
			}
		}

		/// <summary>
		/// A tile chosen and clicked, as a tap on it ends.
		/// </summary>
		private static void Tap(App app, int tile)
		{
			// Selects the tile and runs its action directly, with no mouse coordinates, unlike the
			// tap in ChannelTests.
			Run(app, () => { MainScreenTests.Grid(app).SetSelectedIndex(tile); MainScreenTests.Grid(app).Action(); });
		}

		private static void Click(App app, string menuItem)
		{
			// Unlike App.Click, which only posts, this waits until the click handler has returned.
			Run(app, () => ((MenuItem)App.Field(app.Main, menuItem)).PerformClick());
		}

		private static string[] Menu(App app)
		{
			return app.Do(() => new[] { "menuItemUpdate", "menuItemMenu", "menuShare", "menuSettings", "menuExit" }.Select(m => ((MenuItem)App.Field(app.Main, m)).Text).ToArray());
		}

		/// <summary>
		/// Answers the settings form: edit runs on it, then Save from its menu.
		/// </summary>
		private static void Settings(App app, Action<SettingsForm> edit)
		{
			// MenuItems[1] is Save, per the summary above; Click returns once the form is saved
			// and closed.
			app.OnForm("SettingsForm", f => { edit((SettingsForm)f); f.Menu.MenuItems[1].PerformClick(); });
			Click(app, "menuSettings");
		}

		private static void Choose(PEXShared.Controls.DataEntry.RenderedRadioButton[] group, int n)
		{
			// Exactly one button is set; for example Choose(group, 1) on three buttons gives 0, 1,
			// 0.
			for (int i = 0; i < group.Length; i++) group[i].IntFieldValue = (i == n) ? 1 : 0;
		}

		[Fact]
		public void ExtrasTabShowsItsTilesEachOpensItsCatalogAndBuyAnswersUnpaid()
		{
			using (App app = App.Start())
			{
				app.WaitUpdated();
				app.Do(() => MainScreenTests.Grid(app).SetSelectedIndexToStart());
				// From the grid's start, Left, Up and Return are expected to reach the Extras tab,
				// index 1.
				Press(app, Keys.Left, Keys.Up, Keys.Return);
				DraroDorTabControl tabs = (DraroDorTabControl)App.Field(app.Main, "TabControl");
				Assert.Equal(1, app.Do(() => tabs.Index));
				Assert.Equal(new[] { "Games", "Ringtones", "More", "Puzzle", "Birds", "Walls" }, Tiles(app));
				// The three featured tiles, from index 3 on, must carry images; the three fixed
				// tiles are not checked.
				Assert.True(app.Do(() => MainScreenTests.Grid(app).GridItems.Skip(3).All(i => i.BmpImage != null)));
				Assert.Contains("EXTRAS/OPEN_CHANNEL=1", ChannelManagement.Instance.Actions);

				// Each fixed tile opens the catalog of its category.
				List<string> opened = new List<string>();
				for (int tile = 0; tile < 3; tile++)
				{
					app.OnForm("CatalogForm", f =>
					{
						CatalogForm c = (CatalogForm)f;
						// Each item is its CategoryID followed by its ID, for example "0" + "P1"
						// gives "0P1".
						opened.Add(c.Text + ":" + string.Join(",", c.Items.Select(i => i.CategoryID + i.ID)));
						c.Close();
					});
					Tap(app, tile);
				}
				Assert.Equal(new[] { "Games:0P1,0P2", "Ringtones:1R1,1R2", "More:2M1,2M2" }, opened);

				// Games: pick the first game from the list, Buy: unpaid, nothing recorded; Back twice.
				string product = null;
				// Answers the message box that Buy shows for the unpaid answer.
				app.OnMessage();
				app.OnForm("CatalogForm", f =>
				{
					CatalogForm c = (CatalogForm)f;
					c.lbItems.SelectedIndex = 0;
					App.Call(c, "OpenSelected");
					product = c.lblName.Text + " " + c.lblPrice.Text;
					c.Buy();
					c.Back();
					// After the first Back the catalog must be back at the Games list with no
					// product; otherwise "!" spoils the expected string.
					product += (c.Product == null && c.Text == "Games") ? "" : "!";
					c.Back();
				});
				Tap(app, 0);
				Assert.Equal("Puzzle Pond Price: $2.99", product);
				Assert.Equal("The purchase did not go through.", app.LastMessage);
				Assert.Empty(PremiumSettings.Instance.Purchased);

				// A featured tile opens its product; the Extras tab stays.
				app.OnForm("CatalogForm", f => { product = ((CatalogForm)f).Product.ID + (((CatalogForm)f).Items == null); f.Close(); });
				Tap(app, 4);
				// "R1True" means the featured tile opened product R1 directly, with no item list.
				Assert.Equal("R1True", product);
				Assert.Equal(1, app.Do(() => tabs.Index));
				Assert.Equal(6, Tiles(app).Length);

				app.Post(() => app.Main.Close());
				// The main form must exit on its own here, without the "Yes" that Dispose would
				// give.
				Assert.True(app.Exited());
			}
			// The cache files are read after the run has ended.
			Assert.False(File.ReadAllText(Path.Combine(App.Bin, "cache", "PremiumSettings.xml")).Contains("P1"));
			Assert.Contains("EXTRAS/OPEN_CHANNEL=1", File.ReadAllText(Path.Combine(App.Bin, "cache", "ChannelManagement.xml")));
		}

		[Fact]
		public void APaidAnswerRecordsThePurchaseAndReportsItToTheChannel()
		{
			using (App app = App.Start())
			{
				app.WaitUpdated();
				bool bPurchased = false;
				app.OnMessage();
				app.OnForm("CatalogForm", f =>
				{
					CatalogForm c = (CatalogForm)f;
					// Items[1] of category "1" is R2, as the "1R1,1R2" listing above shows.
					c.ShowProduct(c.Items[1]);
					StoreBilling.BillingService.AnswerPaid = true;
					try { c.Buy(); }
					finally { StoreBilling.BillingService.AnswerPaid = false; }
					c.Close();
				});
				Run(app, () => Utility.CommonService.DisplayCategory(app.Main, "1", out bPurchased));
				Assert.True(bPurchased);
				Assert.Equal(new[] { "R2" }, PremiumSettings.Instance.Purchased);
				Assert.NotEqual("The purchase did not go through.", app.LastMessage);
			}
		}

		[Fact]
		public void SettingsHideTheToolbarAndReorderTheGridAndBothHoldAfterARestart()
		{
			using (App app = App.Start())
			{
				app.WaitUpdated();
				Settings(app, s =>
				{
					Choose(s.rbToolbar, 1);
					// Any case; an alias with no channel and a repeat are dropped, the left-out appended.
					s.rfChannelOrder.StrFieldValue = "weather,NOPE,NEWS,weather";
				});
				Assert.False(app.Do(() => MainScreenTests.Bar(app).Visible));
				// With the toolbar hidden, panel1 reaches the bottom of the client area.
				Assert.Equal(app.Do(() => app.Main.ClientSize.Height), app.Do(() => ((Control)App.Field(app.Main, "panel1")).Bottom));
				Assert.Equal("WEATHER,NEWS,STOCKS,SPORTS,SHOWBIZ,TRAVEL,MAPS,411SRCH", ExpressSettings.ChannelOrder);
				Assert.Equal(new[] { "Weather", "News", "Money", "Sports", "Showbiz", "Travel", "Maps", "Search" }, Tiles(app));

				// The first tile opens the channel it shows.
				string alias = null;
				app.OnForm(f => f is ChannelForm, f => { alias = ((ChannelForm)f).Alias; f.Close(); });
				Tap(app, 0);
				Assert.Equal("WEATHER", alias);

				app.Post(() => app.Main.Close());
				Assert.True(app.Exited());
			}
			// Not fresh: the cache and settings from the run above are kept, so the hidden toolbar
			// and the new order must come back.
			using (App app = App.Start(false))
			{
				Assert.False(app.Do(() => MainScreenTests.Bar(app).Visible));
				Assert.Equal("Weather", Tiles(app)[0]);
			}
		}

		[Fact]
		public void AChangedLanguageRelocalizesTheMenuAndBack()
		{
			using (App app = App.Start())
			{
				app.WaitUpdated();
				Settings(app, s => Choose(s.rbLanguage, 1));
				Assert.Equal("es", ExpressSettings.Language);
				Assert.Equal(new[] { "Actualizar", "Menú", "Compartir", "Ajustes", "Salir" }, Menu(app));
				Settings(app, s => Choose(s.rbLanguage, 0));
				Assert.Equal(new[] { "Update", "Menu", "Share", "Settings", "Exit" }, Menu(app));
				// The toolbar's item text must come back in English too, not only the menu.
				Assert.Equal("Inbox!", app.Do(() => MainScreenTests.Bar(app).GetItem(2).Text));
			}
		}

		[Fact]
		public void AboutShowsNameAndVersionAndHelpOpensTheShippedPage()
		{
			using (App app = App.Start())
			{
				app.WaitUpdated();
				string about = null;
				app.OnForm("AboutForm", f => { about = ((AboutForm)f).lblName.Text + "/" + ((AboutForm)f).lblVersion.Text; f.Close(); });
				Click(app, "menuItemAbout");
				Assert.Equal("DraroDor/Version " + Constants.CurrentVersion, about);

				Click(app, "menuItemHelp");
				// Single holds because the fresh start deleted the outbox; the first line of the
				// file is "To: " followed by the help page's path.
				string page = App.Outbox("help").Single().Split('\n')[0].Substring("To: ".Length).Trim();
				Assert.Equal("DraroDor-Extras.htm", Path.GetFileName(page));
				Assert.Contains("Extras", File.ReadAllText(page));
			}
		}
	}
}
