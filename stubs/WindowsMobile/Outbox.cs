// Stand-in for the device's outgoing channels (no phone here; Mono cannot hand a URL to a browser): sent messages, dialled numbers, opened links become files in <program folder>/outbox.
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace DeviceShell
{
	/// <summary>
	/// The outbox folder: one UTF-8 file per message, call or opened link.
	/// </summary>
	public static class Outbox
	{
		private static int count;

		public static string Folder
		{
			get
			{
				string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "outbox");
				Directory.CreateDirectory(folder);
				return folder;
			}
		}

		// Writes <yyyyMMdd-HHmmss-fff>-<n>-<kind>.txt: "To: <to>", a blank line, the text. Returns its path.
		public static string Write(string kind, string to, string text)
		{
			string name = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + Interlocked.Increment(ref count) + "-" + kind + ".txt";
			string path = Path.Combine(Folder, name);
			File.WriteAllText(path, "To: " + to + "\n\n" + text, new UTF8Encoding(false));
			return path;
		}
	}
}
