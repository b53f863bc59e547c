namespace PEXShared.Data
{
	/// <summary>
	/// Raised after the user changed the program's language.
	/// </summary>
	public delegate void LocaleChanged();
}
