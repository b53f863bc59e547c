namespace PEXShared.Interfaces
{
	/// <summary>
	/// Where shared content comes from; a channel makes it with its alias, which nothing reads.
	/// </summary>
	public class ShareContext
	{
		public ShareContext(string alias)
		{
		}
	}
}
