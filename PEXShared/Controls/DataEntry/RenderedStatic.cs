using System.Drawing;

namespace PEXShared.Controls.DataEntry
{
	/// <summary>
	/// A static text row of a RenderedControl, wrapped to the row width.
	/// </summary>
	public class RenderedStatic
	{
		private string strText;

		public RenderedStatic(string text, StringFormat format, bool bBold, Color color)
		{
			this.StrText = text;
			this.Format = format ?? new StringFormat();
			this.Bold = bBold;
			this.Color = color;
		}

		public string StrText
		{
			get { return this.strText; }
			set { this.strText = value ?? string.Empty; }
		}

		internal StringFormat Format { get; private set; }

		internal bool Bold { get; private set; }

		internal Color Color { get; private set; }
	}
}
