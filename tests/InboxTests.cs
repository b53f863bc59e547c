using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DraroDor.Controls;
using DraroDor.Forms;
using DraroDor.Handler_Support;
using PEXShared.Controls;
using PEXShared.Data;
using PEXShared.Handler_Support;
using PEXShared.Miscellaneous;
using PEXShared.Navigation;
using Xunit;

namespace DraroDor.Tests
{
	/// <summary>
	/// The Inbox (AlertsForm) on the alerts and ads that the first start fetched.
	/// </summary>
	public class InboxTests
	{
		private Exception failed;

		/// <summary>
		/// Answers the next inbox with act; a failure in it is kept for Check and the inbox closed.
		/// </summary>
		private void OnInbox(App app, Action<AlertsForm> act)
		{
			app.OnForm("AlertsForm", form =>
			{
				try { act((AlertsForm)form); }
				catch (Exception e) { this.failed = e; form.Close(); form.Close(); }
			});
		}

		private void Check()
		{
			if (this.failed != null) throw new Exception("in the inbox", this.failed);
		}

		/// <summary>
		/// A key as the message loop hands it over: to the focused control, unless its
		/// pre-processing takes it; the form's KeyPreview then hands it to its key handler.
		/// </summary>
		private static void Key(AlertsForm f, Keys key)
		{
			Control c = ((ContainerControl)f).ActiveControl ?? f;
			Message m = Message.Create(c.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
			if (!c.PreProcessMessage(ref m)) typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { m });
		}

		private static List<AlertItem> Rows(AlertsForm f)
		{
			return ((List<object>)App.Field(App.Field(f, "alertsHandler"), "_Items")).Cast<AlertItem>().ToList();
		}

		/// <summary>Opens the alert from the list with Up/Down and Enter, as the user does.</summary>
		private static void Open(AlertsForm f, string id)
		{
			BaseListHandler h = (BaseListHandler)App.Field(f, "alertsHandler");
			while (h.SelectedIndex > 0) Key(f, Keys.Up);
			for (int i = Rows(f).FindIndex(a => a.ID == id); i > 0; i--) Key(f, Keys.Down);
			Key(f, Keys.Return);
			Assert.Equal(id, f.ctrlAlertsViewer.Item.ID);
		}

		/// <summary>Moves along the command bar to the named button and presses it.</summary>
		private static void Press(AlertsForm f, string text)
		{
			TuxedoCommandBar bar = (TuxedoCommandBar)App.Field(f, "CommandBar");
			bar.SetSelectedIndexToStart();
			while (bar.GetItem((int)App.Field(bar, "selectedIndex")).Text != text) Assert.True(bar.MoveRight(false), text);
			bar.Action();
		}

		private static int[] Draw(BaseListHandler h, int ndx = 0)
		{
			using (Bitmap b = new Bitmap(240, 24))
			{
				using (Graphics g = Graphics.FromImage(b))
				{
					g.Clear(Color.White);
					h.DrawItem(g, new Rectangle(0, 0, 240, 24), ndx);
				}
				return Enumerable.Range(0, 240 * 24).Select(i => b.GetPixel(i % 240, i / 240).ToArgb()).ToArray();
			}
		}

		private static int Ink(int[] row)
		{
			return row.Count(p => p != Color.White.ToArgb());
		}

		private static int Tab(App app)
		{
			return app.Do(() => ((DraroDorTabControl)App.Field(app.Main, "TabControl")).Index);
		}

		private volatile bool bBusy;

		/// <summary>Starts a on the UI thread, as a user's command; the forms it opens are answered by the rules.</summary>
		private void Begin(App app, Action a)
		{
			this.bBusy = true;
			app.Post(() =>
			{
				try { a(); }
				catch (Exception e) { this.failed = e; }
				finally { this.bBusy = false; }
			});
		}

		/// <summary>Waits until the command returned, with every form it opened closed.</summary>
		private void End(App app)
		{
			app.Until(() => !this.bBusy, 30000);
			Check();
			Assert.False(this.bBusy, "the command did not return");
			app.WaitAnswered();
		}

		private void Inbox(App app)
		{
			Begin(app, () => ((MenuItem)App.Field(app.Main, "menuItemInbox")).PerformClick());
			End(app);
		}

		private static void SetUrl(App app, string id, string url)
		{
			app.Do(() => AlertSettings.Instance.Items.Find(a => a.ID == id).Url = url);
		}

		private static string[] Bar(App app)
		{
			return app.Do(() => Enumerable.Range(0, MainScreenTests.Bar(app).Count).Select(i => MainScreenTests.Bar(app).GetItem(i).Text).ToArray());
		}

