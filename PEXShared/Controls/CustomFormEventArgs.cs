using System;

using PEXShared.Controls.DataEntry;

namespace PEXShared.Controls
{
	/// <summary>
	/// Names the button of a RenderedControl that was pressed.
	/// </summary>
	public class CustomFormEventArgs : EventArgs
	{
		public CustomFormEventArgs(RenderedButton item)
		{
			this.Item = item;
		}

		/// <summary>
		/// The pressed button (a RenderedRadioButton for a radio row).
		/// </summary>
		public RenderedButton Item { get; private set; }
	}

	public delegate void CustomFormButtonClicked(object sender, CustomFormEventArgs e);
}
