using System.Collections.Generic;

namespace PEXShared.Data
{
	/// <summary>
	/// The Inbox messages. New ones from the server are merged with the stored ones by ID; a
	/// message already read stays read.
	/// </summary>
	public class AlertSettings : CachedContent<AlertSettings>
	{
		public List<AlertItem> Items = new List<AlertItem>();

		/// <summary>
		/// The number of unexpired messages not read yet.
		/// </summary>
		public static int UnreadItems
		{
			get { return Instance.Items.FindAll(delegate(AlertItem a) { return !a.Read && !a.IsExpired(); }).Count; }
		}

		public static bool UnreadAlertsExist
		{
			get { return UnreadItems > 0; }
		}

		protected override void Merge(AlertSettings stored)
		{
			foreach (AlertItem old in stored.Items)
			{
				AlertItem now = this.Items.Find(delegate(AlertItem a) { return a.ID == old.ID; });
				if (now == null)
				{
					this.Items.Add(old);
				}
				else
				{
					now.Read |= old.Read;
				}
			}
		}
	}
}
