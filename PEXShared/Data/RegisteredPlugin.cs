using System.Drawing;
using System.Xml.Serialization;
using PEXShared.Miscellaneous;

namespace PEXShared.Data
{
	/// <summary>
	/// A channel plug-in's registration: its alias, its form's type, its tile texts and images,
	/// and whether an update fetches its content.
	/// </summary>
	public class RegisteredPlugin
	{
		[XmlAttribute] public string Alias = string.Empty;
		[XmlAttribute] public string FormType = string.Empty;
		[XmlAttribute] public string Shortdesc = string.Empty;
		[XmlAttribute] public string Longdesc1 = string.Empty;
		[XmlAttribute] public string Longdesc2 = string.Empty;
		[XmlAttribute] public string LargeImageName = string.Empty;
		[XmlAttribute] public string SmallImageName = string.Empty;
		[XmlAttribute] public bool Update;

		private Image largeImage;
		private Image smallImage;

		[XmlIgnore]
		public Image LargeImage
		{
			get { return (this.LargeImageName == string.Empty) ? null : this.largeImage ?? (this.largeImage = Utility.LoadImage(this.LargeImageName)); }
		}

		[XmlIgnore]
		public Image SmallImage
		{
			get { return (this.SmallImageName == string.Empty) ? null : this.smallImage ?? (this.smallImage = Utility.LoadImage(this.SmallImageName)); }
		}

		/// <summary>
		/// Drops the loaded images after a locale change, so they load again on next use.
		/// </summary>
		public void Reset()
		{
			this.largeImage = null;
			this.smallImage = null;
		}
	}
}
