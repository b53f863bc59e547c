using System.Drawing;

namespace PEXShared.Navigation
{
	/// <summary>
	/// A link drawn by Utility.WrapStringWithUrls: where it was drawn and the address it opens.
	/// </summary>
	public class UrlInfo
	{
		public Rectangle rc;
		public string Url;
	}
}
