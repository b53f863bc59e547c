// Stand-in for the Windows Mobile SDK's Microsoft.WindowsCE.Forms.Message (this machine has no phone): a window message as MessageWindow delivers it.
using System;

namespace Microsoft.WindowsCE.Forms
{
	/// <summary>
	/// A window message: target window, message number and two parameters.
	/// </summary>
	public struct Message
	{
		public IntPtr HWnd { get; set; }
		public int Msg { get; set; }
		public IntPtr WParam { get; set; }
		public IntPtr LParam { get; set; }

		public static Message Create(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam)
		{
			return new Message { HWnd = hWnd, Msg = msg, WParam = wparam, LParam = lparam };
		}
	}
}
