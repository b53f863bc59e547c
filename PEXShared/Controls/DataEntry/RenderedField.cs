namespace PEXShared.Controls.DataEntry
{
	/// <summary>
	/// An edit row of a RenderedControl: a label line and a value box that is edited in place.
	/// </summary>
	public class RenderedField
	{
		private string strFieldValue;

		/// <summary>
		/// width is the value box width in pixels; 0 gives the full row width.
		/// </summary>
		public RenderedField(string name, string initialValue, int width, string label)
		{
			this.Name = name;
			this.StrFieldValue = initialValue;
			this.Width = width;
			this.Label = label ?? string.Empty;
		}

		public string Name { get; private set; }

		internal string Label { get; private set; }

		internal int Width { get; private set; }

		/// <summary>
		/// The current text; never null.
		/// </summary>
		public string StrFieldValue
		{
			get { return this.strFieldValue; }
			set { this.strFieldValue = value ?? string.Empty; }
		}

		/// <summary>
		/// When true only digits can be typed.
		/// </summary>
		public bool Numeric { get; set; }

		/// <summary>
		/// Maximum number of characters typed; 0 means no limit.
		/// </summary>
		public int LimitText { get; set; }
	}
}
