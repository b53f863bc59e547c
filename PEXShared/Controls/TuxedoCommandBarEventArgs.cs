using System;

namespace PEXShared.Controls
{
	/// <summary>
	/// Raised by a TuxedoCommandBar (or a grid of its items) when an item is clicked or actioned.
	/// </summary>
	public delegate void CommandBarItemClicked(object sender, TuxedoCommandBarEventArgs e);

	/// <summary>
	/// The clicked item of a CommandBarItemClicked event.
	/// </summary>
	public class TuxedoCommandBarEventArgs : EventArgs
	{
		public TuxedoCommandBarEventArgs(TuxedoCommandBarItem item)
		{
			this.Item = item;
		}

		public TuxedoCommandBarItem Item { get; private set; }

		public override string ToString()
		{
			return string.Format("Item {0} \"{1}\"", this.Item.ID, this.Item.Text);
		}
	}
}
