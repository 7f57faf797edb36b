/*
 * Runs the CAM command inside a Solid Edge part document. InitStep checks the document type and
 * rebuilds the model configuration. It reads the part's dimensions into a DimDictionary, sets up
 * highlighting, and then switches to ShowShortForm, or to STEP_Idle when the info form is off or
 * the part cannot be processed. SwitchFunction activates the two dialogs per step, and STEP_Idle
 * ends the command. InitDialog and SaveDialog copy dialog placement between the dialogs and the
 * private configuration, so positions carry over between runs. Deactivation hides the highlight
 * and reactivation restores the status bar prompt.
 */
using System;
using System.Windows.Forms;
using SolidEdgeFramework_VALRETIA;
using VALRETIA.ToolsBase;
using VALRETIA.SolidEdge.Part;

namespace VALRETIA.SETool_CamModeler
{
	class ToolBehavior_CamForm:StandardCommandBehavior
	{
		/// <summary>
		/// Values are passed as int to SwitchState and back into SwitchFunction as NewStep.
		/// </summary>
		public enum ECommandStepStates
		{
			STEP_Idle,
			ShowForm,
			ShowShortForm,
		}

		/// <summary>
		/// Used as dialog indexes, so the order must match the order of DialogTypes registered for
		/// the command: frmMain first, then InfoDialog.
		/// </summary>
		public enum EForm
		{
			MainForm,
			InfoForm,
		}

		BehaviorHandler BHandler;
		internal SolidEdgePart_VALRETIA.PartDocument SEPartDoc;
		internal DimDictionary DimDict;
		internal SEHighlight Highlight;

		public override Type StepStatesType
		{
			get
			{
				return typeof(ECommandStepStates);
			}
		}

