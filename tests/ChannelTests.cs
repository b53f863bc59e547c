/*
 * Opens channels from grid tiles, by Enter through the main form's key handler or by a mouse press
 * and release, and from home-screen message files, then answers each channel and the forms it
 * opens with OnForm rules registered before the action. Answer hands a form to the first rule that
 * matches it, so rules with the same match are used in the order they were added, and that order
 * is the order the test expects the forms to appear. Rules record what they saw in `seen`; after
 * WaitAnswered, WaitMainScreen checks that only the main form is left, with no active channels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Channels;
using DraroDor.Controls;
using DraroDor.Forms;
using PEXShared.Data;
using PEXShared.Forms;
using Xunit;

namespace DraroDor.Tests
{
	/// <summary>
	/// Channels opened from the grid and from the home screen, and their calls back.
	/// </summary>
	public class ChannelTests
	{
		private static ChannelForm Ch(Form f)
		{
			return (ChannelForm)f;
		}

		// Enter on a grid tile, through the main form's key handler.
		private static void Open(App app, int tile)
		{
			TuxedoGrid grid = MainScreenTests.Grid(app);
			// Posted rather than run with Do, because the handler opens the channel modally and Do
			// would block until it closed; the grid is made the active control first so the call
			// finds the focus a real key press would.
			app.Post(() => { grid.SetSelectedIndex(tile); app.Main.ActiveControl = grid; App.Call(app.Main, "MainForm_KeyDown", app.Main, new KeyEventArgs(Keys.Return)); });
		}

		// What the home-screen plug-in does, the host's part: a file dropped into the window's folder.
		private static void HomeScreen(int channel, int story)
		{
			// The folder must already exist, because File.WriteAllText creates no directories; for
			// example HomeScreen(1, 2) writes the file "1-2" containing "1024 1 2".
			File.WriteAllText(Path.Combine(App.Bin, "msgwnd", "PEXMsgWnd", channel + "-" + story), "1024 " + channel + " " + story);
		}

		// The forms of this run (a form closed while loading stays listed, disposed, under Mono).
		private static IEnumerable<Form> Live()
		{
			return Application.OpenForms.Cast<Form>().Where(f => !f.IsDisposed);
		}

		private static void WaitMainScreen(App app)
		{
			// Until gives up silently on timeout, so the assert repeats the check and adds that no
			// channel is still listed as active.
			app.Until(() => app.Do(() => Live().Count() == 1 && app.Main.Visible));
			Assert.True(app.Do(() => Live().Count() == 1 && app.Main.Visible && ((IList)App.Field(app.Main, "ActiveChannels")).Count == 0));
		}

		private static string Story(int n)
		{
			// Reads the news cache that the update fills, so it only holds after WaitUpdated; an
			// index past the category's items throws.
			return NewsItemsCache.Instance.GetItemsForCategory(NewsSettings.Instance.TopNewsCategoryID)[n].Title;
		}

		[Fact]
		public void AGridTileOpensItsChannelByKeyOrTapAndBackBringsTheMainScreen()
		{
			using (App app = App.Start())
			{
				app.WaitUpdated();
				// A channel in the order that is not registered leaves no tile.
				app.Do(() => { ExpressSettings.ChannelOrder = "GONE," + ExpressSettings.ChannelOrder; App.Call(app.Main, "TabControl_TabItemSelected", null, 0); });
				string seen = null;
				// Main.Visible is read while the channel is shown; the expected "False" means the
				// main form hides behind a channel.
				app.OnForm("ChannelForm", f => { seen = Ch(f).labelHeading.Text + "|" + app.Main.Visible; Ch(f).menuBack.PerformClick(); });
				Open(app, 1);
				app.WaitAnswered();
				WaitMainScreen(app);
				// With GONE given no tile, tile 1 still opens WEATHER; the heading carries a
				// trailing newline.
				Assert.Equal("WEATHER - Weather\n|False", seen);

				// A tap: the press selects the tile, the release on it opens it. A channel that
				// returns to Extras leaves the main screen on the Extras tab.
				TuxedoGrid grid = MainScreenTests.Grid(app);
				Rectangle r = app.Do(() => grid.GridItems.Cast<PEXShared.Controls.TuxedoCommandBarItem>().ElementAt(5).RcTile);
				// The tap point is the centre of the sixth tile's rectangle, so press and release
				// both fall on the same tile.
				MouseEventArgs tap = new MouseEventArgs(MouseButtons.Left, 1, r.X + r.Width / 2, r.Y + r.Height / 2, 0);
				app.OnForm("ChannelForm", f =>
				{
					seen = Ch(f).Alias;
					// ReturnType is set through reflection before Back, so the main screen should
					// come back on tab index 1, which is Extras.
					typeof(BaseForm).GetProperty("ReturnType").SetValue(f, BaseForm.CommonViewType.Extras);
					Ch(f).menuBack.PerformClick();
				});
				// Both events are posted in one action, so they run in order on the UI thread, and
				// the channel opens on the release.
				app.Post(() => { App.Call(grid, "OnMouseDown", tap); App.Call(grid, "OnMouseUp", tap); });
				app.WaitAnswered();
				WaitMainScreen(app);
				Assert.Equal("TRAVEL", seen);
				Assert.Equal(1, app.Do(() => ((DraroDorTabControl)App.Field(app.Main, "TabControl")).Index));
			}
		}

		[Fact]
		public void AChannelsCallsReachMainFormsServices()
		{
			using (App app = App.Start())
			{
				app.WaitUpdated();
				List<string> seen = new List<string>();
				// Single throws unless exactly one Sports form is open; Maps rules use this to
				// record whether Sports stayed visible.
				Func<bool> sportsShown = () => Application.OpenForms.OfType<Sports>().Single().Visible;
				// Each click that opens a modal form blocks inside this rule until that form's own
				// rule answers it, because Answer posts rules and the timer keeps ticking in the
				// nested modal loop.
				app.OnForm(f => f is Sports, f =>
				{
					ChannelForm c = Ch(f);
					Action<MenuItem, string> call = (m, text) => { c.textInput.Text = text; m.PerformClick(); };
					call(c.menuShare, "");
					call(c.menuSearch, "");
					seen.Add(c.labelResult.Text);
					// The four calls take four Maps rules in order; the fourth, added at i == 3,
					// asks for directions from Pier 1 again, which takes the fifth rule, giving
					// the five map lines expected below.
					foreach (MenuItem m in new[] { c.menuMapAll, c.menuMapLocation, c.menuDirectionsTo, c.menuDirectionsFrom })
					{
						call(m, "1 Main St, 2 Pike St");
					}
					// P1 opens a catalog titled "Puzzle Pond"; ZZ gets the first message box;
					// category "1" opens Ringtones; A9 gets the second message box.
					call(c.menuProduct, "P1");
					call(c.menuProduct, "ZZ");
					call(c.menuCategory, "1");
					call(c.menuAlert, "A1");
					call(c.menuAlert, "A9");
					call(c.menuUpdate, "");
					// Recorded mid-update: ProxyControl is set while the channel stays shown and
					// the main form stays hidden.
					seen.Add("updating " + (App.Field(app.Main, "ProxyControl") != null) + ", main shown " + app.Main.Visible + ", channel shown " + c.Visible);
					// The catalog's way back to the main screen closes the channel.
					call(c.menuProduct, "P1");
				});
				app.OnForm("ShareContentForm", f => { seen.Add("share " + (((ShareContentForm)f).Context != null) + " " + (((ShareContentForm)f).Content is Sports)); f.Close(); });
				app.OnForm(f => f is Search, f => { Ch(f).textInput.Text = "pizza"; Ch(f).menuFind.PerformClick(); });
				for (int i = 0; i < 4; i++)
				{
					if (i == 3)
					{
						// Directions from again in the Maps window of Directions from; Back leads to Maps, then to Sports.
						app.OnForm(f => f is Maps, f => { seen.Add(App.Field(f, "shown") + ", channel shown " + sportsShown()); Ch(f).textInput.Text = "Pier 1"; Ch(f).menuDirectionsFrom.PerformClick(); Ch(f).menuBack.PerformClick(); });
					}
					app.OnForm(f => f is Maps, f => { seen.Add(App.Field(f, "shown") + ", channel shown " + sportsShown()); Ch(f).menuBack.PerformClick(); });
				}
				app.OnForm("CatalogForm", f => { seen.Add(f.Text); f.Close(); });
				app.OnForm("CatalogForm", f => { seen.Add(f.Text); f.Close(); });
				app.OnForm("AlertsForm", f => { seen.Add("alert " + ((AlertItem)App.Field(App.Field(f, "ctrlAlertsViewer"), "Item")).ID); ((BaseForm)f).CloseEx(); });
				// The third CatalogForm rule; it answers the last P1 call by choosing the DraroDor
				// item of the second menu, which closes the channel.
				app.OnForm("CatalogForm", f => f.Menu.MenuItems[1].MenuItems.Cast<MenuItem>().Single(m => m.Text == SharedStrings.DraroDor).PerformClick());
				app.OnMessage();
				app.OnMessage();
				Open(app, 3);
				app.WaitAnswered();
				WaitMainScreen(app);
				Assert.Equal(new[]
				{
					"share True True", "Search: pizza",
					"1 Main St; 2 Pike St, channel shown False", "1 Main St, 2 Pike St, channel shown False",
					"to 1 Main St, 2 Pike St, channel shown False", "from 1 Main St, 2 Pike St, channel shown False", "from Pier 1, channel shown False",
					"Puzzle Pond", "Ringtones", "alert A1", "updating True, main shown False, channel shown True"
				}, seen);
				Assert.Equal(new[] { "This product is not available.", "This message is not available." }, app.Messages);
				// The update started from the channel has to end before Dispose closes the
				// program.
				app.WaitUpdated();
			}
		}

		[Fact]
		public void TheHomeScreenMessageOpensNewsOnItsStoryWeatherOnTheHomeLocationAndStocks()
		{
			using (App app = App.Start())
			{
				app.WaitUpdated();
				List<string> seen = new List<string>();
				for (int i = 0; i < 3; i++)
				{
					app.OnForm("ChannelForm", f => { seen.Add(Ch(f).Alias + ": " + App.Field(f, "shown")); Ch(f).menuBack.PerformClick(); });
				}
				HomeScreen(1, 2);
				// Each launch waits for its rule to run before the next file is dropped, so
				// launches don't overlap.
				app.Until(() => seen.Count == 1);
				WaitMainScreen(app);
				HomeScreen(2, 0);
				app.Until(() => seen.Count == 2);
				WaitMainScreen(app);
				HomeScreen(3, 0);
				app.WaitAnswered();
				WaitMainScreen(app);
				Assert.Equal(new[] { "NEWS: " + Story(2), "WEATHER: Seattle, WA", "STOCKS: " }, seen);
			}
		}

		[Fact]
		public void WithFormsOpenTheHomeScreenMessageClosesThemBeforeTheLaunch()
		{
			using (App app = App.Start())
			{
				app.WaitUpdated();
				string seen = null;
				app.OnForm(f => f is Sports, f =>
				{
					Ch(f).textInput.Text = "A1";
					Ch(f).menuAlert.PerformClick();
					Ch(f).menuShare.PerformClick();
				});
				app.OnForm("AlertsForm", f => ((BaseForm)f).CloseEx());
				// The home-screen file is dropped while Sports and the share form are still open;
				// the rule leaves the share form open on purpose.
				app.OnForm("ShareContentForm", f => HomeScreen(1, 0));
				app.OnForm(f => f is News, f =>
				{
					seen = App.Field(f, "shown") + ": " + string.Join(",", Live().Select(o => o.GetType().Name + " " + o.Visible));
					Ch(f).menuBack.PerformClick();
				});
				Open(app, 3);
				app.WaitAnswered();
				WaitMainScreen(app);
				// The expected list holds only a hidden MainForm and a visible News, so Sports and
				// the share form were closed before News launched.
				Assert.Equal(Story(0) + ": MainForm False,News True", seen);
			}
		}
	}
}
