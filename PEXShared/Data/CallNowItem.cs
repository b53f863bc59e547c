namespace PEXShared.Data
{
	/// <summary>
	/// A call-now entry: a name and the number to dial.
	/// </summary>
	public class CallNowItem
	{
		public string Name = string.Empty;
		public string Number = string.Empty;
	}
}
