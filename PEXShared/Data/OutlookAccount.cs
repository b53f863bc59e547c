namespace PEXShared.Data
{
	/// <summary>
	/// An e-mail account of the device's messaging application.
	/// </summary>
	public class OutlookAccount
	{
		public string Name;

		public OutlookAccount(string name)
		{
			this.Name = name;
		}
	}
}
