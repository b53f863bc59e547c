using System.Drawing;

namespace PEXShared.Miscellaneous
{
	/// <summary>
	/// Off-screen back buffer for flicker-free painting: draw on g, then Render onto the screen.
	/// </summary>
	public class DBGraphics
	{
		/// <summary>The back buffer's Graphics; null while there is no buffer.</summary>
		public Graphics g;
		private Bitmap bmp;

		/// <summary>
		/// Keeps the back buffer when it already has this size, otherwise makes a new one.
		/// </summary>
		public void CreateDoubleBuffer(Graphics target, int width, int height)
		{
			if (this.bmp != null && this.bmp.Width == width && this.bmp.Height == height)
			{
				return;
			}
			this.Dispose();
			if (width > 0 && height > 0)
			{
				this.bmp = new Bitmap(width, height);
				this.g = Graphics.FromImage(this.bmp);
			}
		}

		public bool CanDoubleBuffer()
		{
			return this.g != null;
		}

		/// <summary>Copies the back buffer onto target at its origin.</summary>
		public void Render(Graphics target)
		{
			if (this.bmp != null)
			{
				target.DrawImageUnscaled(this.bmp, 0, 0);
			}
		}

		/// <summary>Frees the buffer; calling it again does nothing.</summary>
		public void Dispose()
		{
			Graphics oldG = this.g;
			Bitmap oldBmp = this.bmp;
			this.g = null;
			this.bmp = null;
			if (oldG != null)
			{
				oldG.Dispose();
			}
			if (oldBmp != null)
			{
				oldBmp.Dispose();
			}
		}
	}
}
