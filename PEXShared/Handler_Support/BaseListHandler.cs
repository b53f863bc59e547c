using System.Collections.Generic;
using System.Drawing;
using PEXShared.Miscellaneous;

namespace PEXShared.Handler_Support
{
	/// <summary>
	/// The rows of a RenderedListControl: holds the items and the selection and draws each row.
	/// Subclasses fill _Items and override OnDrawItem.
	/// </summary>
	public class BaseListHandler
	{
		private static readonly StringFormat RowFormat = new StringFormat(StringFormatFlags.NoWrap) { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };

		protected List<object> _Items = new List<object>();
		private int selectedIndex;

		/// <summary>Empties the list and selects the first row.</summary>
		protected void Clear()
		{
			this._Items.Clear();
			this.selectedIndex = 0;
		}

		/// <summary>Draws row ndx into rc; the base draws the item's ToString().</summary>
		protected virtual void OnDrawItem(Graphics g, Rectangle rc, int ndx, int OrigNdx)
		{
			object item = this._Items[ndx];
			rc.Inflate(-5, 0);
			g.DrawString(item == null ? string.Empty : item.ToString(), Constants.FontNormal, Constants.BlackBrush, rc, RowFormat);
		}

		internal int Count
		{
			get { return this._Items.Count; }
		}

		/// <summary>The selected row, kept inside the list (0 when it is empty).</summary>
		internal int SelectedIndex
		{
			get { return System.Math.Max(0, System.Math.Min(this.selectedIndex, this._Items.Count - 1)); }
			set { this.selectedIndex = value; }
		}

		internal object GetItem(int ndx)
		{
			return this._Items[ndx];
		}

		/// <summary>
		/// Draws row ndx. An empty list is drawn as one row whose item is null, held in _Items only
		/// while OnDrawItem runs.
		/// </summary>
		internal void DrawItem(Graphics g, Rectangle rc, int ndx)
		{
			if (this._Items.Count > 0)
			{
				this.OnDrawItem(g, rc, ndx, ndx);
				return;
			}
			this._Items.Add(null);
			try
			{
				this.OnDrawItem(g, rc, 0, 0);
			}
			finally
			{
				this._Items.Clear();
			}
		}
	}
}
