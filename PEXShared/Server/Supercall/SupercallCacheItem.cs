using PEXShared.Data;

namespace PEXShared.Server.Supercall
{
	/// <summary>
	/// A supercall item whose answer is the XML of a cache class, taken in place of that cache's
	/// content. Daily content is written to its cache file at once.
	/// </summary>
	public class SupercallCacheItem<T> : SupercallItem where T : CachedContent<T>, new()
	{
		public SupercallCacheItem(string path, bool bDaily)
			: base(path, bDaily)
		{
		}

		public override void Receive(string xml)
		{
			CachedContent<T>.Receive(xml);
			if (this.Daily)
			{
				CachedContent<T>.SaveToCache();
			}
		}
	}
}