		[Fact]
		public void ReadingTheLastUnreadAlertTurnsInboxBangBack()
		{
			using (App app = App.Start())
			{
				app.WaitUpdated();
				app.Do(() => AlertSettings.Instance.Items.ForEach(a => a.Read = a.ID != "A2"));
				int[] unread = null, read = null;
				OnInbox(app, f =>
				{
					// Expired A5 is not listed; the unread A2 is drawn bold, so with more ink.
					Assert.Equal(new[] { "A1", "A2", "A3", "A4" }, Rows(f).Select(a => a.ID));
					unread = Draw(new AlertsListHandler(), 1);
					Open(f, "A2");
					read = Draw(new AlertsListHandler(), 1);
					AlertViewerControl viewer = f.ctrlAlertsViewer;
					Assert.Contains("Storm warning", viewer.Item.Title);
					viewer.Refresh();
					List<UrlInfo> urls = (List<UrlInfo>)App.Field(viewer, "Urls");
					Assert.Equal(new[] { "http://example.com/storm", "http://example.com/roads" }, urls.Select(u => u.Url));
					// Right steps to the second link and Enter opens it; Left steps back; a tap opens one.
					Key(f, Keys.Right);
					Key(f, Keys.Return);
					Key(f, Keys.Left);
					Assert.Equal(0, App.Field(viewer, "ActiveUrlIndex"));
					App.Call(viewer, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, urls[0].rc.X + 3, urls[0].rc.Y + 3, 0));
					Press(f, "Back");
					Assert.Equal(AlertsForm.ViewTypes.Alerts, f.ViewType);
					// A long alert paged down twice: Right and Left scroll to the link off screen.
					string page = new string('\n', viewer.ClientSize.Height / Constants.FontNormalHeight);
					AlertSettings.Instance.Items.Find(a => a.ID == "A3").Body = "http://x/1" + page + page + "\n\nhttp://x/2" + page + page + "http://x/3" + page + page;
					Open(f, "A3");
					int[] seen = new[] { Keys.Down, Keys.Down, Keys.Right, Keys.Left }.Select(key =>
					{
						Key(f, key);
						viewer.Refresh();
						int active = (int)App.Field(viewer, "ActiveUrlIndex");
						return active >= 0 && viewer.ClientRectangle.Contains(urls[active].rc) ? active : -1;
					}).ToArray();
					Assert.Equal(new[] { -1, 1, 2, 1 }, seen);
					Press(f, "Back");
					Press(f, "DraroDor");
				});
				// Opened from the ticker's inbox notice.
				Assert.Equal("Inbox!", Bar(app)[2]);
				VerticalTickerControl ticker = (VerticalTickerControl)App.Field(app.Main, "NewsTicker");
				Assert.IsType<InboxTickerNewsItem>(app.Do(() => App.Lines(ticker)[0]));
				Begin(app, () => { while (ticker.MoveLeft(false)) { } ticker.Action(); });
				End(app);
				Assert.Equal("Inbox", Bar(app)[2]);
				Assert.Equal("Inbox", app.Do(() => ((MenuItem)App.Field(app.Main, "menuItemInbox")).Text));
				Assert.True(AlertSettings.Instance.Items.Single(a => a.ID == "A2").Read);
				Assert.True(Ink(unread) > Ink(read));
				Assert.Equal(new[] { "To: http://example.com/roads\n\n", "To: http://example.com/storm\n\n" }, App.Outbox("open"));
			}
		}

		[Fact]
		public void EachUrlTypeRunsItsAction()
		{
			using (App app = App.Start())
			{
				app.WaitUpdated();
				// product://P1 is in the catalog: the inbox closes and the product form shows it.
				string product = null;
				OnInbox(app, f => { Open(f, "A1"); Press(f, "View Game"); });
				app.OnForm("CatalogForm", f => { product = ((PEXShared.Forms.CatalogForm)f).Product.ID; f.Close(); });
				Inbox(app);
				Assert.Equal("P1", product);

				// An id the catalog lacks is refused and the alert stays on screen.
				SetUrl(app, "A1", "product://NONE");
				app.OnMessage();
				OnInbox(app, f => { Open(f, "A1"); Press(f, "View Game"); Assert.Equal(AlertsForm.ViewTypes.Alert, f.ViewType); f.Close(); f.Close(); });
				Inbox(app);
				Assert.Equal("This product is not available.", app.LastMessage);

				// channel://WEATHER: the inbox closes, the channel opens, the DraroDor tab is chosen.
				app.Do(() => ((DraroDorTabControl)App.Field(app.Main, "TabControl")).SetSelectedIndexToEnd(true));
				string alias = null;
				OnInbox(app, f => { Open(f, "A2"); Press(f, "View Weather"); });
				app.OnForm("ChannelForm", f => { alias = ((Channels.ChannelForm)f).Alias; f.Close(); });
				Inbox(app);
				Assert.Equal("WEATHER", alias);
				Assert.Equal(0, Tab(app));
				SetUrl(app, "A2", "channel://EXTRAS");
				OnInbox(app, f => { Open(f, "A2"); Press(f, "View Weather"); });
				Inbox(app);
				Assert.Equal(1, Tab(app));

				// phone:// dials, a web address opens; the inbox stays for both.
				OnInbox(app, f =>
				{
					Open(f, "A3");
					Press(f, "Call");
					Press(f, "Back");
					Open(f, "A4");
					Press(f, "Open Deal");
					Assert.Equal(AlertsForm.ViewTypes.Alert, f.ViewType);
					f.Close();
					f.Close();
				});
				Inbox(app);
				Assert.Equal(new[] { "To: 5551234567\n\n" }, App.Outbox("dial"));
				Assert.Equal(new[] { "To: http://example.com/deal\n\n" }, App.Outbox("open"));
			}
		}

