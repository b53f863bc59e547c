using System;

namespace PEXShared.Controls
{
	/// <summary>
	/// Raised by a RenderedListControl when a row is chosen.
	/// </summary>
	public delegate void ListItemSelected(object sender, RenderedListEventArgs e);

	/// <summary>
	/// The chosen row's item of a ListItemSelected event.
	/// </summary>
	public class RenderedListEventArgs : EventArgs
	{
		public RenderedListEventArgs(object item)
		{
			this.Item = item;
		}

		public object Item { get; private set; }
	}
}
