using System;
using System.Collections.Generic;
using System.Drawing;
using PEXShared.Navigation;

namespace PEXShared.Miscellaneous
{
	/// <summary>
	/// Word-wrapping text helpers: counting lines, drawing wrapped text, and drawing it with links.
	/// </summary>
	public static partial class Utility
	{
		private static readonly StringFormat WrapFormat = CreateWrapFormat();

		/// <summary>The number of lines text takes when wrapped to width ('\n' starts a line).</summary>
		public static int CalcLinesRequiredForString(Graphics g, Font font, string text, int width)
		{
			return LayoutText(g, text, new Rectangle(0, 0, width, 1), font, null, null, null, null);
		}

		/// <summary>
		/// Draws text word-wrapped in black from rc.Y, rc.Height a line; returns the Y below it.
		/// </summary>
		public static int WrapString(Graphics g, string text, Rectangle rc, Font font)
		{
			return rc.Y + rc.Height * LayoutText(g, text, Inset(rc), font, Constants.BlackBrush, null, null, null);
		}

		/// <summary>
		/// Like WrapString, but http:// and https:// words are drawn in urlFont/urlBrush and each
		/// gets a UrlInfo (drawn rectangle and address) added to urls. Returns the Y below the text.
		/// </summary>
		public static int WrapStringWithUrls(Graphics g, string text, Rectangle rc, Font font, Brush textBrush, Font urlFont, SolidBrush urlBrush, ref List<UrlInfo> urls)
		{
			return rc.Y + rc.Height * LayoutText(g, text, Inset(rc), font, textBrush, urlFont, urlBrush, urls);
		}

		private static StringFormat CreateWrapFormat()
		{
			StringFormat sf = (StringFormat)StringFormat.GenericTypographic.Clone();
			sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
			return sf;
		}

		// Text is wrapped 2 px inside the rectangle on both sides.
		private static Rectangle Inset(Rectangle rc)
		{
			rc.Inflate(-2, 0);
			return rc;
		}

		private static float MeasureWord(Graphics g, string s, Font font)
		{
			return g.MeasureString(s, font, PointF.Empty, WrapFormat).Width;
		}

		/// <summary>
		/// Lays the text out word by word (drawing it when brush is set) and returns the line count.
		/// A word wider than the whole line is cut between characters.
		/// </summary>
		private static int LayoutText(Graphics g, string text, Rectangle rc, Font font, Brush brush, Font urlFont, Brush urlBrush, List<UrlInfo> urls)
		{
			int nLines = 0;
			float space = MeasureWord(g, " ", font);
			foreach (string para in (text ?? string.Empty).Replace("\r", string.Empty).Split('\n'))
			{
				float x = rc.X;
				int y = rc.Y + nLines * rc.Height;
				nLines++;
				foreach (string word in para.Split(' ', '\t'))
				{
					if (word.Length == 0)
					{
						continue;
					}
					bool bUrl = urlFont != null && (word.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || word.StartsWith("https://", StringComparison.OrdinalIgnoreCase));
					Font f = bUrl ? urlFont : font;
					Rectangle rcLink = Rectangle.Empty;
					float gap = x > rc.X ? space : 0;
					string rest = word;
					while (rest.Length > 0)
					{
						float w = MeasureWord(g, rest, f);
						if (x > rc.X && x + gap + w > rc.Right)
						{
							nLines++;
							y += rc.Height;
							x = rc.X;
							gap = 0;
							continue;
						}
						string piece = rest;
						if (w > rc.Width)
						{
							int n = rest.Length - 1;
							while (n > 1 && MeasureWord(g, rest.Substring(0, n), f) > rc.Width)
							{
								n--;
							}
							piece = rest.Substring(0, Math.Max(1, n));
							w = MeasureWord(g, piece, f);
						}
						x += gap;
						if (brush != null)
						{
							g.DrawString(piece, f, bUrl ? urlBrush : brush, x, y, WrapFormat);
						}
						Rectangle rcPiece = new Rectangle((int)x, y, Math.Min((int)Math.Ceiling(w), rc.Right - (int)x), rc.Height);
						rcLink = rcLink.IsEmpty ? rcPiece : Rectangle.Union(rcLink, rcPiece);
						x += w;
						gap = 0;
						rest = rest.Substring(piece.Length);
						if (rest.Length > 0)
						{
							nLines++;
							y += rc.Height;
							x = rc.X;
						}
					}
					if (bUrl && urls != null)
					{
						UrlInfo info = new UrlInfo();
						info.rc = rcLink;
						info.Url = word.TrimEnd('.', ',', ';', ':', '!', '?', ')');
						urls.Add(info);
					}
				}
			}
			return nLines;
		}
	}
}
