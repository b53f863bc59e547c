/*
 * A ticker entry showing the unread count, formatted once at construction, so later changes to the
 * count are not reflected.
 */
using PEXShared.Interfaces;

namespace DraroDor.Forms
{
	class InboxTickerNewsItem : ISupportGetTickerText
	{
		private string ticker_text = string.Empty;
		
		public InboxTickerNewsItem()
		{
			this.ticker_text = string.Format( Data.Strings.InboxMessage, PEXShared.Data.AlertSettings.UnreadItems );
		}

		public string GetTickerText()
		{
			return ticker_text;
		}

		public object GetItemKey()
		{
			return this;
		}
	}
}
