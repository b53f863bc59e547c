using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PEXShared.Interfaces;
using PEXShared.Miscellaneous;

namespace PEXShared.Controls
{
	/// <summary>
	/// One-line ticker: shows one message of its list at a time and, while started, moves on to
	/// the next every 3 seconds, wrapping around.
	/// </summary>
	public class VerticalTickerControl : Control, ISupportTabbing
	{
		private static readonly Pen FocusPen = new Pen(TuxedoCommandBar.FocusColor);
		private static readonly StringFormat TextFormat = new StringFormat(StringFormatFlags.NoWrap) { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };

		public event EventTickerClicked EventTickerClicked;
		public event EventTickerChanged EventTickerChanged;

		private List<ISupportGetTickerText> items = new List<ISupportGetTickerText>();
		private DBGraphics memGraphics = new DBGraphics();
		private Timer timer = new Timer();
		private int currentIndex;
		private string text = string.Empty;
		private bool bHasFocus;

		public VerticalTickerControl()
		{
			this.ResizeRedraw = true;
			this.Height = TickerHeight;
			// Hidden until its owner has messages for it (AlertsForm leaves it so when ads are off).
			this.Visible = false;
			this.timer.Interval = 3000;
			this.timer.Tick += this.Timer_Tick;
		}

		/// <summary>The height of the ticker line.</summary>
		public static int TickerHeight
		{
			get { return Constants.FontBoldHeight + 6; }
		}

		/// <summary>
		/// Replaces the messages. bReset starts from the first one; otherwise the position is kept
		/// while it is still inside the new list.
		/// </summary>
		public void LoadMessageList(List<ISupportGetTickerText> list, bool bReset)
		{
			this.items = new List<ISupportGetTickerText>(list);
			if (bReset || this.currentIndex >= this.items.Count)
			{
				this.currentIndex = 0;
			}
			this.ShowCurrent();
		}

		public void Start()
		{
			this.timer.Enabled = true;
		}

		public void Stop()
		{
			this.timer.Enabled = false;
		}

		/// <summary>Reads the current message's text again (after a language change).</summary>
		public void LocalizeControl()
		{
			this.text = this.items.Count > 0 ? this.items[this.currentIndex].GetTickerText() : string.Empty;
			this.Invalidate();
		}

		/// <summary>Shows the next message, after the last one the first.</summary>
		internal void Advance()
		{
			if (this.items.Count > 1)
			{
				this.currentIndex = (this.currentIndex + 1) % this.items.Count;
				this.ShowCurrent();
			}
		}

		private void Timer_Tick(object sender, System.EventArgs e)
		{
			if (this.Visible)
			{
				this.Advance();
			}
		}

		private void ShowCurrent()
		{
			this.LocalizeControl();
			if (this.items.Count > 0 && this.EventTickerChanged != null)
			{
				this.EventTickerChanged(this, this.items[this.currentIndex].GetItemKey());
			}
		}

		private bool Step(int delta)
		{
			int index = this.currentIndex + delta;
			if (index < 0 || index >= this.items.Count)
			{
				return false;
			}
			this.currentIndex = index;
			if (this.timer.Enabled)
			{
				// a message chosen by hand stays for a full period
				this.timer.Stop();
				this.timer.Start();
			}
			this.ShowCurrent();
			return true;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button == MouseButtons.Left && this.ClientRectangle.Contains(e.X, e.Y))
			{
				this.Action();
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			this.memGraphics.CreateDoubleBuffer(e.Graphics, this.ClientSize.Width, this.ClientSize.Height);
			Graphics g = this.memGraphics.CanDoubleBuffer() ? this.memGraphics.g : e.Graphics;
			Rectangle rc = this.ClientRectangle;
			g.FillRectangle(Constants.WhiteBrush, rc);
			g.DrawLine(Constants.SeparatorLinePen, 0, rc.Bottom - 1, rc.Right, rc.Bottom - 1);
			if (this.bHasFocus)
			{
				g.DrawRectangle(FocusPen, 1, 1, rc.Width - 3, rc.Height - 3);
			}
			rc.Inflate(-4, 0);
			g.DrawString(this.text, Constants.FontBold, Constants.BlackBrush, rc, TextFormat);
			if (this.memGraphics.CanDoubleBuffer())
			{
				this.memGraphics.Render(e.Graphics);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.timer.Dispose();
			}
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
			return this.Step(-1);
		}

		public bool MoveRight(bool bRocker)
		{
			return this.Step(1);
		}

		/// <summary>Raises EventTickerClicked with the current message's key.</summary>
		public bool Action()
		{
			if (this.items.Count == 0)
			{
				return false;
			}
			if (this.EventTickerClicked != null)
			{
				this.EventTickerClicked(this, this.items[this.currentIndex].GetItemKey());
			}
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
