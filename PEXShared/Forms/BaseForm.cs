using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;
using PEXShared.Controls;
using PEXShared.Data;
using PEXShared.Interfaces;
using PEXShared.Miscellaneous;
using PEXShared.Server;
using PEXShared.util.logging;

namespace PEXShared.Forms
{
	/// <summary>
	/// Base of the program's forms and of the channel plug-in forms: keyboard focus through
	/// ISupportTabbing, the soft-key menu, the title, the update in progress and the properties a
	/// channel form is handed.
	/// </summary>
	public class BaseForm : Form
	{
		/// <summary>
		/// Where the program goes when a form closes.
		/// </summary>
		public enum CommonViewType { Previous, MainForm, Extras }

		/// <summary>
		/// The device's power notifications; here the machine's power mode changes.
		/// </summary>
		public static class PowerState
		{
			public static void Start()
			{
				SystemEvents.PowerModeChanged += OnPowerModeChanged;
			}

			public static void Stop()
			{
				SystemEvents.PowerModeChanged -= OnPowerModeChanged;
			}

			private static void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
			{
				Logger.global.info("power mode: " + e.Mode);
				if (e.Mode == PowerModes.Resume)
				{
					Utility.ResetSleepTimer();
				}
			}
		}

		private ISupportTabbing activeControl;
		private Dictionary<string, object> formProperties = new Dictionary<string, object>();
		private string helpURL = string.Empty;
		private bool bTouchFlowDisabled;

		protected ProxyServerProgressControl ProxyControl { get; set; }

		public CommonViewType ReturnType { get; protected set; }

		/// <summary>
		/// The control that has the keyboard; the old one loses its focus drawing, the new one
		/// gains it and takes the real focus.
		/// </summary>
		public new ISupportTabbing ActiveControl
		{
			get { return this.activeControl; }
			set
			{
				if (this.activeControl != null && this.activeControl != value)
				{
					this.activeControl.LoseFocus();
				}
				this.activeControl = value;
				if (value != null)
				{
					value.SetFocus();
					Control control = value as Control;
					if (control != null && control.CanFocus)
					{
						control.Focus();
					}
				}
			}
		}

		protected string ApplicationName
		{
			get { return SharedStrings.AppName; }
		}

		protected string HelpURL
		{
			set { this.helpURL = value; }
		}

		/// <summary>
		/// F1 (the device's help key) opens the form's help page.
		/// </summary>
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			if (this.helpURL != string.Empty)
			{
				Utility.ShowHelp(this.helpURL);
				hevent.Handled = true;
			}
			base.OnHelpRequested(hevent);
		}

		/// <summary>
		/// On a form moved through by ActiveControl the arrows reach its KeyDown, instead of moving
		/// the focus from one child control to the next.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			switch (keyData)
			{
				case Keys.Up:
				case Keys.Down:
				case Keys.Left:
				case Keys.Right:
					if (this.activeControl != null)
					{
						return false;
					}
					break;
			}
			return base.ProcessDialogKey(keyData);
		}

		protected void InitializeTitleBarCommandBar(TuxedoCommandBar bar)
		{
			InitializeTitleBarCommandBar(bar, this.ApplicationName);
		}

		/// <summary>
		/// Shows the title in the form's title bar; the command bar stays where the form docked it.
		/// </summary>
		protected void InitializeTitleBarCommandBar(TuxedoCommandBar bar, string title)
		{
			this.Text = title;
		}

		protected void SetMainMenu(MainMenu menu)
		{
			this.Menu = menu;
		}

		public virtual void CloseEx()
		{
			this.Close();
		}

		/// <summary>
		/// Closes every modal form open over the main form, from the topmost down to this one.
		/// </summary>
		public void CloseAllForms()
		{
			for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
			{
				Form form = Application.OpenForms[i];
				if (form.Modal)
				{
					BaseForm baseForm = form as BaseForm;
					if (baseForm != null)
					{
						baseForm.CloseEx();
					}
					else
					{
						form.Close();
					}
				}
				if (form == this)
				{
					break;
				}
			}
		}

		public virtual void SetFormProperty(FormProperty property)
		{
			this.formProperties[property.Name] = property.Value;
		}

		protected object GetFormProperty(string name)
		{
			object value;
			return this.formProperties.TryGetValue(name, out value) ? value : null;
		}

		public virtual bool CanLaunch()
		{
			return !this.IsDisposed;
		}

		/// <summary>
		/// The tilt sensor turns the screen; here a change of the display's settings lays the
		/// form out again.
		/// </summary>
		protected void RegisterForSensorEvents()
		{
			SystemEvents.DisplaySettingsChanged += this.OnDisplaySettingsChanged;
		}

		protected void UnregisterForSensorEvents()
		{
			SystemEvents.DisplaySettingsChanged -= this.OnDisplaySettingsChanged;
		}

		private void OnDisplaySettingsChanged(object sender, EventArgs e)
		{
			this.PerformLayout();
			this.Invalidate(true);
		}

		/// <summary>
		/// Stops finger gestures (the mouse wheel here) from scrolling the form.
		/// </summary>
		protected void DisableTouchFlowMouseEvents()
		{
			this.bTouchFlowDisabled = true;
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			HandledMouseEventArgs handled = e as HandledMouseEventArgs;
			if (this.bTouchFlowDisabled && handled != null)
			{
				handled.Handled = true;
				return;
			}
			base.OnMouseWheel(e);
		}
	}
}
