using PEXShared.Forms;

namespace PEXShared.Interfaces
{
	/// <summary>
	/// The maps channel's form: shows places and routes modally; the result says where to return.
	/// </summary>
	public interface IMappingServiceForm
	{
		BaseForm.CommonViewType MapAll(MapAllData data);
		BaseForm.CommonViewType MapAddress(string location, string cc);
		BaseForm.CommonViewType RouteAddress(string location, string cc, bool to);
	}
}
