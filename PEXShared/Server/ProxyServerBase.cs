using System;
using System.IO;
using System.Net;
using PEXShared.Miscellaneous;
using PEXShared.util.logging;

namespace PEXShared.Server
{
	/// <summary>
	/// HTTP requests to the content server: text GETs and file downloads, cancellable, with the
	/// outcome (Success) and the text of the last error (Failure).
	/// </summary>
	public class ProxyServerBase
	{
		private volatile WebRequest request;
		private volatile bool bCancelled;
		private volatile bool bSuccess;

		/// <summary>
		/// Set by ProxyServerProgressControl to show how far the request is (percent).
		/// </summary>
		internal Action<int> Progress;

		/// <summary>
		/// True: a failure is not shown to the user.
		/// </summary>
		public bool Silent { get; set; }

		/// <summary>
		/// True when the last request completed and was not cancelled.
		/// </summary>
		public bool Success
		{
			get { return this.bSuccess && !this.bCancelled; }
			protected set { this.bSuccess = value; }
		}

		/// <summary>
		/// The text of the last error, or null (also after a cancel).
		/// </summary>
		public string Failure { get; private set; }

		/// <summary>
		/// The text at a URL, or null when the request failed.
		/// </summary>
		public string Get(string url)
		{
			try
			{
				using (WebResponse response = this.Open(url))
				using (StreamReader reader = new StreamReader(response.GetResponseStream()))
				{
					return reader.ReadToEnd();
				}
			}
			catch (Exception e)
			{
				this.Fail(url, e);
				return null;
			}
		}

		/// <summary>
		/// Downloads a file, reporting progress in percent. Succeeds only for a whole, non-empty file.
		/// </summary>
		public bool Download(string remoteUrl, string localFile)
		{
			this.Success = false;
			try
			{
				using (WebResponse response = this.Open(remoteUrl))
				using (Stream input = response.GetResponseStream())
				using (FileStream output = File.Create(localFile))
				{
					long total = response.ContentLength;
					long done = 0;
					byte[] buffer = new byte[20480];
					Utility.ResetSleepTimer();
					for (int read; (read = input.Read(buffer, 0, buffer.Length)) > 0; )
					{
						output.Write(buffer, 0, read);
						done += read;
						Utility.ResetSleepTimer();
						if ((total > 0) && (this.Progress != null))
						{
							this.Progress((int)(done * 100 / total));
						}
					}
					this.Success = (done > 0) && ((total < 0) || (done == total));
				}
			}
			catch (Exception e)
			{
				this.Fail(remoteUrl, e);
			}
			return this.Success;
		}

		/// <summary>
		/// Aborts the current request; the request then ends unsuccessfully.
		/// </summary>
		public void Cancel()
		{
			this.bCancelled = true;
			this.Failure = null;
			WebRequest current = this.request;
			if (current != null)
			{
				current.Abort();
			}
		}

		private WebResponse Open(string url)
		{
			this.request = WebRequest.Create(url);
			if (this.bCancelled)
			{
				throw new WebException(url, WebExceptionStatus.RequestCanceled);
			}
			return this.request.GetResponse();
		}

		private void Fail(string url, Exception e)
		{
			Logger.global.warning(url + ": " + e.Message);
			if (!this.bCancelled)
			{
				this.Failure = e.Message;
			}
		}
	}
}
