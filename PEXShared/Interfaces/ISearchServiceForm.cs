using PEXShared.Forms;

namespace PEXShared.Interfaces
{
	/// <summary>
	/// The search channel's form: runs its search modally and returns the result.
	/// </summary>
	public interface ISearchServiceForm
	{
		string Search();
		BaseForm.CommonViewType GetReturnType();
	}
}
