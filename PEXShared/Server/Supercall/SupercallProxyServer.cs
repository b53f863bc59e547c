using System;
using System.Collections.Generic;
using PEXShared.Data;
using PEXShared.Miscellaneous;
using PEXShared.util.logging;

namespace PEXShared.Server.Supercall
{
	/// <summary>
	/// A batch of requests to the content server (the properties file's serverurl): one GET per
	/// item; the daily items join when the daily content was last fetched before today, and the
	/// ads, call-now and catalog also when their RefreshContent(true) asked for them.
	/// </summary>
	public class SupercallProxyServer : ProxyServerBase
	{
		private readonly bool bDaily;

		public List<SupercallItem> Items = new List<SupercallItem>();

		public SupercallProxyServer()
			: this(true)
		{
		}

		/// <summary>
		/// bDaily: the daily items (alerts, ads, call-now, catalog, upgrade status) join when due.
		/// </summary>
		public SupercallProxyServer(bool bDaily)
		{
			this.bDaily = bDaily;
		}

		/// <summary>
		/// True for an update the user did not ask for: its failure is not shown.
		/// </summary>
		public bool AutoUpdate
		{
			set { this.Silent = value; }
		}

		/// <summary>
		/// Asks the server for every item and keeps the answers; Success when all answered.
		/// </summary>
		public void Process()
		{
			bool bDue = this.bDaily && (ExpressSettings.DailyLastUpdated < DateTime.Today);
			if (bDue)
			{
				this.AddOnce(new SupercallCacheItem<AlertSettings>("alerts.xml", true));
				this.AddOnce(new SupercallUpgradeStatus());
			}
			if (bDue || AdvertisingCache.Instance.Refresh)
			{
				this.AddOnce(new SupercallCacheItem<AdvertisingCache>("ads.xml", true));
			}
			if (bDue || CallNowCache.Instance.Refresh)
			{
				this.AddOnce(new SupercallCacheItem<CallNowCache>("callnow.xml", true));
			}
			if (bDue || CatalogSettings.Instance.Refresh)
			{
				this.AddOnce(new SupercallCacheItem<CatalogSettings>("catalog.xml", true));
			}
			string server = Configuration.GetProperty("serverurl");
			bool bAll = true;
			for (int i = 0; i < this.Items.Count; i++)
			{
				this.Items[i].Answer = this.Get(server + this.Items[i].Path);
				bAll &= this.Items[i].Answer != null;
				if (this.Progress != null)
				{
					this.Progress((i + 1) * 100 / this.Items.Count);
				}
			}
			this.Success = bAll;
		}

		/// <summary>
		/// Hands each answer to its item (on the calling thread); true when something was taken.
		/// </summary>
		public bool ProcessResponse()
		{
			bool bProcessed = false;
			bool bDailyDone = false;
			foreach (SupercallItem item in this.Items)
			{
				if (item.Answer == null)
				{
					continue;
				}
				try
				{
					item.Receive(item.Answer);
					bProcessed = true;
					bDailyDone |= item.Daily;
				}
				catch (InvalidOperationException e)
				{
					Logger.global.warning(item.Path + " unreadable: " + e.Message);
				}
				item.Answer = null;
			}
			if (bDailyDone)
			{
				ExpressSettings.DailyLastUpdated = DateTime.Now;
				ExpressSettings.SaveToCache();
			}
			return bProcessed;
		}

		private void AddOnce(SupercallItem item)
		{
			if (!this.Items.Exists(delegate(SupercallItem i) { return i.Path == item.Path; }))
			{
				this.Items.Add(item);
			}
		}
	}
}
