/*
 * Drives the running main form through its private fields and handlers, reached by App.Field and
 * App.Call, mostly on the UI thread via app.Do. The tests check what a first start shows, that
 * exit saves state which a second start reads back, and how arrow keys move focus between ticker,
 * tabs, grid and command bar. The last test checks the grid's move rules on a standalone
 * TuxedoGrid with no running app. Key, Bar and Grid are internal so the other test classes can
 * reuse them.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DraroDor.Controls;
using Microsoft.Win32;
using PEXShared.Controls;
using PEXShared.Data;
using PEXShared.Miscellaneous;
using Xunit;

namespace DraroDor.Tests
{
	/// <summary>
	/// Start, exit and the keys of the main screen.
	/// </summary>
	public class MainScreenTests
	{
		/// <summary>
		/// Calls the form's private KeyDown and then KeyUp handlers with the same key, each in its
		/// own UI-thread call, without going through the message loop; a case that needs different
		/// down and up keys calls the handlers directly instead.
		/// </summary>
		internal static void Key(App app, Keys key)
		{
			app.Do(() => App.Call(app.Main, "MainForm_KeyDown", app.Main, new KeyEventArgs(key)));
			app.Do(() => App.Call(app.Main, "MainForm_KeyUp", app.Main, new KeyEventArgs(key)));
		}

		/// <summary>
		/// Reads the field off the UI thread; callers that read the bar's state wrap their use in
		/// app.Do.
		/// </summary>
		internal static TuxedoCommandBar Bar(App app)
		{
			return (TuxedoCommandBar)App.Field(app.Main, "CommandBar");
		}

		internal static TuxedoGrid Grid(App app)
		{
			return (TuxedoGrid)App.Field(app.Main, "Grid");
		}

		[Fact]
		public void FirstStartShowsTheMainScreenAndFetchesTheContent()
		{
			using (App app = App.Start())
			{
				app.WaitUpdated();
				// The news cache file is polled for on its own after the update wait.
				app.Until(() => File.Exists(Path.Combine(App.Bin, "cache", "NewsItemsCache.xml")));
				Assert.Equal(new[] { "News", "Weather", "Money", "Sports", "Showbiz", "Travel", "Maps", "Search" }, app.Do(() => Grid(app).GridItems.Select(i => i.Text).ToArray()));
				// "Inbox!" is the label while alerts are unread; the inbox tests see it turn back
				// to "Inbox" once they are read.
				Assert.Equal(new[] { "Update", "Share", "Inbox!", "Exit" }, app.Do(() => Enumerable.Range(0, Bar(app).Count).Select(i => Bar(app).GetItem(i).Text).ToArray()));
				Assert.Equal(new[] { "Update", "Menu" }, app.Do(() => app.Main.Menu.MenuItems.Cast<MenuItem>().Select(m => m.Text).ToArray()));
				Assert.Equal(0, app.Do(() => ((DraroDorTabControl)App.Field(app.Main, "TabControl")).Index));
				VerticalTickerControl ticker = (VerticalTickerControl)App.Field(app.Main, "NewsTicker");
				Assert.StartsWith("Top stories", app.Do(() => App.Lines(ticker).OfType<NewsItem>().First().Title));
				Assert.True(app.Do(() => ticker.Visible && Bar(app).Visible));
				Assert.True(app.Do(() => ((Control)App.Field(app.Main, "panel1")).Bottom <= Bar(app).Top));
				// Each tile's frame has its top-left corner as well as its top-right one.
				Assert.True(app.Do(() =>
				{
					// Paints the grid into an offscreen bitmap by calling OnPaint directly; for
					// each tile that does not touch rcSelectedTile, the pixel at its top-left is
					// compared with the one at Right - 1, since Right is exclusive.
					using (Bitmap b = new Bitmap(Grid(app).Width, Grid(app).Height))
					using (Graphics g = Graphics.FromImage(b))
					{
						App.Call(Grid(app), "OnPaint", new PaintEventArgs(g, Grid(app).ClientRectangle));
						Rectangle selected = (Rectangle)App.Field(Grid(app), "rcSelectedTile");
						return Grid(app).GridItems.Where(i => !i.RcTile.IntersectsWith(selected)).All(i => b.GetPixel(i.RcTile.Left, i.RcTile.Top).ToArgb() == b.GetPixel(i.RcTile.Right - 1, i.RcTile.Top).ToArgb());
					}
				}));
			}
		}

		[Fact]
		public void ExitSavesAndASecondStartReadsItBack()
		{
			using (App app = App.Start())
			{
				app.WaitUpdated();
				// Posted so the exit handler runs on the UI thread while Exited waits; the last
				// bar item is Exit, per the labels checked at first start.
				app.Post(() => { Bar(app).SetSelectedIndexToEnd(); Bar(app).Action(); });
				Assert.True(app.Exited());
			}
			// The AppRunning value in the registry must read 0 once the app has exited.
			Assert.Equal(0, Registry.LocalMachine.OpenSubKey("SOFTWARE\\Dranerel\\Express").GetValue("AppRunning"));
			Assert.Contains(Constants.CurrentVersion, File.ReadAllText(Path.Combine(App.Bin, "cache", "ExpressSettings.xml")));
			Assert.True(File.Exists(Path.Combine(App.Bin, "cache", "AdvertisingCache.xml")));

			// The second start must not run an update, yet the version and the top-news stories
			// are found, read back from the files exit wrote.
			using (App app = App.Start(false))
			{
				Assert.False(app.Updating);
				Assert.Equal(Constants.CurrentVersion, ExpressSettings.FileVersion);
				Assert.NotEmpty(NewsItemsCache.Instance.GetItemsForCategory(NewsSettings.Instance.TopNewsCategoryID));
			}
		}

		[Fact]
		public void ArrowsAndRockerMoveTheFocusBetweenTickerTabsGridAndCommandBar()
		{
			using (App app = App.Start())
			{
				app.WaitUpdated();
				object ticker = App.Field(app.Main, "NewsTicker");
				object tabs = App.Field(app.Main, "TabControl");
				Assert.Same(Grid(app), app.Main.ActiveControl);
				Key(app, Keys.Up);
				Assert.Same(ticker, app.Main.ActiveControl);
				Key(app, Keys.Down);
				Assert.Same(Grid(app), app.Main.ActiveControl);
				Key(app, Keys.Left);
				Assert.Same(tabs, app.Main.ActiveControl);
				Key(app, Keys.Down);
				Assert.Same(Bar(app), app.Main.ActiveControl);
				Key(app, Keys.Left);
				Assert.Same(Grid(app), app.Main.ActiveControl);
				// Left from the bar hands focus back to the grid with tile 7, the last of the
				// eight, selected.
				Assert.Equal(7, app.Do(() => Grid(app).GetSelectedIndex()));

				// The rocker turns Up into Left: from the grid's first tile to the ticker.
				app.Do(() => Grid(app).SetSelectedIndexToStart());
				// The down event carries key value 131 and the up event carries Up; with the grid
				// on its first tile the pair must send focus to the ticker.
				app.Do(() => App.Call(app.Main, "MainForm_KeyDown", app.Main, new KeyEventArgs((Keys)131)));
				app.Do(() => App.Call(app.Main, "MainForm_KeyUp", app.Main, new KeyEventArgs(Keys.Up)));
				Assert.Same(ticker, app.Main.ActiveControl);
			}
		}

		[Fact]
		public void GridMovesStopAtItsEdgesAndTheRockerWrapsRows()
		{
			TuxedoGrid grid = new TuxedoGrid();
			for (int i = 0; i < 8; i++) grid.GridItems.Add(new TuxedoCommandBarItem("t" + i, i));
			grid.SetSelectedIndex(6);
			// Down from 6 is refused; down from 4 lands on 7, three ahead, and right from 7, the
			// last tile, is refused.
			Assert.False(grid.MoveDown());
			grid.SetSelectedIndex(4);
			Assert.True(grid.MoveDown());
			Assert.Equal(7, grid.GetSelectedIndex());
			Assert.False(grid.MoveRight(false));
			grid.SetSelectedIndex(3);
			// From 3, Left without wrap is refused and Left with wrap goes to 2; Right without
			// wrap from 2 still reaches 3.
			Assert.False(grid.MoveLeft(false));
			Assert.True(grid.MoveLeft(true));
			Assert.Equal(2, grid.GetSelectedIndex());
			Assert.True(grid.MoveRight(false));
			Assert.Equal(3, grid.GetSelectedIndex());
			// From 3 the two Up moves must not both succeed.
			Assert.False(grid.MoveUp() && grid.MoveUp());
		}
	}
}
