using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DraroDor.Forms;
using PEXShared.Data;
using PEXShared.Miscellaneous;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DraroDor.Tests
{
	/// <summary>
	/// Runs DraroDor as its own Main starts it, on a UI thread of its own, against the content
	/// server stand-in (a copy of stubs/server), and answers the modal forms it shows.
	/// </summary>
	internal sealed class App : IDisposable
	{
		public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
		public static readonly string Served = Path.Combine(Path.GetTempPath(), "drarodor-served-" + Process.GetCurrentProcess().Id);
		private static Process server;
		private static readonly System.Collections.Concurrent.BlockingCollection<Action> uiWork = new System.Collections.Concurrent.BlockingCollection<Action>();
		private static Thread ui;

		private readonly ManualResetEvent ended = new ManualResetEvent(false);
		private readonly List<KeyValuePair<Func<Form, bool>, Action<Form>>> rules = new List<KeyValuePair<Func<Form, bool>, Action<Form>>>();
		private readonly HashSet<Form> handled = new HashSet<Form>();
		public readonly List<string> Messages = new List<string>();

		public MainForm Main { get { return MainForm.Instance; } }

		/// <summary>
		/// Starts the program. Fresh: no caches, settings or outbox from an earlier run, and the
		/// served files as in stubs/server; prepare runs before Main.
		/// </summary>
		public static App Start(bool bFresh = true, Action prepare = null)
		{
			StartServer(bFresh);
			ResetStatics();
			if (bFresh)
			{
				foreach (string dir in new[] { "cache", "outbox", "upgrades" })
				{
					if (Directory.Exists(Path.Combine(Bin, dir))) Directory.Delete(Path.Combine(Bin, dir), true);
				}
			}
			App app = new App();
			if (prepare != null) prepare();
			MainForm old = MainForm.Instance;
			if (ui == null)
			{
				// One UI thread for every run, as a process of the program has: Mono's Windows
				// Forms marshals to the first UI thread only.
				ui = new Thread(() => { foreach (Action run in uiWork.GetConsumingEnumerable()) run(); });
				ui.IsBackground = true;
				ui.Start();
			}
			uiWork.Add(app.Run);
			app.Until(() => MainForm.Instance != old && MainForm.Instance.IsHandleCreated && (bool)Field(MainForm.Instance, "bMainFormLoaded") || app.ended.WaitOne(0), 30000);
			return app;
		}

		private void Run()
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 50;
			timer.Tick += this.Answer;
			timer.Start();
			try
			{
				typeof(MainForm).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
			}
			finally
			{
				timer.Dispose();
				this.ended.Set();
			}
		}

		/// <summary>
		/// Hands the next open form that a rule matches to that rule, posted so that a modal
		/// form the rule opens is answered in turn.
		/// </summary>
		private void Answer(object sender, EventArgs e)
		{
			foreach (Form form in Application.OpenForms.Cast<Form>().Reverse().ToList())
			{
				if (form is MainForm || !form.Visible || this.handled.Contains(form)) continue;
				KeyValuePair<Func<Form, bool>, Action<Form>> rule;
				lock (this.rules)
				{
					rule = this.rules.FirstOrDefault(r => r.Key(form));
					if (rule.Key == null) continue;
					this.rules.Remove(rule);
				}
				this.handled.Add(form);
				form.BeginInvoke(rule.Value, form);
				return;
			}
		}

		public void OnForm(Func<Form, bool> match, Action<Form> act)
		{
			lock (this.rules) this.rules.Add(new KeyValuePair<Func<Form, bool>, Action<Form>>(match, act));
		}

		public void OnForm(string name, Action<Form> act)
		{
			OnForm(f => f.Name == name, act);
		}

		/// <summary>
		/// The next message box: its text is kept in Messages and the named button pressed.
		/// </summary>
		public void OnMessage(string button = "OK")
		{
			OnForm(f => f.GetType().Name == "MessageBoxForm", f =>
			{
				lock (this.Messages) this.Messages.Add((string)Field(f, "msgbox_text"));
				((Button[])Field(f, "buttons")).First(b => b != null && b.Text.Replace("&", "") == button).PerformClick();
			});
		}

		public void WaitAnswered(int ms = 20000)
		{
			Until(() => { lock (this.rules) return this.rules.Count == 0; }, ms);
			Assert.True(this.rules.Count == 0, "a form the test expected was not shown");
		}

		public string LastMessage
		{
			get { lock (this.Messages) return this.Messages.LastOrDefault(); }
		}

		/// <summary>
		/// Runs on the UI thread and waits for it (use Post for what opens a modal form).
		/// </summary>
		public T Do<T>(Func<T> f)
		{
			return (T)Main.Invoke(f);
		}

		public void Do(Action a)
		{
			Main.Invoke(a);
		}

		public void Post(Action a)
		{
			Main.BeginInvoke(a);
		}

		public void Until(Func<bool> condition, int ms = 20000)
		{
			Stopwatch sw = Stopwatch.StartNew();
			while (!condition() && sw.ElapsedMilliseconds < ms) Thread.Sleep(50);
		}

		public bool Updating
		{
			get { return Do(() => Field(Main, "ProxyControl") != null); }
		}

		public void WaitUpdated()
		{
			Until(() => !Updating, 30000);
			Assert.False(Updating, "the update did not end");
		}

		public bool Exited(int ms = 20000)
		{
			return this.ended.WaitOne(ms);
		}

		public void Dispose()
		{
			if (!this.ended.WaitOne(0))
			{
				OnMessage("Yes");
				Post(() => Main.Close());
				this.ended.WaitOne(20000);
			}
		}

		/// <summary>
		/// A private field of the program's code, by name.
		/// </summary>
		public static object Field(object o, string name)
		{
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (f != null) return f.GetValue(o);
				PropertyInfo p = t.GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (p != null) return p.GetValue(o);
			}
			throw new MissingMemberException(o.GetType().Name, name);
		}

		/// <summary>
		/// The lines a ticker was given.
		/// </summary>
		public static List<PEXShared.Interfaces.ISupportGetTickerText> Lines(object ticker)
		{
			return (List<PEXShared.Interfaces.ISupportGetTickerText>)Field(ticker, "items");
		}

		public static void Call(object o, string method, params object[] args)
		{
			o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
		}

		public void Click(string menuItem)
		{
			Post(() => ((MenuItem)Field(Main, menuItem)).PerformClick());
		}

		public static string[] Outbox(string kind)
		{
			string dir = Path.Combine(Bin, "outbox");
			return Directory.Exists(dir) ? Directory.GetFiles(dir, "*-" + kind + ".txt").OrderBy(f => f).Select(File.ReadAllText).ToArray() : new string[0];
		}

		/// <summary>
		/// One run of the program per process is what the program expects: the statics of the
		/// previous run are dropped before the next.
		/// </summary>
		private static void ResetStatics()
		{
			typeof(ExpressSettings).GetField("_Instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			foreach (Type t in typeof(ExpressSettings).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters && t.GetMethod("Unload", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy) != null))
			{
				t.GetMethod("Unload", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy).Invoke(null, null);
			}
			typeof(BaseStrings).GetField("LocaleChanged", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			typeof(Microsoft.WindowsCE.Forms.MobileDevice).GetField("hibernate", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		}

		/// <summary>
		/// Serves a fresh copy of stubs/server on a free loopback port, named to the program in
		/// place of the properties file's server.
		/// </summary>
		private static void StartServer(bool bFresh)
		{
			if (server == null || bFresh)
			{
				if (Directory.Exists(Served)) Directory.Delete(Served, true);
				CopyDir(Path.Combine(Bin, "..", "stubs", "server"), Served);
			}
			if (server != null) return;
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			// The server ends when this process's end closes its standard input.
			server = Process.Start(new ProcessStartInfo("sh", "-c \"python3 -m http.server --bind 127.0.0.1 " + port + " --directory " + Served + " >/dev/null 2>&1 & read x; kill $!\"") { UseShellExecute = false, RedirectStandardInput = true });
			Configuration.GetProperty("serverurl");
			((IDictionary)typeof(Configuration).GetField("properties", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))["serverurl"] = "http://127.0.0.1:" + port + "/";
			for (int i = 0; i < 100; i++)
			{
				try { using (new TcpClient("127.0.0.1", port)) return; }
				catch (SocketException) { Thread.Sleep(100); }
			}
		}

		public static void StopServer()
		{
			if (server != null)
			{
				server.StandardInput.Close();
				server.WaitForExit();
				server = null;
			}
		}

		private static void CopyDir(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
			foreach (string d in Directory.GetDirectories(from)) CopyDir(d, Path.Combine(to, Path.GetFileName(d)));
		}
	}
}
