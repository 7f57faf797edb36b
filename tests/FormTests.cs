/*
 * Tests the command's main dialog end to end: a part with two dimensions is written to a new
 * folder and the form is shown. The list and info count are checked, Create must write the mean
 * part beside it, and Close must end the command.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace VALRETIA.SETool_CamModeler.Tests
{
	/// <summary>
	/// The dialogs as the command shows them.
	/// </summary>
	public class FormTests
	{
		[Fact]
		public void MainFormListsThePartAndCreatesTheCamFile()
		{
			string folder = TestSupport.NewFolder();
			frmMain main = TestSupport.ShowMainForm(TestSupport.WritePart(folder, "Block.par",
				"Name=\"Length\" SystemName=\"V101\" Value=\"0.025\" Upper=\"+0.2\" Lower=\"-0.1\"",
				"Name=\"Width\" SystemName=\"V102\" Value=\"0.01\""), out ToolBase tool);
			InfoDialog info = (InfoDialog)tool.ActiveCommand.Dialogs[1].Dialog;

			Assert.Equal("2", info.lblDimCount.Text);
			Assert.True(main.Visible && !info.Visible);
			Assert.Equal(new[] { "Length", "Width" }, main.lvDims.Items.Cast<ListViewItem>().Select(i => i.Text));
			Assert.True(main.lvDims.Items[0].Checked);
			// 25.05 mm is 25 mm (0.025 m) plus the midpoint of +0.2 and -0.1, (0.2 - 0.1) / 2 =
			// 0.05.
			Assert.Equal("25.05 mm", main.lvDims.Items[0].SubItems[6].Text);
			main.btnCreate.PerformClick();
			// On failure, the status bar text is shown as the assertion message.
			Assert.True(File.Exists(Path.Combine(folder, "Block_CAM_mean.par")), tool.ActiveCommand.SEApplication.StatusBar);
			main.btnClose.PerformClick();
			Assert.False(tool.ActiveCommand.IsRunning);
		}
	}
}
