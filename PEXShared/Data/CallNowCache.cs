namespace PEXShared.Data
{
	/// <summary>
	/// The call-now entries, fetched with the daily content: when they last arrived.
	/// </summary>
	public class CallNowCache : CachedContent<CallNowCache>
	{
	}
}
