using System;
using System.Windows.Forms;
using VALRETIA.ToolsBase;

namespace VALRETIA.SETool_CamModeler
{
	class InfoDialog : Form, IDialog
	{
		public void InitDialog(CommandHandler CmdHandler, int DialogIndex)
		{
			throw new NotImplementedException();
		}

		public IDialog.DialogDisplayInformation GetDisplayInformation()
		{
			throw new NotImplementedException();
		}
	}
}
