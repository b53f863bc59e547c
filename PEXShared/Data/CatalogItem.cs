using System.Drawing;
using System.IO;
using System.Xml.Serialization;

namespace PEXShared.Data
{
	/// <summary>
	/// A product of the catalog; its icon is a PNG held in IconData (base64 in the XML).
	/// </summary>
	public class CatalogItem
	{
		public string ID = string.Empty;
		public string Name = string.Empty;
		public string ShortName = string.Empty;
		public string Description = string.Empty;
		public string Price = string.Empty;
		public string CategoryID = string.Empty;
		public bool Featured;
		public byte[] IconData;

		private Image icon;

		/// <summary>
		/// The icon, or null when the product has none.
		/// </summary>
		[XmlIgnore]
		public Image Icon
		{
			get
			{
				if ((this.icon == null) && (this.IconData != null) && (this.IconData.Length != 0))
				{
					this.icon = new Bitmap(new MemoryStream(this.IconData));
				}
				return this.icon;
			}
		}
	}
}
