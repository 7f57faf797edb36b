using VALRETIA.Framework.Text;

namespace VALRETIA.SETool_CamModeler
{
	/// <summary>
	/// What the whole tool shares: its language file.
	/// </summary>
	static class VALRETIATool
	{
		internal static NLS ToolNls { get; set; }
	}
}
