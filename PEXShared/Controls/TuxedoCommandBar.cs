using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PEXShared.Interfaces;
using PEXShared.Miscellaneous;

namespace PEXShared.Controls
{
	/// <summary>
	/// Bottom bar of text buttons of equal width, in the order added; the selected one is framed
	/// while the bar has the focus.
	/// </summary>
	public class TuxedoCommandBar : Control, ISupportTabbing
	{
		internal static readonly Color FocusColor = Color.FromArgb(11, 28, 112);
		private static readonly Pen FocusPen = new Pen(FocusColor);
		private static readonly StringFormat CenterFormat = new StringFormat(StringFormatFlags.NoWrap) { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };

		public event CommandBarItemClicked CommandBarItemClicked;

		private List<TuxedoCommandBarItem> items = new List<TuxedoCommandBarItem>();
		private DBGraphics memGraphics = new DBGraphics();
		private int selectedIndex;
		private int pressedIndex = -1;
		private bool bHasFocus;

		public TuxedoCommandBar()
		{
			this.ResizeRedraw = true;
			this.Height = Constants.FontBoldHeight + 8;
		}

		public int Count
		{
			get { return this.items.Count; }
		}

		public void Clear()
		{
			this.items.Clear();
			this.selectedIndex = 0;
			this.Invalidate();
		}

		public void AddItem(TuxedoCommandBarItem item)
		{
			this.items.Add(item);
			this.Invalidate();
		}

		public TuxedoCommandBarItem GetItem(int index)
		{
			return this.items[index];
		}

		public void SetSelectedIndexToStart()
		{
			this.selectedIndex = 0;
			this.Invalidate();
		}

		public void SetSelectedIndexToEnd()
		{
			this.selectedIndex = System.Math.Max(0, this.items.Count - 1);
			this.Invalidate();
		}

		private void RaiseClicked(int index)
		{
			if (this.CommandBarItemClicked != null)
			{
				this.CommandBarItemClicked(this, new TuxedoCommandBarEventArgs(this.items[index]));
			}
		}

		private Rectangle GetItemRect(int index)
		{
			int w = this.ClientSize.Width / this.items.Count;
			int x = index * w;
			if (index == this.items.Count - 1)
			{
				w = this.ClientSize.Width - x;
			}
			return new Rectangle(x, 1, w, this.ClientSize.Height - 1);
		}

		private int HitTest(int x, int y)
		{
			for (int i = 0; i < this.items.Count; i++)
			{
				if (this.GetItemRect(i).Contains(x, y))
				{
					return i;
				}
			}
			return -1;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			this.pressedIndex = this.HitTest(e.X, e.Y);
			if (this.pressedIndex >= 0)
			{
				this.selectedIndex = this.pressedIndex;
				this.Invalidate();
			}
			base.OnMouseDown(e);
		}

		/// <summary>A click fires when the button is released over the button it was pressed on.</summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			int index = this.pressedIndex;
			this.pressedIndex = -1;
			base.OnMouseUp(e);
			if (index >= 0 && index < this.items.Count && this.HitTest(e.X, e.Y) == index)
			{
				this.RaiseClicked(index);
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			this.memGraphics.CreateDoubleBuffer(e.Graphics, this.ClientSize.Width, this.ClientSize.Height);
			Graphics g = this.memGraphics.CanDoubleBuffer() ? this.memGraphics.g : e.Graphics;
			g.FillRectangle(Constants.WhiteBrush, this.ClientRectangle);
			g.DrawLine(Constants.SeparatorLinePen, 0, 0, this.ClientSize.Width, 0);
			for (int i = 0; i < this.items.Count; i++)
			{
				TuxedoCommandBarItem item = this.items[i];
				Rectangle rc = this.GetItemRect(i);
				if (i > 0)
				{
					g.DrawLine(Constants.SeparatorLinePen, rc.Left, rc.Top + 3, rc.Left, rc.Bottom - 4);
				}
				using (SolidBrush brush = new SolidBrush(item.UseTextColor ? item.TextColor : FocusColor))
				{
					g.DrawString(item.Text, Constants.FontBold, brush, rc, CenterFormat);
				}
				if (this.bHasFocus && i == this.selectedIndex)
				{
					g.DrawRectangle(FocusPen, rc.X + 2, rc.Y + 1, rc.Width - 5, rc.Height - 4);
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
			return false;
		}

		public bool MoveDown()
		{
			return false;
		}

		public bool MoveLeft(bool bRocker)
		{
			if (this.selectedIndex <= 0)
			{
				return false;
			}
			this.selectedIndex--;
			this.Invalidate();
			return true;
		}

		public bool MoveRight(bool bRocker)
		{
			if (this.selectedIndex >= this.items.Count - 1)
			{
				return false;
			}
			this.selectedIndex++;
			this.Invalidate();
			return true;
		}

		public bool Action()
		{
			if (this.selectedIndex >= this.items.Count)
			{
				return false;
			}
			this.RaiseClicked(this.selectedIndex);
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
