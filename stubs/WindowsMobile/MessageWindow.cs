// Stand-in for the Windows Mobile SDK's Microsoft.WindowsCE.Forms.MessageWindow (this machine has no phone): messages reach WndProc on the creating thread; another process drops a file "<msg> <wparam> <lparam>" in <program folder>/msgwnd/<Text>/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Microsoft.WindowsCE.Forms
{
	/// <summary>
	/// A window without a screen that receives messages in WndProc; other programs reach it by its text.
	/// </summary>
	public class MessageWindow
	{
		private static readonly List<MessageWindow> windows = new List<MessageWindow>();
		private static int lastHandle;

		private readonly SynchronizationContext context;
		private readonly IntPtr hwnd;
		private string text = "";
		private FileSystemWatcher watcher;

		public MessageWindow()
		{
			this.context = SynchronizationContext.Current ?? new SynchronizationContext();
			this.hwnd = new IntPtr(Interlocked.Increment(ref lastHandle));
			lock (windows)
			{
				windows.Add(this);
			}
		}

		// The newest window with a text is the one watching its folder.
		public string Text
		{
			get { return this.text; }
			set
			{
				lock (windows)
				{
					this.text = value ?? "";
					foreach (MessageWindow w in windows)
					{
						if (w == this || w.text == this.text)
						{
							w.StopWatching();
						}
					}
					if (this.text.Length > 0)
					{
						string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "msgwnd", this.text);
						Directory.CreateDirectory(folder);
						this.watcher = new FileSystemWatcher(folder);
						this.watcher.Created += this.OnFileDropped;
						this.watcher.Changed += this.OnFileDropped;
						this.watcher.Renamed += this.OnFileDropped;
						this.watcher.EnableRaisingEvents = true;
					}
				}
			}
		}

		protected virtual void WndProc(ref Message m)
		{
			// A message nobody handled needs nothing more.
		}

		public static void PostMessage(ref Message m)
		{
			IntPtr hwnd = m.HWnd;
			MessageWindow w;
			lock (windows)
			{
				w = windows.Find(x => x.hwnd == hwnd);
			}
			if (w == null)
			{
				return;
			}
			Message copy = m;
			w.context.Post(delegate { w.WndProc(ref copy); }, null);
		}

		private void StopWatching()
		{
			if (this.watcher != null)
			{
				this.watcher.Dispose();
				this.watcher = null;
			}
		}

		private void OnFileDropped(object sender, FileSystemEventArgs e)
		{
			int msg;
			long wparam, lparam;
			lock (windows)
			{
				try
				{
					string[] parts = File.ReadAllText(e.FullPath).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
					if (parts.Length != 3 || !int.TryParse(parts[0], out msg) || !long.TryParse(parts[1], out wparam) || !long.TryParse(parts[2], out lparam))
					{
						return; // not all written yet: a later event comes
					}
					File.Delete(e.FullPath);
				}
				catch (IOException)
				{
					return; // an earlier event took the file
				}
			}
			Message m = Message.Create(this.hwnd, msg, new IntPtr(wparam), new IntPtr(lparam));
			PostMessage(ref m);
		}
	}
}
