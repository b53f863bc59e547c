namespace PEXShared.Data
{
	/// <summary>
	/// The sports scores: when they last arrived.
	/// </summary>
	public class SportsCache : CachedContent<SportsCache>
	{
	}
}
