namespace PEXShared.Interfaces
{
	/// <summary>
	/// Where shared content comes from: the channel alias that shares it.
	/// </summary>
	public class ShareContext
	{
		public string Alias;

		public ShareContext(string alias)
		{
			this.Alias = alias;
		}

		public override string ToString()
		{
			return this.Alias;
		}
	}
}
