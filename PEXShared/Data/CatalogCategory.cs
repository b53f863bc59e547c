namespace PEXShared.Data
{
	/// <summary>
	/// A catalog category ("0" games, "1" ringtones, "2" more).
	/// </summary>
	public class CatalogCategory
	{
		public string ID = string.Empty;
		public string Name = string.Empty;
	}
}
