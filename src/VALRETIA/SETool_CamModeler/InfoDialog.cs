using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VALRETIA.Framework.Text;
using VALRETIA.ToolsBase;

namespace VALRETIA.SETool_CamModeler
{
	/// <summary>
	/// Short summary of what the command read from the part, shown first when ShowInfoForm is set.
	/// One button goes on to the main form, the other ends the command; so does the X box.
	/// </summary>
	internal class InfoDialog : Form, IDialog
	{
		CommandHandler CmdHandler;

		internal Label lblFile;
		internal Label lblDimCount;
		internal Label lblCamEnabledCount;
		internal Label lblSelectedCount;
		internal Button btnShowList;
		internal Button btnClose;

		/// <summary>
		/// The controls are built here with the keys' names as texts; InitDialog fills in the
		/// translated texts and the values.
		/// </summary>
		public InfoDialog()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(400, 146);

			TableLayoutPanel tlpInfo = new TableLayoutPanel();
			tlpInfo.Dock = DockStyle.Fill;
			tlpInfo.Padding = new Padding(8);
			tlpInfo.ColumnCount = 2;
			tlpInfo.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			tlpInfo.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));

			lblFile = AddInfoRow(tlpInfo, "File");
			lblDimCount = AddInfoRow(tlpInfo, "Dimensions");
			lblCamEnabledCount = AddInfoRow(tlpInfo, "CamEnabled");
			lblSelectedCount = AddInfoRow(tlpInfo, "Selected");

			FlowLayoutPanel pnlButtons = new FlowLayoutPanel();
			pnlButtons.Dock = DockStyle.Bottom;
			pnlButtons.FlowDirection = FlowDirection.RightToLeft;
			pnlButtons.Height = 40;
			pnlButtons.Padding = new Padding(4);

			btnClose = new Button() { AutoSize = true, MinimumSize = new Size(90, 26) };
			btnClose.Click += btnClose_Click;
			btnShowList = new Button() { AutoSize = true, MinimumSize = new Size(90, 26) };
			btnShowList.Click += btnShowList_Click;
			pnlButtons.Controls.Add(btnClose);
			pnlButtons.Controls.Add(btnShowList);

			// The filling panel is added first, so the bottom panel docks before it.
			Controls.Add(tlpInfo);
			Controls.Add(pnlButtons);
			AcceptButton = btnShowList;
			CancelButton = btnClose;
		}

		/// <summary>
		/// Adds a caption label and an empty value label as one row; the caption's Tag keeps its
		/// key for the translation.
		/// </summary>
		private Label AddInfoRow(TableLayoutPanel tlp, string key)
		{
			Label caption = new Label() { AutoSize = true, Tag = key, Margin = new Padding(3, 4, 12, 4) };
			Label value = new Label() { AutoSize = false, AutoEllipsis = true, Dock = DockStyle.Fill, Margin = new Padding(3, 4, 3, 4) };
			tlp.RowCount = tlp.Controls.Count / 2 + 1;
			tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			tlp.Controls.Add(caption, 0, tlp.RowCount - 1);
			tlp.Controls.Add(value, 1, tlp.RowCount - 1);
			return value;
		}

		/// <summary>
		/// Texts come from the [Form] section; the counts from the dimensions the behavior read.
		/// </summary>
		public void InitDialog(CommandHandler CmdHandler, int DialogIndex)
		{
			this.CmdHandler = CmdHandler;
			NLS nls = CmdHandler.ToolNls;
			ToolBehavior_CamForm behavior = CmdHandler.Definition.Behavior as ToolBehavior_CamForm;

			Text = nls.NLTranslate("Form", "InfoCaption");
			btnShowList.Text = nls.NLTranslate("Form", "InfoShowList");
			btnClose.Text = nls.NLTranslate("Form", "Close");
			foreach (Control c in Controls.OfType<TableLayoutPanel>().SelectMany(p => p.Controls.Cast<Control>()))
			{
				if (c.Tag is string)
					c.Text = nls.NLTranslate("Form", "Info" + (string)c.Tag);
			}

			DimDictionary dims = behavior.DimDict;
			lblFile.Text = behavior.SEPartDoc != null ? behavior.SEPartDoc.Name : "";
			lblDimCount.Text = dims.Count.ToString();
			lblCamEnabledCount.Text = dims.Values.Count(d => d.IsCAMEnabled).ToString();
			lblSelectedCount.Text = dims.Values.Count(d => d.IsSelected).ToString();
		}

		private void btnShowList_Click(object sender, EventArgs e)
		{
			CmdHandler.BHandler.SwitchState(BehaviorHandler.ESwitchTransition.Next, (int)ToolBehavior_CamForm.ECommandStepStates.ShowForm);
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			EndCommand();
		}

		/// <summary>
		/// Idle returns True, so the framework ends the command and closes both forms.
		/// </summary>
		private void EndCommand()
		{
			CmdHandler.BHandler.SwitchState(BehaviorHandler.ESwitchTransition.Next, (int)ToolBehavior_CamForm.ECommandStepStates.STEP_Idle);
		}

		/// <summary>
		/// The X box ends the command; the close is cancelled here because the framework closes
		/// the form itself. While it does so the command no longer runs, and the close goes on.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (!e.Cancel && CmdHandler != null && CmdHandler.IsRunning)
			{
				e.Cancel = true;
				EndCommand();
			}
		}
	}
}
