namespace PEXShared.Server.Supercall
{
	/// <summary>
	/// One request of a supercall: the path it GETs under the server URL, and what it does with
	/// the answer. Daily items are fetched at most once a day.
	/// </summary>
	public abstract class SupercallItem
	{
		/// <summary>
		/// The answer received by Process, until ProcessResponse hands it to Receive.
		/// </summary>
		internal string Answer;

		protected SupercallItem(string path, bool bDaily)
		{
			this.Path = path;
			this.Daily = bDaily;
		}

		public string Path { get; private set; }

		public bool Daily { get; private set; }

		/// <summary>
		/// Takes the server's answer into the program's data.
		/// </summary>
		public abstract void Receive(string xml);
	}
}