		[Fact]
		public void DeleteRemovesTheAlertShownAndUpdateFetchesNewOnes()
		{
			using (App app = App.Start())
			{
				app.WaitUpdated();
				string xml = Path.Combine(App.Served, "alerts.xml");
				File.WriteAllText(xml, File.ReadAllText(xml).Replace("</Items>", "<AlertItem><ID>A6</ID><Title>New</Title></AlertItem></Items>"));
				AlertsForm inbox = null;
				// Opened through DisplayAlert on the third alert, while the list's selection is the first.
				OnInbox(app, f =>
				{
					Assert.Equal(AlertsForm.ViewTypes.Alert, f.ViewType);
					Press(f, "Delete");
					Assert.Equal(AlertsForm.ViewTypes.Alerts, f.ViewType);
					Assert.Equal(new[] { "A1", "A2", "A4" }, Rows(f).Select(a => a.ID));
					Press(f, "Update");
					inbox = f;
				});
				Begin(app, () => Utility.CommonService.DisplayAlert(null, "A3"));
				app.Until(() => inbox != null && app.Do(() => Rows(inbox).Exists(a => a.ID == "A6")) || this.failed != null);
				Check();
				Assert.Contains("A6", app.Do(() => Rows(inbox).Select(a => a.ID)));
				Assert.DoesNotContain("A3", app.Do(() => AlertSettings.Instance.Items.Select(a => a.ID)));
				app.Post(() => inbox.Close());
				End(app);
			}
		}

		[Fact]
		public void AnEmptyInboxSaysSoAndAnExpiredAlertIsRefused()
		{
			// Only an expired alert is served.
			using (App app = App.Start(true, () => File.WriteAllText(Path.Combine(App.Served, "alerts.xml"),
				"<AlertSettings><Items><AlertItem><ID>A5</ID><Title>Old</Title><Expires>2020-01-31T00:00:00</Expires></AlertItem></Items></AlertSettings>")))
			{
				app.WaitUpdated();
				Assert.Single(AlertSettings.Instance.Items);
				Assert.Equal("Inbox", Bar(app)[2]);
				int[] empty = null;
				OnInbox(app, f =>
				{
					Assert.Empty(Rows(f));
					empty = Draw((BaseListHandler)App.Field(f, "alertsHandler"));
					Key(f, Keys.Return);
					Assert.Equal(AlertsForm.ViewTypes.Alerts, f.ViewType);
					Press(f, "DraroDor");
				});
				TuxedoCommandBar bar = MainScreenTests.Bar(app);
				Begin(app, () => { bar.SetSelectedIndexToStart(); bar.MoveRight(false); bar.MoveRight(false); bar.Action(); });
				End(app);
				// The empty list's row is drawn as a read alert titled "No messages available" is.
				app.Do(() => AlertSettings.Instance.Items.Add(new AlertItem { Title = "No messages available", Read = true }));
				Assert.Equal(empty, app.Do(() => Draw(new AlertsListHandler())));

				app.OnMessage();
				Begin(app, () => Utility.CommonService.DisplayAlert(null, "A5"));
				End(app);
				Assert.Equal(new[] { "This message is not available." }, app.Messages);
			}
		}

		[Fact]
		public void BannerAdsCountImpressionsAndRunTheirActions()
		{
			using (App app = App.Start())
			{
				app.WaitUpdated();
				ExpressSettings.ShowBannerAds = false;
				OnInbox(app, f => { Assert.False(((Control)App.Field(f, "AdsBanner")).Visible); f.Close(); });
				Inbox(app);

				ExpressSettings.ShowBannerAds = true;
				string product = null;
				OnInbox(app, f =>
				{
					VerticalTickerControl banner = (VerticalTickerControl)App.Field(f, "AdsBanner");
					Assert.True(banner.Visible && ((Timer)App.Field(banner, "timer")).Enabled);
					// Left to the first ad, a link: a tap opens it and the inbox stays.
					while (banner.MoveLeft(false)) { }
					App.Call(banner, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
					Assert.True(f.Visible);
					// The next ad, a product: a tap shows it, then the inbox closes onto Extras.
					banner.MoveRight(false);
					App.Call(banner, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
				});
				app.OnForm("CatalogForm", f => { product = ((PEXShared.Forms.CatalogForm)f).Product.ID; f.Close(); });
				Inbox(app);
				Assert.Equal("P1", product);
				Assert.Equal(1, Tab(app));
				Assert.Equal(new[] { "To: http://example.com/sale\n\n" }, App.Outbox("open"));
			}
			// Every ad shown was counted, and exit saved the counts with the ads.
			using (StreamReader r = new StreamReader(Path.Combine(App.Bin, "cache", "AdvertisingCache.xml")))
			{
				AdvertisingCache saved = (AdvertisingCache)new System.Xml.Serialization.XmlSerializer(typeof(AdvertisingCache)).Deserialize(r);
				Assert.Equal(2, saved.Items.Count(a => a.Impressions > 0));
			}
		}
	}
}
