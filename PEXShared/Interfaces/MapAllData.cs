using System.Collections.Generic;

namespace PEXShared.Interfaces
{
	/// <summary>
	/// The places a channel asks the maps channel to show together.
	/// </summary>
	public class MapAllData
	{
		public List<string> Locations = new List<string>();

		public override string ToString()
		{
			return string.Join("; ", this.Locations.ToArray());
		}
	}
}
