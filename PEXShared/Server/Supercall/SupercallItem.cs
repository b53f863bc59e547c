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
		private readonly string path;
		private readonly bool bDaily;

		protected SupercallItem(string path, bool bDaily)
		{
			this.path = path;
			this.bDaily = bDaily;
		}

		public string Path
		{
			get { return this.path; }
		}

		public bool Daily
		{
			get { return this.bDaily; }
		}

		/// <summary>
		/// Takes the server's answer into the program's data.
		/// </summary>
		public abstract void Receive(string xml);
	}
}
