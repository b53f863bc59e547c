using System;
using System.Drawing;
using System.Windows.Forms;
using PEXShared.Handler_Support;
using PEXShared.Interfaces;
using PEXShared.Miscellaneous;

namespace PEXShared.Controls
{
	/// <summary>
	/// A list whose rows are drawn by a BaseListHandler; it scrolls to keep the selected row in
	/// view and raises ListItemSelected when a row is chosen.
	/// </summary>
	public class RenderedListControl : Control, ISupportTabbing
	{
		private static readonly Brush FocusBrush = new SolidBrush(Color.FromArgb(214, 226, 250));
		private static readonly Brush SelectBrush = new SolidBrush(Color.FromArgb(232, 232, 232));

		public event ListItemSelected ListItemSelected;

		private DBGraphics memGraphics = new DBGraphics();
		private int topIndex;
		private int pressedIndex = -1;
		private bool bHasFocus;

		public RenderedListControl()
		{
			this.ResizeRedraw = true;
		}

		/// <summary>Draws the rows and keeps the items and the selection.</summary>
		public BaseListHandler SupportRenderedListHandler { get; set; }

		private int RowHeight
		{
			get { return Constants.FontBoldHeight + 10; }
		}

		private int ItemCount
		{
			get { return this.SupportRenderedListHandler == null ? 0 : this.SupportRenderedListHandler.Count; }
		}

		private int VisibleRows
		{
			get { return Math.Max(1, this.ClientSize.Height / this.RowHeight); }
		}

		/// <summary>Sets the first row shown, kept within the list.</summary>
		private void ScrollTo(int top)
		{
			this.topIndex = Math.Max(0, Math.Min(top, this.ItemCount - this.VisibleRows));
			this.Invalidate();
		}

		private void EnsureSelectionVisible()
		{
			int sel = this.SupportRenderedListHandler.SelectedIndex;
			if (sel < this.topIndex)
			{
				this.ScrollTo(sel);
			}
			else if (sel >= this.topIndex + this.VisibleRows)
			{
				this.ScrollTo(sel - this.VisibleRows + 1);
			}
			else
			{
				this.ScrollTo(this.topIndex);
			}
		}

		private bool MoveSelection(int delta)
		{
			int index = this.ItemCount == 0 ? -1 : this.SupportRenderedListHandler.SelectedIndex + delta;
			if (index < 0 || index >= this.ItemCount)
			{
				return false;
			}
			this.SupportRenderedListHandler.SelectedIndex = index;
			this.EnsureSelectionVisible();
			return true;
		}

		private int HitTest(int y)
		{
			int index = this.topIndex + y / this.RowHeight;
			return y >= 0 && index < this.ItemCount ? index : -1;
		}

		private void RaiseSelected(int index)
		{
			if (this.ListItemSelected != null)
			{
				this.ListItemSelected(this, new RenderedListEventArgs(this.SupportRenderedListHandler.GetItem(index)));
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			this.pressedIndex = this.HitTest(e.Y);
			if (this.pressedIndex >= 0)
			{
				this.SupportRenderedListHandler.SelectedIndex = this.pressedIndex;
				this.Invalidate();
			}
			base.OnMouseDown(e);
		}

		/// <summary>A tap chooses the row when it is released on the row it was pressed on.</summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			int index = this.pressedIndex;
			this.pressedIndex = -1;
			base.OnMouseUp(e);
			if (index >= 0 && this.HitTest(e.Y) == index)
			{
				this.RaiseSelected(index);
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			this.ScrollTo(this.topIndex - Math.Sign(e.Delta));
			base.OnMouseWheel(e);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			this.memGraphics.CreateDoubleBuffer(e.Graphics, this.ClientSize.Width, this.ClientSize.Height);
			Graphics g = this.memGraphics.CanDoubleBuffer() ? this.memGraphics.g : e.Graphics;
			g.FillRectangle(Constants.WhiteBrush, this.ClientRectangle);
			BaseListHandler handler = this.SupportRenderedListHandler;
			if (handler != null)
			{
				int count = handler.Count;
				this.topIndex = Math.Max(0, Math.Min(this.topIndex, count - this.VisibleRows));
				int rows = Math.Max(1, Math.Min(count - this.topIndex, this.VisibleRows + 1));
				for (int i = 0; i < rows; i++)
				{
					int ndx = this.topIndex + i;
					Rectangle rc = new Rectangle(0, i * this.RowHeight, this.ClientSize.Width, this.RowHeight);
					if (count > 0 && ndx == handler.SelectedIndex)
					{
						g.FillRectangle(this.bHasFocus ? FocusBrush : SelectBrush, rc);
					}
					handler.DrawItem(g, rc, ndx);
				}
			}
			if (this.memGraphics.CanDoubleBuffer())
			{
				this.memGraphics.Render(e.Graphics);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (this.memGraphics != null)
			{
				this.memGraphics.Dispose();
				this.memGraphics = null;
			}
			base.Dispose(disposing);
		}

		#region ISupportTabbing
		public bool MoveUp()
		{
			return this.MoveSelection(-1);
		}

		public bool MoveDown()
		{
			return this.MoveSelection(1);
		}

		public bool MoveLeft(bool bRocker)
		{
			return false;
		}

		public bool MoveRight(bool bRocker)
		{
			return false;
		}

		/// <summary>Raises ListItemSelected for the selected row (not for an empty list).</summary>
		public bool Action()
		{
			if (this.ItemCount == 0)
			{
				return false;
			}
			this.RaiseSelected(this.SupportRenderedListHandler.SelectedIndex);
			return true;
		}

		public bool SetFocus()
		{
			this.bHasFocus = true;
			this.Invalidate();
			return true;
		}

		public bool LoseFocus()
		{
			this.bHasFocus = false;
			this.Invalidate();
			return true;
		}

		public bool HandleKey(KeyEventArgs e)
		{
			return false;
		}
		#endregion
	}
}
