using System.Collections.Generic;

namespace PEXShared.Data
{
	/// <summary>
	/// The sports scores, one line each, filed under their league's ID (CategoryID).
	/// </summary>
	public class SportsCache : CachedContent<SportsCache>
	{
		public List<NewsItem> Scores = new List<NewsItem>();
	}
}
