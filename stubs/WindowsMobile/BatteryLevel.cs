// Stand-in for the Windows Mobile SDK's Microsoft.WindowsMobile.Status.BatteryLevel (this machine has no phone): each value is the lowest charge, in percent, of its level.
namespace Microsoft.WindowsMobile.Status
{
	/// <summary>
	/// Battery charge levels; the values increase with charge.
	/// </summary>
	public enum BatteryLevel
	{
		VeryLow = 0,
		Low = 21,
		Medium = 41,
		High = 61,
		VeryHigh = 81
	}
}
