// Stand-in for the Windows Mobile SDK's Microsoft.WindowsMobile.Status.SystemState (this machine has no phone): reports this machine (no radio, cradle or calls).
using System;
using System.IO;
using System.Net.NetworkInformation;

namespace Microsoft.WindowsMobile.Status
{
	/// <summary>
	/// The device's state: radio, network connections, cradle, battery and calls.
	/// </summary>
	public static class SystemState
	{
		// A machine without a phone radio: the radio is off.
		public static bool PhoneRadioOff
		{
			get { return true; }
		}

		// Network interfaces that are up, and loopback, which reaches the content server here.
		public static int ConnectionsNetworkCount
		{
			get
			{
				int count = 0;
				foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
				{
					if (n.OperationalStatus == OperationalStatus.Up || n.NetworkInterfaceType == NetworkInterfaceType.Loopback)
					{
						count++;
					}
				}
				return count;
			}
		}

		public static bool CradlePresent
		{
			get { return false; }
		}

		// The first battery's charge; a machine without a battery runs on mains: VeryHigh.
		public static BatteryLevel PowerBatteryStrength
		{
			get
			{
				const string sRoot = "/sys/class/power_supply";
				if (Directory.Exists(sRoot))
				{
					foreach (string supply in Directory.GetFileSystemEntries(sRoot))
					{
						string sCapacity = Path.Combine(supply, "capacity");
						if (File.Exists(sCapacity) && File.ReadAllText(Path.Combine(supply, "type")).Trim() == "Battery")
						{
							int percent = int.Parse(File.ReadAllText(sCapacity));
							BatteryLevel level = BatteryLevel.VeryLow;
							foreach (BatteryLevel l in Enum.GetValues(typeof(BatteryLevel)))
							{
								if (percent >= (int)l)
								{
									level = l;
								}
							}
							return level;
						}
					}
				}
				return BatteryLevel.VeryHigh;
			}
		}

		public static bool PhoneCallTalking
		{
			get { return false; }
		}

		public static int PhoneActiveCallCount
		{
			get { return 0; }
		}
	}
}
