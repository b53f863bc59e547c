// Stand-in for the device shell's Process.Start(url), help viewer and SystemIdleTimerReset (Mono here cannot hand a URL to a browser): opened links and help pages are recorded in the outbox; the idle timer is the X display's screen saver.
using System;
using System.Runtime.InteropServices;

namespace DeviceShell
{
	/// <summary>
	/// The device shell: opens links, files and help pages, and keeps the device awake.
	/// </summary>
	public static class Shell
	{
		// Outbox kind "open", the link or file as recipient.
		public static void Open(string target)
		{
			Outbox.Write("open", target, "");
		}

		// Outbox kind "help", the help page's path as recipient.
		public static void OpenHelp(string path)
		{
			Outbox.Write("help", path, "");
		}

		// Keeps the device awake: the X display's screen saver timer starts again.
		public static void ResetIdleTimer()
		{
			IntPtr display = XOpenDisplay(IntPtr.Zero);
			if (display != IntPtr.Zero)
			{
				XResetScreenSaver(display);
				XCloseDisplay(display);
			}
		}

		[DllImport("libX11")]
		private static extern IntPtr XOpenDisplay(IntPtr name);

		[DllImport("libX11")]
		private static extern int XResetScreenSaver(IntPtr display);

		[DllImport("libX11")]
		private static extern int XCloseDisplay(IntPtr display);
	}
}
