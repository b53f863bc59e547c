namespace PEXShared.Controls.DataEntry
{
	/// <summary>
	/// A radio button row: pressing it sets IntFieldValue to 1 and clears the others of its group.
	/// </summary>
	public class RenderedRadioButton : RenderedButton
	{
		public RenderedRadioButton(string name, string text, RenderedButton.ButtonAlignment alignment, int initialValue, string groupName)
			: base(name, text, 0, alignment)
		{
			this.IntFieldValue = initialValue;
			this.GroupName = groupName;
		}

		/// <summary>
		/// 1 when selected, 0 when not.
		/// </summary>
		public int IntFieldValue { get; set; }

		public string GroupName { get; private set; }
	}
}
