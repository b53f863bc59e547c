namespace PEXShared.Data
{
	/// <summary>
	/// A news category (or a sports league): its ID, its title and whether it is shown.
	/// </summary>
	public class CategoryItem
	{
		public string ID = string.Empty;
		public string CategoryTitle = string.Empty;
		public bool Enabled = true;
	}
}
