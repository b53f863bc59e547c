namespace PEXShared.Controls
{
	/// <summary>
	/// Raised by a VerticalTickerControl when its message is tapped or actioned; key is the
	/// message's GetItemKey().
	/// </summary>
	public delegate void EventTickerClicked(object sender, object key);

	/// <summary>
	/// Raised by a VerticalTickerControl each time it shows another message; key is that
	/// message's GetItemKey().
	/// </summary>
	public delegate void EventTickerChanged(object sender, object key);
}
