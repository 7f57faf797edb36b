using System.IO;
using SolidEdgeFramework_VALRETIA;
using VALRETIA.AddIn;
using VALRETIA.Framework.Text;
using VALRETIA.ToolsBase;

namespace VALRETIA.SETool_CamModeler
{
	/// <summary>
	/// The add-in class the host creates: it sets up the tool's texts, options and commands,
	/// registers the command buttons per environment and runs a command when its button is used.
	/// </summary>
	public class ToolBase : ISolidEdgeAddIn
	{
		public enum ECommandId
		{
			CAMCOMMAND,
		}

		internal MyAddin Addin;
		internal MyProgramOptions ToolOptions;
		internal ToolCommands Commands;
		internal MyPostActionInfo PostActions;
		internal CommandHandler ActiveCommand;

		public void OnConnection(object Application, SeConnectMode ConnectMode, SolidEdgeFramework_VALRETIA.AddIn AddInInstance)
		{
			Addin = new MyAddin(AddInInstance);
			string toolPath = Path.GetDirectoryName(typeof(ToolBase).Assembly.Location);
			VALRETIATool.ToolNls = new NLS(Path.Combine(toolPath, "CamMod.nls"));
			ToolOptions = new MyProgramOptions(toolPath, "CamMod");
			Commands = new ToolCommands();
			PostActions = new MyPostActionInfo();
			Addin.AddIn.AddInEvents.OnCommand += OnCommand;
			Addin.AddIn.AddInEvents.OnCommandUpdateUI += OnCommandUpdateUI;
		}

		/// <summary>
		/// Adds the buttons of the commands that are listed for this environment.
		/// </summary>
		public void OnConnectToEnvironment(string EnvCatID, object pEnvironmentDispatch, bool bFirstTime)
		{
			foreach (EnvCommands env in Commands.Environments)
			{
				if (env.Catid != EnvCatID.ToLower())
					continue;
				foreach (int id in env.CommandIDs)
				{
					CommandDefinition def = Commands.CommandDefinitions[id];
					Addin.AddInEx.AddCommandBarButton(EnvCatID, def.CommandGroup, def.CommandId, def.CommandText, def.CommandToolTip);
				}
			}
		}

		public void OnDisconnection(SeDisconnectMode DisconnectMode)
		{
			if (ActiveCommand != null)
				ActiveCommand.TerminateCommand();
			ToolOptions.SaveOptions();
		}

		private void OnCommand(int CommandID)
		{
			// A command still running ends before the next one starts.
			if (ActiveCommand != null)
				ActiveCommand.TerminateCommand();
			ActiveCommand = new CommandHandler(Commands.CommandDefinitions[CommandID], Addin.Application, ToolOptions, VALRETIATool.ToolNls, PostActions);
			ActiveCommand.Run();
		}

		private void OnCommandUpdateUI(int CommandID, ref int CommandFlags)
		{
			CommandFlags = Commands.GetActivation(CommandID, Addin.Application);
		}
	}
}
