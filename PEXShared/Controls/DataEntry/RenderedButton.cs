namespace PEXShared.Controls.DataEntry
{
	/// <summary>
	/// A push button row of a RenderedControl; pressing it raises CustomFormButtonClicked.
	/// </summary>
	public class RenderedButton
	{
		/// <summary>
		/// Where the button sits in its row.
		/// </summary>
		public enum ButtonAlignment
		{
			Left,
			Center,
			Far
		}

		public RenderedButton(string name, string text, int width, ButtonAlignment alignment)
		{
			this.Name = name;
			this.Text = text ?? string.Empty;
			this.Width = width;
			this.Alignment = alignment;
		}

		public string Name { get; private set; }

		public string Text { get; private set; }

		internal int Width { get; private set; }

		internal ButtonAlignment Alignment { get; private set; }
	}
}
