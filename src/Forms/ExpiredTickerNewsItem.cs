/*
 * A ticker entry with fixed text, or, when that text is empty, the app name followed by the
 * current time in 12-hour form, built again on each read.
 */
using System;
using PEXShared.Interfaces;
using PEXShared.Data;

namespace DraroDor.Forms
{
	class ExpiredTickerNewsItem : ISupportGetTickerText
	{
		private string ticker_text = string.Empty;

		public ExpiredTickerNewsItem()
		{
		}

		public ExpiredTickerNewsItem(string text)
		{
			this.ticker_text = text;
		}

		public string GetTickerText()
		{
			string ttext = this.ticker_text;
			if (ttext == string.Empty)
			{
				ttext = SharedStrings.AppName + "    " + DateTime.Now.ToString("hh:mm tt");
			}
			return ttext;
		}

		public object GetItemKey()
		{
			return this;
		}
	}
}
