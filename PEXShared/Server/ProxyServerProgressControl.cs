using System;
using System.Threading;
using System.Windows.Forms;
using PEXShared.Data;
using PEXShared.Miscellaneous;
using PEXShared.Server.Supercall;

namespace PEXShared.Server
{
	/// <summary>
	/// A progress strip with a Cancel button that runs a server request on a worker thread and
	/// raises ProxyRequestCompleted on the UI thread when it ends.
	/// </summary>
	public class ProxyServerProgressControl : Control
	{
		public enum ProxyTypes { Supercall, Upgrade }

		private readonly ProgressBar progressBar = new ProgressBar();
		private readonly Button cancelButton = new Button();
		private readonly SynchronizationContext context;
		private readonly Control owner;
		private readonly ProxyTypes type;
		private Thread worker;
		private int finished;
		private string remoteFile;

		public event ProxyRequestCompleted ProxyRequestCompleted;
		public event ProxyRequestCancelled ProxyRequestCancelled;

		/// <summary>
		/// Starts a supercall at once.
		/// </summary>
		public ProxyServerProgressControl(Control owner, ProxyServerBase server)
			: this(owner, server, true, ProxyTypes.Supercall)
		{
		}

		/// <summary>
		/// A request of the given type, started now when bStart is true, else by StartThread().
		/// </summary>
		public ProxyServerProgressControl(Control owner, ProxyServerBase server, bool bStart, ProxyTypes type)
		{
			this.owner = owner;
			this.ProxyServer = server;
			this.type = type;
			this.context = SynchronizationContext.Current ?? new WindowsFormsSynchronizationContext();
			this.Height = Configuration.ScaleY(24);
			this.progressBar.Dock = DockStyle.Fill;
			this.cancelButton.Dock = DockStyle.Right;
			this.cancelButton.Text = SharedStrings.Cancel;
			this.cancelButton.Click += new EventHandler(this.CancelButton_Click);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.cancelButton);
			server.Progress = this.ShowProgress;
			if (bStart)
			{
				this.StartThread();
			}
		}

		public ProxyServerBase ProxyServer { get; private set; }

		public string LocalFile { get; set; }

		public string RemoteFile
		{
			set { this.remoteFile = value; }
		}

		/// <summary>
		/// False while a child form covers the owner: the strip is hidden, the request goes on.
		/// </summary>
		public bool ParentVisible
		{
			set { this.Visible = value; }
		}

		public void StartThread()
		{
			if (this.worker == null)
			{
				this.worker = new Thread(new ThreadStart(this.Run));
				this.worker.IsBackground = true;
				this.worker.Start();
			}
		}

		/// <summary>
		/// Stops the request; the worker then completes it unsuccessfully.
		/// </summary>
		public void CancelRequest()
		{
			this.ProxyServer.Cancel();
		}

		private void Run()
		{
			if (this.type == ProxyTypes.Upgrade)
			{
				this.ProxyServer.Download(this.remoteFile, this.LocalFile);
			}
			else
			{
				((SupercallProxyServer)this.ProxyServer).Process();
			}
			this.context.Post(delegate { this.Complete(); }, null);
		}

		private void ShowProgress(int percent)
		{
			this.context.Post(delegate
			{
				if (!this.IsDisposed)
				{
					this.progressBar.Value = Math.Max(0, Math.Min(100, percent));
				}
			}, null);
		}

		private void Complete()
		{
			if (Interlocked.Exchange(ref this.finished, 1) != 0)
			{
				return;
			}
			if (!this.ProxyServer.Success && !this.ProxyServer.Silent && (this.ProxyServer.Failure != null))
			{
				MessageBox.Show(this.owner, this.ProxyServer.Failure, SharedStrings.AppName);
			}
			if (this.ProxyRequestCompleted != null)
			{
				this.ProxyRequestCompleted(this);
			}
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			if (this.ProxyRequestCancelled == null)
			{
				this.CancelRequest();
			}
			else if (Interlocked.Exchange(ref this.finished, 1) == 0)
			{
				this.ProxyServer.Cancel();
				this.ProxyRequestCancelled(this);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Disposed before its end, the request is dropped without events.
			if (Interlocked.Exchange(ref this.finished, 1) == 0)
			{
				this.ProxyServer.Cancel();
			}
			base.Dispose(disposing);
		}
	}
}
