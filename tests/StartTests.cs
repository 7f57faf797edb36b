/*
 * Connects ToolBase to a new host application as the host does at startup, then raises its command
 * through the add-in events. The tests check the command buttons for each environment and the
 * early end outside parts and on CAM parts. They also check the end through the idle state, which
 * closes the info dialog and saves its position.
 */
using System.Linq;
using System.Windows.Forms;
using SolidEdgeFramework_VALRETIA;
using Xunit;

namespace VALRETIA.SETool_CamModeler.Tests
{
	/// <summary>
	/// The add-in as the host loads it: connection, command buttons and a command run.
	/// </summary>
	public class StartTests
	{
		[Fact]
		public void ConnectionRegistersTheCommandInBothEnvironments()
		{
			TestSupport.NewFolder();
			var app = new SolidEdgeFramework_VALRETIA.Application();
			ToolBase tool = TestSupport.Connect(app, out var addIn);

			// Both environments get a button, in the order connected, and each is captioned CAM
			// Model.
			tool.OnConnectToEnvironment("{26618396-09D6-11d1-BA07-080036230602}", null, true);
			tool.OnConnectToEnvironment("{D9B0BB85-3A6C-4086-A0BB-88A1AAD57A58}", null, true);

			Assert.Equal(new[] { "{26618396-09D6-11d1-BA07-080036230602}", "{D9B0BB85-3A6C-4086-A0BB-88A1AAD57A58}" }, addIn.CommandBarButtons.Select(b => b.EnvCatID));
			Assert.All(addIn.CommandBarButtons, b => Assert.Equal("CAM Model", b.Caption));
			// The update-UI query for the CAM command must return 1.
			Assert.Equal(1, addIn.AddInEvents.RaiseCommandUpdateUI((int)ToolBase.ECommandId.CAMCOMMAND));
		}

		[Fact]
		public void CommandEndsAtOnceOutsideParts()
		{
			TestSupport.NewFolder();
			var app = new SolidEdgeFramework_VALRETIA.Application();
			TestSupport.Connect(app, out var addIn);

			// No document is open, so the command shows one message and ends.
			var messages = TestSupport.AnswerMessages(DialogResult.OK, () => addIn.AddInEvents.RaiseCommand(0));

			Assert.Equal("Not implemented for this document, start in Part", Assert.Single(messages));
		}

		[Fact]
		public void CamModelPartIsWarnedAndEnds()
		{
			string folder = TestSupport.NewFolder();
			var app = new SolidEdgeFramework_VALRETIA.Application();
			app.Documents.Open(TestSupport.WritePart(folder, "Cam.par", "Name=\"Length\" SystemName=\"V101\" Value=\"0.025\"",
				"<Model><AttributeSet Name=\"PBUCAMAction\"><Attribute Name=\"IsCamModel\" Value=\"True\"/></AttributeSet></Model>"));
			ToolBase tool = TestSupport.Connect(app, out var addIn);
			// The info form is turned on, yet the CAM part ends the command after one warning and
			// leaves no highlight sets.
			tool.ToolOptions.GlobalConfig.ShowInfoForm = true;

			var messages = TestSupport.AnswerMessages(DialogResult.OK, () => addIn.AddInEvents.RaiseCommand(0));

			Assert.Equal("This part is already a CAM model.", Assert.Single(messages));
			Assert.False(tool.ActiveCommand.IsRunning);
			Assert.Empty(app.HighlightSets);
		}

		[Fact]
		public void CommandEndsThroughIdleAndSavesDialogPlaces()
		{
			string folder = TestSupport.NewFolder();
			var app = new SolidEdgeFramework_VALRETIA.Application();
			app.Documents.Open(TestSupport.WriteBlock(folder));
			ToolBase tool = TestSupport.Connect(app, out var addIn);
			tool.ToolOptions.GlobalConfig.ShowInfoForm = true;
			addIn.AddInEvents.RaiseCommand(0);
			// Dialogs[1] is the info dialog and Dialogs[0] the main form, as ShowMainForm uses
			// them.
			Form info = tool.ActiveCommand.Dialogs[1].Dialog;
			Assert.Equal("Dimensions read. Go on to the dimension list or close.", app.StatusBar);
			info.Location = new System.Drawing.Point(321, 123);

			// Switching to the idle step ends the command: the info dialog is disposed, the status
			// bar cleared, the highlight sets emptied and the dialog position written to the
			// private options as Left2 and Top2.
			tool.ActiveCommand.BHandler.SwitchState(VALRETIA.ToolsBase.BehaviorHandler.ESwitchTransition.Next, (int)ToolBehavior_CamForm.ECommandStepStates.STEP_Idle);

			Assert.False(tool.ActiveCommand.IsRunning);
			Assert.True(info.IsDisposed);
			Assert.Equal("", app.StatusBar);
			Assert.Empty(app.HighlightSets);
			MyProgramOptions next = new MyProgramOptions(folder, "CamMod");
			Assert.Equal(new[] { 321, 123 }, new[] { next.PrivateConfig.Left2, next.PrivateConfig.Top2 });
		}
	}
}