		public override BehaviorHandler.EStateResult InitStep(BehaviorHandler BHandler)
		{

			this.BHandler = BHandler;
			BHandler.UserPrompt = "";

			DocumentTypeConstants docType = BHandler.Parent.SEApplication.ActiveDocumentType;
			// Synchronous part documents take the same path as ordinary part documents.
			if (docType == DocumentTypeConstants.igPartDocument || docType == DocumentTypeConstants.igSyncPartDocument)
			{
				MyProgramOptions PrgOptions = BHandler.Parent.ToolOptions as MyProgramOptions;
				// The model configuration is reset from the global configuration each time the
				// command starts.
				PrgOptions.ModelConfig.InitFromGlobal(PrgOptions.GlobalConfig);
				PrgOptions.ModelConfig.InitLocalizedArrays(BHandler.Parent.ToolNls);

				SEPartDoc = BHandler.Parent.SEApplication.ActiveDocument as SolidEdgePart_VALRETIA.PartDocument;
				string docFileName = "";
				// If the active document is not a PartDocument, the cast gives null and the model
				// generator gets an empty file name.
				if (SEPartDoc != null)
				{
					docFileName = SEPartDoc.FullName;
				}

				PrgOptions.SetupModelGenerator(BHandler.Parent.ToolNls,docFileName);


				DimDict = new DimDictionary(PrgOptions.PrivateConfig, PrgOptions.ModelConfig);
				DimDict.ReadPartDims(SEPartDoc, PrgOptions.ModelGenerator.GetCAMModelAttributes(SEPartDoc));
				// ReadPartDims released the part document: it is taken again
				SEPartDoc = BHandler.Parent.SEApplication.ActiveDocument as SolidEdgePart_VALRETIA.PartDocument;
				Highlight = new SEHighlight();

				Highlight.InitHighlight(BHandler.Parent.SEApplication);

				bool ShowForm = PrgOptions.GlobalConfig.ShowInfoForm;
				// An existing CAM model is checked first; in that case the dimension error message
				// is never shown. Either case suppresses the form.
				if (DimDict.IsCAMModel)
				{
					MessageBox.Show(BHandler.Parent.ToolNls.NLTranslate("Messages", "IsAlreadyCamModel"), "CAM Modeler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					ShowForm = false;
				}
				else
				{
					if (DimDict.DimensionErrorsFound)
					{
						MessageBox.Show(BHandler.Parent.ToolNls.NLTranslate("Messages", "ErrorInvalidDimensions"), "CAM Modeler", MessageBoxButtons.OK, MessageBoxIcon.Error);
						ShowForm = false;
					}
				}


				if (ShowForm)
				{
					// ShowShortForm keeps the command running with dialogs, while STEP_Idle makes
					// SwitchFunction return True.
					return BHandler.SwitchState(BehaviorHandler.ESwitchTransition.Empty, (int)ECommandStepStates.ShowShortForm);
				}
				else
				{
					return BHandler.SwitchState(BehaviorHandler.ESwitchTransition.Next, (int)ECommandStepStates.STEP_Idle);
				}
			}
			else
			{
				MessageBox.Show("Not implemented for this document, start in Part");
				// Returns without switching state, so no step and no highlight is set up.
				return BehaviorHandler.EStateResult.False;
			}
		}


		public override void InitDialog(CommandHandler CmdHandler, int DialogIndex)
		{
			base.InitDialog(CmdHandler, DialogIndex);
			ToolPrivateOptions PrivateConfig = (CmdHandler.ToolOptions as MyProgramOptions).PrivateConfig;

			CommandHandler.DialogInformation DI = CmdHandler.Dialogs[DialogIndex];
			// Only the main form takes a stored size; the info form restores floating state and
			// position only.
			if (DialogIndex == (int)EForm.MainForm)
			{
				DI.DialogFloating = PrivateConfig.FormFloating;
				DI.Left = PrivateConfig.Left;
				DI.Top = PrivateConfig.Top;
				DI.Width = PrivateConfig.Width;
				DI.Height = PrivateConfig.Height;
			}
			if (DialogIndex == (int)EForm.InfoForm)
			{
				DI.DialogFloating = PrivateConfig.Form2Floating;
				DI.Left = PrivateConfig.Left2;
				DI.Top = PrivateConfig.Top2;
			}
		}

		public override void SaveDialog(CommandHandler CmdHandler, int DialogIndex, IDialog.DialogDisplayInformation DialogInfo)
		{
			base.SaveDialog(CmdHandler, DialogIndex, DialogInfo);
			ToolPrivateOptions PrivateConfig = (CmdHandler.ToolOptions as MyProgramOptions).PrivateConfig;

			CommandHandler.DialogInformation DI = CmdHandler.Dialogs[DialogIndex];
			if (DialogIndex == (int)EForm.MainForm)
			{
				PrivateConfig.FormFloating = DI.DialogFloating;
				PrivateConfig.Left = DI.Left;
				PrivateConfig.Top = DI.Top;
				PrivateConfig.Width = DI.Width;
				PrivateConfig.Height = DI.Height;
			}
			if (DialogIndex == (int)EForm.InfoForm)
			{
				PrivateConfig.Left2 = DI.Left;
				PrivateConfig.Top2 = DI.Top;
			}
		}

		public override void InitCommandBar(CommandHandler CmdHandler)
		{
			base.InitCommandBar(CmdHandler);
		}

		/// <summary>
		/// Dialog steps return Continue; STEP_Idle returns True after removing the highlight. Any
		/// other step number falls through with Continue.
		/// </summary>
		public override BehaviorHandler.EStateResult SwitchFunction(BehaviorHandler BHandler, int NewStep, ref int SwitchToStep)
		{
			BehaviorHandler.EStateResult result = BehaviorHandler.EStateResult.Continue;
			switch (NewStep)
			{
				case (int)ECommandStepStates.ShowForm:
					// The flag is set around the first activation and cleared before the second.
					// The two form steps differ only in which dialog is activated last with the
					// flag cleared: MainForm here, InfoForm in ShowShortForm.
					BHandler.FormHiddenBySteps = true;
					BHandler.ActivateDialog((int)EForm.InfoForm);
					BHandler.FormHiddenBySteps = false;
					BHandler.ActivateDialog((int)EForm.MainForm);
					BHandler.UserPrompt = BHandler.Parent.ToolNls.NLTranslate("Messages", "UserPromptForm");
					ToolBaseFunctions.SetStatusBar(BHandler.Parent.SEApplication, BHandler.UserPrompt);

					break;
				case (int)ECommandStepStates.ShowShortForm:
					BHandler.FormHiddenBySteps = true;
					BHandler.ActivateDialog((int)EForm.MainForm);
					BHandler.FormHiddenBySteps = false;
					BHandler.ActivateDialog((int)EForm.InfoForm);
					BHandler.UserPrompt = BHandler.Parent.ToolNls.NLTranslate("Messages", "UserPromptInfo");
					ToolBaseFunctions.SetStatusBar(BHandler.Parent.SEApplication, BHandler.UserPrompt);
					break;
				case (int)ECommandStepStates.STEP_Idle:
					BHandler.FormHiddenBySteps = true;
					BHandler.UserPrompt = "";
					ToolBaseFunctions.SetStatusBar(BHandler.Parent.SEApplication, BHandler.UserPrompt);
					Highlight.DeleteHighlight();
					result = BehaviorHandler.EStateResult.True;
					break;
			}
			return result;
		}

		/// <summary>
		/// Highlight was created in InitStep, which runs only for part documents.
		/// </summary>
		public override void DeactivateEventFunction(BehaviorHandler BHandler)
		{
			Highlight.HideHighlight();
		}

		/// <summary>
		/// Restores the prompt last set by SwitchFunction or InitStep.
		/// </summary>
		public override void ReactivateEventFunction(BehaviorHandler BHandler)
		{
			ToolBaseFunctions.SetStatusBar(BHandler.Parent.SEApplication, BHandler.UserPrompt);
		}


		private void Options_Click(object sender, EventArgs e)
		{
			MessageBox.Show("Options Button clicked");
		}

		/// <summary>
		/// Shows a message, then ends the command through the parent handler.
		/// </summary>
		private void DoIt_Click(object sender, EventArgs e)
		{
			MessageBox.Show("DoIt  Button clicked");
			BHandler.Parent.TerminateCommand();
			
		}

	}
}
