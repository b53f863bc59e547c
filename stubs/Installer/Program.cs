// Stand-in for the device's installer: the upgrade package the content server stand-in serves; run from <program folder>/upgrades/, it records that it ran in <program folder>/outbox and ends.
using System;
using System.IO;

namespace DraroDorSetup
{
	/// <summary>
	/// The upgrade package: appends one line to outbox/&lt;yyyyMMdd-HHmmss-fff&gt;-install.txt beside its own folder.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			string exe = typeof(Program).Assembly.Location;
			string outbox = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(exe)), "outbox");
			Directory.CreateDirectory(outbox);
			string file = Path.Combine(outbox, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-install.txt");
			File.AppendAllText(file, "installed " + exe + " at " + DateTime.Now.ToString("s") + Environment.NewLine);
			return 0;
		}
	}
}
