using System.Drawing;

namespace PEXShared.Controls
{
	/// <summary>
	/// A command-bar button or a grid tile: label, command ID, optional long labels, colour and icons.
	/// </summary>
	public class TuxedoCommandBarItem
	{
		private string text = string.Empty;

		/// <summary>A command-bar button: label and command ID.</summary>
		public TuxedoCommandBarItem(string text, int id)
			: this(text, id, null, null, null, Color.Black, false, null, null)
		{
		}

		/// <summary>A tile; owner is the form that shows it (not kept).</summary>
		public TuxedoCommandBarItem(string text, int id, object owner, string longText1, string longText2, Image image, Image smallImage)
			: this(text, id, owner, longText1, longText2, Color.Black, false, image, smallImage)
		{
		}

		/// <summary>A tile with its own text colour; owner is the form that shows it (not kept).</summary>
		public TuxedoCommandBarItem(string text, int id, object owner, string longText1, string longText2, Color textColor, bool useTextColor, Image image, Image smallImage)
		{
			this.Text = text;
			this.ID = id;
			this.LongText1 = longText1 ?? string.Empty;
			this.LongText2 = longText2 ?? string.Empty;
			this.TextColor = textColor;
			this.UseTextColor = useTextColor;
			this.BmpImage = image;
			this.BmpSmall = smallImage;
		}

		public int ID { get; private set; }

		/// <summary>The short label; never null.</summary>
		public string Text
		{
			get { return this.text; }
			set { this.text = value ?? string.Empty; }
		}

		public string LongText1 { get; private set; }
		public string LongText2 { get; private set; }
		public Color TextColor { get; set; }

		/// <summary>True draws the label in TextColor instead of the control's own colour.</summary>
		public bool UseTextColor { get; set; }

		public Image BmpImage { get; private set; }
		public Image BmpSmall { get; private set; }

		/// <summary>Where the owning control last drew the item (used for hit-testing).</summary>
		public Rectangle RcTile { get; set; }
	}
}
