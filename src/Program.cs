/*
 * Entry point. It notes the start, passes the first argument to the splash-window setup, runs
 * MainForm until it closes, then stops the log manager.
 */
using System;
using System.Windows.Forms;
using PEXShared.Data;
using PEXShared.Miscellaneous;
using PEXShared.util.logging;

namespace DraroDor
{
	/// <summary>
	/// The main entry point for the DraroDor application.
	/// </summary>
	static class Program
	{
		[MTAThread]
		static void Main(string[] args)
		{
			PEXShared.Debug.Profiler.AddItem("started app");
			Logger.@global.info("DraroDor.Program.Main() started");
			if (args.Length > 0)
			{
				Utility.SetSplashFormHwnd(args[0]);
			}
			Application.Run(new Forms.MainForm());
			Logger.@global.info("Stopping Logger");
			LogManager.getLogManager().Stop();
		}
	}
}
