using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using DraroDor.Data;
using DraroDor.Forms;
using DraroDor.Upgrades;
using PEXShared.Data;
using PEXShared.Miscellaneous;
using Xunit;

namespace DraroDor.Tests
{
	/// <summary>
	/// Check for Upgrades, the upgrade prompt at start, the download and the installer stand-in.
	/// </summary>
	public class UpgradeTests
	{
		private const string Prompt = "A new version of DraroDor is ready. Download it now?";
		private static readonly string Package = Path.Combine(App.Bin, "upgrades", "DraroDorSetup.exe");
		private static readonly string Served = Path.Combine(App.Served, "upgrades", "DraroDorSetup.exe");

		/// <summary>
		/// The served upgrade status names a version newer than this one.
		/// </summary>
		private static void ServeNewer(bool bRequired)
		{
			string file = Path.Combine(App.Served, "upgrade.xml");
			string xml = Regex.Replace(File.ReadAllText(file), "<Version>[^<]*", "<Version>9.0.0.0");
			File.WriteAllText(file, bRequired ? xml.Replace("<Required>false", "<Required>true") : xml);
		}

		/// <summary>
		/// Answers the message box shown while the program starts, before App's rules can be set.
		/// </summary>
		private static void AnswerAtStart(string button, List<string> shown)
		{
			MainForm old = MainForm.Instance;
			new Thread(() =>
			{
				for (int i = 0; i < 400 && shown.Count == 0; i++, Thread.Sleep(50))
				{
					MainForm main = MainForm.Instance;
					if (main == old || !main.IsHandleCreated) continue;
					try
					{
						main.Invoke((Action)(() =>
						{
							Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
							if (box == null) return;
							shown.Add((string)App.Field(box, "msgbox_text"));
							((Button[])App.Field(box, "buttons")).First(b => b != null && b.Text.Replace("&", "") == button).PerformClick();
						}));
					}
					catch (InvalidOperationException)
					{
						return; // closed without asking
					}
				}
			}) { IsBackground = true }.Start();
		}

		[Fact]
		public void CheckForUpgradesSaysLatestOrDownloadsTheNewerVersionStartsTheInstallerAndCloses()
		{
			using (App app = App.Start())
			{
				app.WaitUpdated();
				app.OnMessage();
				app.Click("menuItemUpgradeCheck");
				app.WaitAnswered();
				Assert.Equal(Strings.YouHaveLatestVersion, app.LastMessage);

				// A newer version: the prompt, Yes; a package the server lacks fails to download.
				ServeNewer(false);
				File.Move(Served, Served + ".bak");
				app.OnMessage("Yes");
				app.OnMessage();
				app.Click("menuItemUpgradeCheck");
				app.WaitAnswered();
				Assert.Equal(new[] { Prompt, Strings.DownloadFailedMsg }, app.Messages.Skip(1));

				// Checked again, it downloads, installs and closes.
				File.Move(Served + ".bak", Served);
				app.OnMessage();
				app.Click("menuItemUpgradeCheck");
				Assert.True(app.Exited());
				Assert.Equal(Strings.DownloadCompleteMsg + "DraroDorSetup.exe", app.LastMessage);
				app.Until(() => App.Outbox("install").Length > 0);
				Assert.Single(App.Outbox("install"));
				Assert.Equal(string.Empty, ExpressSettings.UpgradeURL + ExpressSettings.UpgradeMessage);
				Assert.False(ExpressSettings.UpgradeOptional);
			}
			Assert.True(File.Exists(Package));

			// A new start asks nothing, offers the check again and removes the package.
			using (App app = App.Start(false))
			{
				Assert.True((bool)App.Field(app.Main, "bMainFormLoaded"));
				Assert.Equal(Strings.CheckForUpgrades, app.Do(() => ((MenuItem)App.Field(app.Main, "menuItemUpgradeCheck")).Text));
				Assert.False(File.Exists(Package));
			}
		}

		[Fact]
		public void ARequiredUpgradeDeclinedAtStartClosesTheProgram()
		{
			using (App app = App.Start(true, () => ServeNewer(true)))
			{
				app.WaitUpdated();
				Assert.True(ExpressSettings.UpgradeRequired);
			}
			List<string> shown = new List<string>();
			using (App app = App.Start(false, () => AnswerAtStart("No", shown)))
			{
				Assert.True(app.Exited());
				Assert.Equal(new[] { Prompt }, shown);
			}
		}

		[Fact]
		public void PerformUpgradeDownloadsThePackageAndStartsIt()
		{
			using (App app = App.Start())
			{
				app.WaitUpdated();
				app.Do(() => UpgradeManager.PerformUpgrade(Configuration.GetProperty("serverurl") + "upgrades/DraroDorSetup.exe"));
				Assert.Equal(File.ReadAllBytes(Served), File.ReadAllBytes(Package));
				app.Until(() => App.Outbox("install").Length > 0);
				Assert.Single(App.Outbox("install"));
			}
		}
	}
}
