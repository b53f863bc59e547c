using System.Collections.Generic;
using PEXShared.Server.Supercall;

namespace PEXShared.Data
{
	/// <summary>
	/// The weather locations and their forecasts.
	/// </summary>
	public class WeatherCache : CachedContent<WeatherCache>
	{
		public List<LocationItem> Items = new List<LocationItem>();

		public void UpdateAll(SupercallProxyServer ps)
		{
			ps.Items.Add(new SupercallCacheItem<WeatherCache>("weather.xml", false));
		}
	}
}
