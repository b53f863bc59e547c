namespace PEXShared.Interfaces
{
	/// <summary>
	/// An entry of a VerticalTickerControl: the line it shows and the key it reports when clicked.
	/// </summary>
	public interface ISupportGetTickerText
	{
		string GetTickerText();
		object GetItemKey();
	}
}
