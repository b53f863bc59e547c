// Stand-in for the device shell's Process.Start(url), help viewer and SystemIdleTimerReset (Mono here cannot hand a URL to a browser): opened links and help pages are recorded in the outbox.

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

		// Keeps the device awake; this machine has no idle timer that a program resets.
		public static void ResetIdleTimer()
		{
		}
	}
}
