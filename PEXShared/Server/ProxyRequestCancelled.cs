namespace PEXShared.Server
{
	/// <summary>
	/// Raised when the user cancels a ProxyServerProgressControl's request.
	/// </summary>
	public delegate void ProxyRequestCancelled(object sender);
}
