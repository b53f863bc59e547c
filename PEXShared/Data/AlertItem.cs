using System;

namespace PEXShared.Data
{
	/// <summary>
	/// An Inbox message. Its Url is acted on by UrlType: Single "product://ID", Channel
	/// "channel://ALIAS", Phone "phone://NUMBER", URL a web address.
	/// </summary>
	public class AlertItem
	{
		public enum AlertUrlType { Single, Channel, Phone, URL }

		public string ID = string.Empty;
		public string Title = string.Empty;
		public DateTime Date;
		public string Body = string.Empty;
		public bool Read;
		public string Url = string.Empty;
		public string UrlLabel = string.Empty;
		public AlertUrlType UrlType;

		/// <summary>
		/// When the message stops being shown (DateTime.MinValue: never).
		/// </summary>
		public DateTime Expires;

		public bool IsExpired()
		{
			return (this.Expires != DateTime.MinValue) && (this.Expires < DateTime.Now);
		}
	}
}
