namespace PEXShared.Data
{
	/// <summary>
	/// A cache with nothing of its own beyond the shared cache fields; saved with the others.
	/// </summary>
	public class AnythingCache : CachedContent<AnythingCache>
	{
	}
}
