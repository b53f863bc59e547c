namespace PEXShared.Server
{
	/// <summary>
	/// Raised on the UI thread when a ProxyServerProgressControl's request ends, successfully or not.
	/// </summary>
	public delegate void ProxyRequestCompleted(object sender);
}
