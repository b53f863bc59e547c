/*
 * Runs the app against the content served from App.Served and checks how updates change the
 * ticker, the cache files and the saved settings. Private members are reached by reflection,
 * including the static properties dictionary of Configuration, whose "serverurl" entry points the
 * app at a listener that never answers. The ticker's lines are read through their ticker texts:
 * while alerts are unread the inbox line comes first, then the "Top stories" header, then the
 * stories. CheckExpiredNews and AutoUpdate are called on a fresh thread through OnWorker, while
 * the ticker's Action is posted to the UI thread. The next auto-update time is read from the
 * registry key the app writes.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Channels;
using DraroDor.Data;
using DraroDor.Forms;
using Microsoft.Win32;
using Microsoft.WindowsCE.Forms;
using PEXShared.Controls;
using PEXShared.Data;
using PEXShared.Interfaces;
using PEXShared.Miscellaneous;
using Xunit;

namespace DraroDor.Tests
{
	/// <summary>
	/// Update from the content server, the news ticker, cancel and exit during an update, the
	/// auto-update schedule, and the low-memory unload.
	/// </summary>
	public class UpdateTests
	{
		// The served top stories, in order.
		private static readonly string[] Stories = { "City council approves new riverside park", "Winter storm expected over the weekend", "Local library extends its evening hours", "High school robotics team wins regional final" };
		private const string KeyName = "SOFTWARE\\Dranerel\\Express";

		private static VerticalTickerControl Ticker(App app)
		{
			return (VerticalTickerControl)App.Field(app.Main, "NewsTicker");
		}

		private static string[] Texts(App app)
		{
			return app.Do(() => App.Lines(Ticker(app)).Select(i => i.GetTickerText()).ToArray());
		}

		// Moves the ticker to the first item that matches and taps it (posted: it may open a form).
		private static void ClickTicker(App app, Func<ISupportGetTickerText, bool> which)
		{
			app.Post(() =>
			{
				VerticalTickerControl t = Ticker(app);
				// Rewinds the ticker to its start and then steps right until the predicate
				// matches; if nothing matches, MoveRight fails at the end and the last line is the
				// one tapped.
				while (t.MoveLeft(false)) { }
				while (!which(App.Lines(t)[(int)App.Field(t, "currentIndex")]) && t.MoveRight(false)) { }
				t.Action();
			});
		}

		private static void UpdateFromBar(App app)
		{
			// Runs synchronously on the UI thread; the bar's first item is Update.
			app.Do(() => { MainScreenTests.Bar(app).SetSelectedIndexToStart(); MainScreenTests.Bar(app).Action(); });
		}

		// A task of the program's TaskManager runs on a worker thread.
		private static void OnWorker(Action a)
		{
			// The join allows 20 seconds; if the call hangs the assertion fails, but the thread is
			// left running.
			Thread t = new Thread(() => a());
			t.Start();
			Assert.True(t.Join(20000));
		}

		private static IDictionary Properties
		{
			// The static dictionary outlives each App, so every test that writes "serverurl" puts
			// the real value back in a finally block.
			get { return (IDictionary)typeof(Configuration).GetField("properties", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null); }
		}

		private static DateTime NextAutoUpdate()
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(KeyName))
			{
				return Utility.ParseDateTime((string)key.GetValue("NextAutoUpdate", string.Empty));
			}
		}

		private static void AssertHoursAhead(double hours)
		{
			// Accepts a window of two minutes ending at now plus the given hours: with hours 1 at
			// 10:00, any time from 9:58 plus an hour, that is 10:58, to 11:00 passes.
			Assert.InRange(NextAutoUpdate(), DateTime.Now.AddHours(hours).AddMinutes(-2), DateTime.Now.AddHours(hours));
		}

		[Fact]
		public void UpdateFillsTickerAndCachesFromTheServerAndAFailureKeepsTheOldContent()
		{
			using (App app = App.Start())
			{
				app.WaitUpdated();
				string served = Path.Combine(App.Served, "news", "NewsItemsCache.xml");
				// The second served story is replaced, so only a real fetch can bring "Spring
				// fair" into the ticker.
				File.WriteAllText(served, File.ReadAllText(served).Replace(Stories[1], "Spring fair opens downtown"));
				// A day later the daily content is fetched again.
				string ads = Path.Combine(App.Served, "ads.xml");
				File.WriteAllText(ads, File.ReadAllText(ads).Replace("Winter sale", "Spring sale"));
				ExpressSettings.DailyLastUpdated = DateTime.Today.AddDays(-1);
				UpdateFromBar(app);
				app.WaitUpdated();
				Assert.StartsWith("Spring sale", AdvertisingCache.Instance.Items[0].Text);
				string[] expected = new[] { Stories[0], "Spring fair opens downtown", Stories[2], Stories[3] };
				string[] texts = Texts(app);
				// The first ticker line is the inbox notice built from the unread count, and the
				// second is the header with the month and day of the last news update.
				Assert.Equal(string.Format(Strings.InboxMessage, AlertSettings.UnreadItems), texts[0]);
				Assert.StartsWith("Top stories " + NewsSettings.Instance.DateLastUpdated.ToString("M/d"), texts[1]);
				Assert.Equal(expected, texts.Skip(2));
				Assert.True(app.Do(() => ((System.Windows.Forms.Timer)App.Field(Ticker(app), "timer")).Enabled && Ticker(app).Visible));
				string cache = Path.Combine(App.Bin, "cache");
				// The cache file is written after the update, so it is polled for until it holds
				// the new story.
				app.Until(() => File.Exists(Path.Combine(cache, "NewsItemsCache.xml")) && File.ReadAllText(Path.Combine(cache, "NewsItemsCache.xml")).Contains("Spring fair"));
				Assert.Contains("Spring fair", File.ReadAllText(Path.Combine(cache, "NewsItemsCache.xml")));
				foreach (string c in new[] { "NewsSettings", "WeatherCache", "MoneySettings", "SportsSettings", "SportsCache", "ShowbizSettings", "TravelSettings", "AlertSettings", "AdvertisingCache", "CatalogSettings", "CallNowCache" })
				{
					Assert.True(File.Exists(Path.Combine(cache, c + ".xml")), c);
				}

				DateTime fetched = NewsSettings.Instance.DateLastUpdated;
				// With the server stopped, Update must show a message and leave both the news date
				// and the ticker's stories as they were.
				App.StopServer();
				app.OnMessage();
				app.Click("menuItemUpdate");
				app.WaitAnswered();
				app.WaitUpdated();
				Assert.False(string.IsNullOrEmpty(app.LastMessage));
				Assert.Equal(fetched, NewsSettings.Instance.DateLastUpdated);
				Assert.Equal(expected, Texts(app).Skip(2));
			}
		}

		[Fact]
		public void StaleNewsOffersAnUpdateThatAClickRuns()
		{
			using (App app = App.Start())
			{
				app.WaitUpdated();
				DateTime fetched = NewsSettings.Instance.DateLastUpdated;
				// A last update 13 hours ago makes CheckExpiredNews replace the stories with a
				// prompt to update.
				NewsSettings.Instance.DateLastUpdated = DateTime.Now.AddHours(-13);
				OnWorker(() => App.Call(app.Main, "CheckExpiredNews"));
				Assert.Equal(new[] { Strings.UpdateHeadlines, Strings.SelectHere }, Texts(app).Skip(1));

				ClickTicker(app, i => i.GetTickerText() == Strings.SelectHere);
				app.WaitUpdated();
				Assert.True(NewsSettings.Instance.DateLastUpdated > fetched);
				Assert.Equal(Stories, Texts(app).Skip(2));
			}
		}

		[Fact]
		public void TickerClicksOpenTheStoryInNewsAndTheInboxItemComesFirstWhileAlertsAreUnread()
		{
			using (App app = App.Start())
			{
				app.WaitUpdated();
				Assert.IsType<InboxTickerNewsItem>(app.Do(() => App.Lines(Ticker(app))[0]));

				string alias = null, shown = null;
				// Records the channel alias and the story it shows, then leaves through Back so
				// that the main form's curForm clears.
				app.OnForm("ChannelForm", f => { alias = ((ChannelForm)f).Alias; shown = (string)App.Field(f, "shown"); ((ChannelForm)f).menuBack.PerformClick(); });
				ClickTicker(app, i => i.GetTickerText() == Stories[2]);
				app.WaitAnswered();
				app.Until(() => app.Do(() => App.Field(app.Main, "curForm") == null));
				Assert.Equal("NEWS", alias);
				Assert.Equal(Stories[2], shown);

				bool bInbox = false;
				app.OnForm(f => f is AlertsForm, f => { bInbox = true; f.Close(); });
				ClickTicker(app, i => i is InboxTickerNewsItem);
				app.WaitAnswered();
				Assert.True(bInbox);
				app.Until(() => app.Do(() => App.Field(app.Main, "curForm") == null));

				// Read alerts stay read when the daily content is fetched again.
				app.Do(() => AlertSettings.Instance.Items.ForEach(a => a.Read = true));
				ExpressSettings.DailyLastUpdated = DateTime.MinValue;
				UpdateFromBar(app);
				app.WaitUpdated();
				Assert.True(ExpressSettings.DailyLastUpdated > DateTime.Today);
				Assert.StartsWith("Top stories", Texts(app)[0]);
				Assert.Equal(Stories, Texts(app).Skip(1));
			}
		}

		[Fact]
		public void AnUpdateShowsProgressCanBeCancelledAndExitDuringOneAsksFirst()
		{
			// Port 0 lets the system pick a free port; the listener is started but no connection
			// is ever accepted, so any update pointed at it hangs until cancelled.
			TcpListener hang = new TcpListener(IPAddress.Loopback, 0);
			hang.Start();
			using (App app = App.Start())
			{
				string real = (string)Properties["serverurl"];
				string hung = "http://127.0.0.1:" + ((IPEndPoint)hang.LocalEndpoint).Port + "/";
				try
				{
					app.WaitUpdated();
					DateTime fetched = NewsSettings.Instance.DateLastUpdated;
					Properties["serverurl"] = hung;
					UpdateFromBar(app);
					Control progress = app.Do(() => (Control)App.Field(app.Main, "ProxyControl"));
					// During the hung update the progress control sits on the main form, docked at
					// the bottom; its cancel button must stop the update and dispose the control.
					Assert.True(app.Do(() => progress.Parent == app.Main && progress.Visible && progress.Dock == DockStyle.Bottom));
					app.Do(() => ((Button)App.Field(progress, "cancelButton")).PerformClick());
					Assert.False(app.Updating);
					Assert.True(progress.IsDisposed);

					Properties["serverurl"] = real;
					app.Click("menuItemUpdate");
					app.WaitUpdated();
					Assert.True(NewsSettings.Instance.DateLastUpdated > fetched);

					Properties["serverurl"] = hung;
					app.Click("menuItemUpdate");
					// The answer is queued before Exit is clicked; "No" to the update-running
					// prompt must keep the app alive and still updating, and "Yes" then lets it
					// exit.
					app.OnMessage("No");
					app.Click("menuExit");
					app.WaitAnswered();
					// The stored prompt holds backslash-n pairs, which the shown message has as
					// newlines.
					Assert.Equal(Strings.UpdateRunning.Replace("\\n", "\n"), app.LastMessage);
					Assert.False(app.Exited(500));
					Assert.True(app.Updating);
					app.OnMessage("Yes");
					app.Click("menuExit");
					Assert.True(app.Exited());
				}
				finally
				{
					Properties["serverurl"] = real;
					hang.Stop();
				}
			}
		}

		[Fact]
		public void AutoUpdateRunsOnlyWhenDueAndWritesTheNextTimeByTheSetting()
		{
			using (App app = App.Start())
			{
				try
				{
					app.WaitUpdated();
					DateTime fetched = NewsSettings.Instance.DateLastUpdated;
					AssertHoursAhead(1);
					// Called while the next time is still an hour away, AutoUpdate does not update
					// and the news date stays as it was.
					OnWorker(() => App.Call(app.Main, "AutoUpdate"));
					Assert.False(app.Updating);
					Assert.Equal(fetched, NewsSettings.Instance.DateLastUpdated);

					using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyName))
					{
						// A time one minute past, in the invariant sortable format, makes the next
						// AutoUpdate call due, and the schedule must move an hour ahead again.
						key.SetValue("NextAutoUpdate", DateTime.Now.AddMinutes(-1).ToString("s", CultureInfo.InvariantCulture));
					}
					OnWorker(() => App.Call(app.Main, "AutoUpdate"));
					app.WaitUpdated();
					Assert.True(NewsSettings.Instance.DateLastUpdated > fetched);
					AssertHoursAhead(1);

					// At exit a time still to come is kept; otherwise Daily is a day ahead, None none.
					ExpressSettings.AutoUpdateType = ExpressSettings.AutoUpdateTypes.Daily;
					Utility.CalcNextAutoUpdateTime(true);
					AssertHoursAhead(1);
					Utility.CalcNextAutoUpdateTime(false);
					AssertHoursAhead(24);
					ExpressSettings.AutoUpdateType = ExpressSettings.AutoUpdateTypes.None;
					Utility.CalcNextAutoUpdateTime(false);
					Assert.Equal(DateTime.MinValue, NextAutoUpdate());
				}
				finally
				{
					// The setting is static and outlives the app, so it is set back to Hourly even
					// when an assertion fails.
					ExpressSettings.AutoUpdateType = ExpressSettings.AutoUpdateTypes.Hourly;
				}
			}
		}

		[Fact]
		public void AfterHibernateTheTickerStillShowsTheCachedStories()
		{
			using (App app = App.Start())
			{
				app.WaitUpdated();
				string file = Path.Combine(App.Bin, "cache", "NewsItemsCache.xml");
				// Waits for the closing tag, so the cache file is complete before the low-memory
				// unload.
				app.Until(() => File.Exists(file) && File.ReadAllText(file).Contains("</NewsItemsCache>"));
				app.Do(() => AdvertisingCache.Instance.Items[0].Impression());
				app.Do(() => MobileDevice.NotifyLowMemory());
				// The impression recorded before the notice is still counted after it.
				Assert.Equal(1, AdvertisingCache.Instance.Items[0].Impressions);
				// The low-memory notice must have cleared the news cache's static instance.
				Assert.Null(typeof(CachedContent<NewsItemsCache>).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
				// The ticker must still come back with the stories, now that the cache is no
				// longer held in memory.
				app.Do(() => App.Call(app.Main, "UpdateNewsTicker"));
				Assert.True(app.Do(() => Ticker(app).Visible));
				Assert.Equal(Stories, Texts(app).Skip(2));
			}
		}
	}
}
