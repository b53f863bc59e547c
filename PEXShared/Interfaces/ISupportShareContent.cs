namespace PEXShared.Interfaces
{
	/// <summary>
	/// Content that can be shared: templates with the placeholders &lt;Name&gt; and &lt;Message&gt;.
	/// </summary>
	public interface ISupportShareContent
	{
		string ProvideEmailBody();
		string ProvideEmailSubject();
		string ProvideSmsMessage();
	}
}
