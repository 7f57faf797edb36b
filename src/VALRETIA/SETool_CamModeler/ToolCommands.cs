using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using SolidEdgeFramework_VALRETIA;
using VALRETIA.ToolsBase;

namespace VALRETIA.SETool_CamModeler
{
	class ToolCommands : ToolCommandsBase
	{
		/// <summary>
		/// Liste aller Commands mit Eigenschaften
		/// </summary>
		private List<CommandDefinition> InitCommandList()
		{
			// Any missing or bad entry in the language file sets this flag. The flag is only
			// collected here; the list is still built.
			bool FoundError = false;
			List<CommandDefinition> CommandDef = new List<CommandDefinition>();

			//Activate test for Environment Command
			TestActivation = true;

			//1. Lese alle NLS-Daten aus 
			for (int i = 0; i < Enum.GetValues(typeof(ToolBase.ECommandId)).Length; i++)
			{
				CommandDefinition Def = new CommandDefinition(i);
				Def.CommandText = GetLangText(Def, "CmdText", ref FoundError);
				Def.CommandToolTip = GetLangText(Def, "CmdToolTip", ref FoundError);
				Def.CommandGroup = GetLangText(Def, "CmdGroup", ref FoundError);
				Def.CommandIcon = GetLangText(Def, "CmdIcon", ref FoundError);
				Def.CommandStyle = GetLangInt(Def, "CmdStyle", ref FoundError);
				Def.CommandStatusText = GetLangText(Def, "CmdStatusText", ref FoundError);
				CommandDef.Add(Def);
			}

			#region Commands
			//Festlegen welches Command ein Run and Terminate oder ein Run without Terminate ist und welches ein Dialog ist
			CommandDef[(int)ToolBase.ECommandId.CAMCOMMAND].RunAndTerminate = false;

			// The CAM command stays active after it starts, and its dialog indices follow the
			// order of these Add calls: frmMain is 0 and InfoDialog is 1, matching EForm.
			CommandDef[(int)ToolBase.ECommandId.CAMCOMMAND].Behavior = new ToolBehavior_CamForm();
			CommandDef[(int)ToolBase.ECommandId.CAMCOMMAND].DialogTypes.Add(typeof(frmMain));
			CommandDef[(int)ToolBase.ECommandId.CAMCOMMAND].DialogTypes.Add(typeof(InfoDialog));
			CommandDef[(int)ToolBase.ECommandId.CAMCOMMAND].DoDialog = true;



			#endregion

			return CommandDef;
		}

		/// <summary>
		/// Liste der Environments Commands mit Eigenschaften
		/// </summary>
		private List<EnvCommands> InitEnvironmentList()
		{
			List<EnvCommands> EnvDef = new List<EnvCommands>();

			// Environments are registered only when at least one command is defined. Both category
			// ids get the same single command.
			if (_CommandDefinitions.Count > 0)
			{
				EnvDef.Add(new EnvCommands() { Catid = "{26618396-09D6-11d1-BA07-080036230602}".ToLower(), CommandIDs = new Collection<int>() { (int)ToolBase.ECommandId.CAMCOMMAND } });
				EnvDef.Add(new EnvCommands() { Catid = "{D9B0BB85-3A6C-4086-A0BB-88A1AAD57A58}".ToLower(), CommandIDs = new Collection<int>() { (int)ToolBase.ECommandId.CAMCOMMAND } });
			}
			return EnvDef;
		}

		/// <summary>
		/// Liefert zu einem Key den Wert aus der NLS_Datei.
		/// </summary>
		private string GetLangText(CommandDefinition CDef, string name, ref bool FoundError)
		{
			int RC = 0;
			string Tip = String.Format("{0}.{1}", CDef.CommandNLSSection, name);
			string ret = VALRETIATool.ToolNls.GetNLString(Tip, out RC);
			// The OR keeps an error flag that is already set, and a later success cannot clear it.
			FoundError = FoundError || ShowLangFileError(RC, Tip);
			return ret;
		}

		/// <summary>
		/// Liefert zu einem Key den Wert aus der NLS_Datei.
		/// </summary>
		private int GetLangInt(CommandDefinition CDef, string name, ref bool FoundError)
		{
			int RC = 0;
			string Tip = String.Format("{0}.{1}", CDef.CommandNLSSection, name);
			int ret = VALRETIATool.ToolNls.GetNLInt(Tip, out RC);
			FoundError = FoundError || ShowLangFileError(RC, Tip);
			return ret;
		}

		/// <summary>
		/// Bei Fehlern in  den NLS-Daten die Fehlermeldung zur Information anzeigen
		///  returns false, if no error found  
		/// </summary>
		private bool ShowLangFileError(int RC, string Tip)
		{
			bool retVal = false;
			string ErrorMessage = "";
			if (RC != 0)
			{
				if (RC == 1)
				{
					ErrorMessage = "Key: " + Tip + " not found";
				}
				else if (RC == 2)
				{
					ErrorMessage = "Substitute error: " + Tip;
				}
				else if (RC == 3)
				{
					ErrorMessage = "Value error: " + Tip;
				}
				MessageBox.Show(ErrorMessage, "CamMod", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				retVal = true;
			}
			return retVal;
		}

		#region Constructors
		internal ToolCommands()
		{
			_CommandDefinitions = InitCommandList();
			_Environments = InitEnvironmentList();
		}

		#endregion

		#region Events

		public override int GetActivation(int CmdId, SolidEdgeFramework_VALRETIA.Application SEAppl)
		{
			// With the activation test off, every command is enabled; with it on, only the CAM
			// command is.
			if (!TestActivation) return 1;
			if (CmdId == (int)ToolBase.ECommandId.CAMCOMMAND) return 1;
			return 0;
		}

		#endregion
	}
}
