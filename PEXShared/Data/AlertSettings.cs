using System.Collections.Generic;

namespace PEXShared.Data
{
	/// <summary>
	/// The Inbox messages. Messages from the server join the stored ones by ID: a message already
	/// received keeps its stored state, and one the user deleted does not come back.
	/// </summary>
	public class AlertSettings : CachedContent<AlertSettings>
	{
		public List<AlertItem> Items = new List<AlertItem>();
		public List<string> ReceivedIDs = new List<string>();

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
			List<AlertItem> items = stored.Items;
			foreach (AlertItem served in this.Items)
			{
				if (!stored.ReceivedIDs.Contains(served.ID) && !items.Exists(delegate(AlertItem a) { return a.ID == served.ID; }))
				{
					items.Add(served);
				}
				if (!stored.ReceivedIDs.Contains(served.ID))
				{
					stored.ReceivedIDs.Add(served.ID);
				}
			}
			this.Items = items;
			this.ReceivedIDs = stored.ReceivedIDs;
		}
	}
}
