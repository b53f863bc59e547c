using System.Drawing;

namespace PEXShared.Miscellaneous
{
	/// <summary>
	/// Shared fonts, brushes and pens, the program version and the memory-trace switch.
	/// </summary>
	public static class Constants
	{
		public static readonly Brush WhiteBrush = new SolidBrush(Color.White);
		public static readonly Brush BlackBrush = new SolidBrush(Color.Black);
		public static readonly SolidBrush BlueBrush = new SolidBrush(Color.Blue);
		public static readonly Pen SeparatorLinePen = new Pen(Color.FromArgb(192, 192, 192));

		public static readonly Font FontNormal = new Font(FontFamily.GenericSansSerif, 9, FontStyle.Regular);
		public static readonly Font FontBold = new Font(FontFamily.GenericSansSerif, 9, FontStyle.Bold);
		public static readonly Font FontItalic = new Font(FontFamily.GenericSansSerif, 9, FontStyle.Italic);
		public static readonly Font FontBoldItalic = new Font(FontFamily.GenericSansSerif, 9, FontStyle.Bold | FontStyle.Italic);
		public static readonly Font FontNormalUnderline = new Font(FontFamily.GenericSansSerif, 9, FontStyle.Underline);

		public static readonly int FontBoldHeight = FontBold.Height;
		public static readonly int FontNormalHeight = FontNormal.Height;

		/// <summary>
		/// The version of this build, the same for the program and its shared library.
		/// </summary>
		public static readonly string CurrentVersion = typeof(Constants).Assembly.GetName().Version.ToString();

		/// <summary>
		/// The memory trace runs when the properties file names its interval.
		/// </summary>
		public static bool TraceMemory
		{
			get { return Configuration.GetProperty("tracememoryinterval") != string.Empty; }
		}
	}
}
