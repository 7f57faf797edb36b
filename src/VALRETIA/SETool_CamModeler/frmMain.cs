using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using VALRETIA.Framework.Text;
using VALRETIA.ToolsBase;

namespace VALRETIA.SETool_CamModeler
{
	/// <summary>
	/// Main form of the CAM command: the part's dimensions with their check state (selected for a
	/// CAM value) and calculation, the output settings and the actions on the part.
	/// </summary>
	internal class frmMain : Form, IDialog
	{
		/// <summary>
		/// Language keys of the eight list columns; the widths are stored by this index in
		/// ToolPrivateOptions.ListColumnWidth.
		/// </summary>
		static readonly string[] ColumnKeys = { "ColName", "ColValue", "ColTolerance", "ColUpper", "ColLower", "ColCalculation", "ColCamValue", "ColStatus" };

		/// <summary>
		/// Language keys of the calculations; the index is the value of ETypeOfCalculation (user is
		/// not offered, it cannot be calculated).
		/// </summary>
		static readonly string[] CalculationKeys = { "CalcNone", "CalcMax", "CalcMean", "CalcMin" };

		CommandHandler CmdHandler;
		ToolBehavior_CamForm Behavior;
		MyProgramOptions PrgOptions;
		NLS Nls;

		internal ListViewNF lvDims;
		internal ComboBox cboCalculation;
		internal Button btnSetCalculation;
		internal PropertyGrid pgOutput;
		internal ComboBox cboFileType;
		internal CheckBox chkUserDefinedPath;
		internal RadioButton rbNewFile;
		internal RadioButton rbInPlace;
		internal Button btnCreate;
		internal Button btnRestoreNominal;
		internal Button btnStoreCalculations;
		internal Button btnClearCalculations;
		internal Button btnClose;

		Label lblCalculation;
		Label lblFileType;
		GroupBox grpOutput;

		/// <summary>
		/// Builds the controls: the list fills the form, the calculation row and the output
		/// settings with the buttons are docked below it. Texts and values follow in InitDialog.
		/// </summary>
		public frmMain()
		{
			MinimumSize = new Size(640, 440);
			ShowInTaskbar = false;

			lvDims = new ListViewNF();
			lvDims.Dock = DockStyle.Fill;
			lvDims.View = View.Details;
			lvDims.CheckBoxes = true;
			lvDims.FullRowSelect = true;
			lvDims.HideSelection = false;
			lvDims.MultiSelect = true;
			lvDims.ItemCheck += lvDims_ItemCheck;
			lvDims.ItemChecked += lvDims_ItemChecked;

			FlowLayoutPanel pnlCalculation = new FlowLayoutPanel();
			pnlCalculation.Dock = DockStyle.Bottom;
			pnlCalculation.Height = 34;
			pnlCalculation.Padding = new Padding(2, 4, 2, 0);
			pnlCalculation.WrapContents = false;
			lblCalculation = new Label() { AutoSize = true, Margin = new Padding(3, 6, 3, 0) };
			cboCalculation = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList, Width = 110 };
			btnSetCalculation = new Button() { AutoSize = true, MinimumSize = new Size(70, 24) };
			btnSetCalculation.Click += btnSetCalculation_Click;
			pnlCalculation.Controls.AddRange(new Control[] { lblCalculation, cboCalculation, btnSetCalculation });

			// Output settings: the property grid with the file options, on its right the file
			// type, the target path switch and the generate mode.
			pgOutput = new PropertyGrid();
			pgOutput.Dock = DockStyle.Fill;
			pgOutput.ToolbarVisible = false;
			pgOutput.HelpVisible = false;
			pgOutput.PropertySort = PropertySort.NoSort;

			FlowLayoutPanel pnlOutputOptions = new FlowLayoutPanel();
			pnlOutputOptions.Dock = DockStyle.Right;
			pnlOutputOptions.Width = 190;
			pnlOutputOptions.FlowDirection = FlowDirection.TopDown;
			pnlOutputOptions.WrapContents = false;
			lblFileType = new Label() { AutoSize = true, Margin = new Padding(3, 2, 3, 0) };
			cboFileType = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList, Width = 175 };
			cboFileType.SelectedIndexChanged += cboFileType_SelectedIndexChanged;
			chkUserDefinedPath = new CheckBox() { AutoSize = true };
			chkUserDefinedPath.CheckedChanged += chkUserDefinedPath_CheckedChanged;
			rbNewFile = new RadioButton() { AutoSize = true };
			rbNewFile.CheckedChanged += rbGenerateMode_CheckedChanged;
			rbInPlace = new RadioButton() { AutoSize = true };
			rbInPlace.CheckedChanged += rbGenerateMode_CheckedChanged;
			pnlOutputOptions.Controls.AddRange(new Control[] { lblFileType, cboFileType, chkUserDefinedPath, rbNewFile, rbInPlace });

			grpOutput = new GroupBox();
			grpOutput.Dock = DockStyle.Fill;
			grpOutput.Controls.Add(pgOutput);
			grpOutput.Controls.Add(pnlOutputOptions);

			FlowLayoutPanel pnlButtons = new FlowLayoutPanel();
			pnlButtons.Dock = DockStyle.Right;
			pnlButtons.Width = 150;
			pnlButtons.FlowDirection = FlowDirection.TopDown;
			pnlButtons.WrapContents = false;
			pnlButtons.Padding = new Padding(4, 6, 0, 0);
			btnCreate = AddButton(pnlButtons, btnCreate_Click);
			btnRestoreNominal = AddButton(pnlButtons, btnRestoreNominal_Click);
			btnStoreCalculations = AddButton(pnlButtons, btnStoreCalculations_Click);
			btnClearCalculations = AddButton(pnlButtons, btnClearCalculations_Click);
			btnClose = AddButton(pnlButtons, btnClose_Click);

			Panel pnlBottom = new Panel();
			pnlBottom.Dock = DockStyle.Bottom;
			pnlBottom.Height = 180;
			pnlBottom.Padding = new Padding(4, 0, 4, 4);
			pnlBottom.Controls.Add(grpOutput);
			pnlBottom.Controls.Add(pnlButtons);

			// The last control added docks first: the bottom panel, then the calculation row,
			// then the list takes the rest.
			Controls.Add(lvDims);
			Controls.Add(pnlCalculation);
			Controls.Add(pnlBottom);
			CancelButton = btnClose;
		}

		private Button AddButton(FlowLayoutPanel pnl, EventHandler click)
		{
			Button btn = new Button() { Width = 140, Height = 27, Margin = new Padding(3, 2, 3, 3) };
			btn.Click += click;
			pnl.Controls.Add(btn);
			return btn;
		}

		private ToolPrivateOptions PrivateConfig
		{
			get { return PrgOptions.PrivateConfig; }
		}

		private ModelOptions ModelConfig
		{
			get { return PrgOptions.ModelConfig; }
		}

		/// <summary>
		/// Sets the texts from the [Form] section, the column widths from the private options,
		/// the output settings from the model options, and fills the list.
		/// </summary>
		public void InitDialog(CommandHandler CmdHandler, int DialogIndex)
		{
			this.CmdHandler = CmdHandler;
			Behavior = CmdHandler.Definition.Behavior as ToolBehavior_CamForm;
			PrgOptions = CmdHandler.ToolOptions as MyProgramOptions;
			Nls = CmdHandler.ToolNls;

			Text = Nls.NLTranslate("Form", "MainCaption", Behavior.SEPartDoc != null ? Behavior.SEPartDoc.Name : "");
			lblCalculation.Text = Nls.NLTranslate("Form", "Calculation");
			btnSetCalculation.Text = Nls.NLTranslate("Form", "SetCalculation");
			grpOutput.Text = Nls.NLTranslate("Form", "Output");
			lblFileType.Text = Nls.NLTranslate("Form", "FileType");
			chkUserDefinedPath.Text = Nls.NLTranslate("Form", "UserDefinedPath");
			rbNewFile.Text = Nls.NLTranslate("Form", "ModeNewFile");
			rbInPlace.Text = Nls.NLTranslate("Form", "ModeInPlace");
			btnCreate.Text = Nls.NLTranslate("Form", "Create");
			btnRestoreNominal.Text = Nls.NLTranslate("Form", "RestoreNominal");
			btnStoreCalculations.Text = Nls.NLTranslate("Form", "StoreCalculations");
			btnClearCalculations.Text = Nls.NLTranslate("Form", "ClearCalculations");
			btnClose.Text = Nls.NLTranslate("Form", "Close");

			for (int i = 0; i < ColumnKeys.Length; i++)
				lvDims.Columns.Add(Nls.NLTranslate("Form", ColumnKeys[i]), PrivateConfig.ListColumnWidth[i]);

			foreach (string key in CalculationKeys)
				cboCalculation.Items.Add(Nls.NLTranslate("Form", key));
			cboCalculation.SelectedIndex = (int)ModelConfig.DefaultCalculationType;

			// The handlers write into the model options, which already hold these values.
			pgOutput.SelectedObject = ModelConfig;
			cboFileType.Items.AddRange(ModelConfig.FileTypeNames);
			cboFileType.SelectedIndex = (int)ModelConfig.OutFileType;
			chkUserDefinedPath.Checked = ModelConfig.UserDefinedPath;
			// Anything but in place, also the undefined mode of a new command, is a new file.
			if (ModelConfig.GenerateMode == CamModelGenerator.EModelGenerateMode.GenerateInPlace)
				rbInPlace.Checked = true;
			else
				rbNewFile.Checked = true;

			FillList();
		}

		#region List

		/// <summary>
		/// One row per dimension of the behavior's dictionary; without ShowAllDimensions only
		/// those with a tolerance or class. Rows that cannot take a CAM value are grey.
		/// </summary>
		private void FillList()
		{
			lvDims.BeginUpdate();
			lvDims.Items.Clear();
			foreach (SEComputedDimTolInfo dim in Behavior.DimDict.Values)
			{
				if (!PrivateConfig.ShowAllDimensions && !dim.DimInfo.HasTolerance)
					continue;
				ListViewItem item = new ListViewItem(dim.DimInfo.Name);
				for (int i = 1; i < ColumnKeys.Length; i++)
					item.SubItems.Add("");
				item.Tag = dim;
				item.Checked = dim.IsSelected;
				if (!dim.IsCAMEnabled)
					item.ForeColor = SystemColors.GrayText;
				FillRow(item);
				lvDims.Items.Add(item);
			}
			lvDims.EndUpdate();
		}

		private void FillRow(ListViewItem item)
		{
			SEComputedDimTolInfo dim = (SEComputedDimTolInfo)item.Tag;
			bool hasTol = dim.DimInfo.HasTolerance;
			item.SubItems[1].Text = FormatValue(dim, dim.DimInfo.InternalValue);
			item.SubItems[2].Text = dim.DimInfo.ToleranceString;
			item.SubItems[3].Text = hasTol ? FormatValue(dim, dim.DimInfo.UpperLimit) : "";
			item.SubItems[4].Text = hasTol ? FormatValue(dim, dim.DimInfo.LowerLimit) : "";
			item.SubItems[5].Text = dim.IsCAMEnabled ? CalculationText(dim.DimCamAction.CalculationOption) : "";
			item.SubItems[6].Text = dim.IsCAMEnabled && dim.DimCamAction.DoCalculation ? FormatValue(dim, dim.DimCamAction.CalcRoundedValue) : "";
			item.SubItems[7].Text = dim.ErrorText;
		}

		/// <summary>
		/// Lengths through the part's units, angles in degrees, with the decimals of the private
		/// options.
		/// </summary>
		private string FormatValue(SEComputedDimTolInfo dim, double internalValue)
		{
			if (dim.DimInfo.IsAngular)
				return dim.DimInfo.ToValueString(internalValue, PrivateConfig.AngleDecimalCount);
			return DimDictionary.ConvertDoubleToLength(Behavior.SEPartDoc.UnitsOfMeasure, internalValue, PrivateConfig.LengthDecimalCount, PrivateConfig.ShowUnits);
		}

		private string CalculationText(ToolGlobalOptions.ETypeOfCalculation calculation)
		{
			int idx = (int)calculation;
			return idx >= 0 && idx < cboCalculation.Items.Count ? (string)cboCalculation.Items[idx] : "";
		}

		/// <summary>
		/// A dimension that cannot take a CAM value keeps its check state.
		/// </summary>
		private void lvDims_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			SEComputedDimTolInfo dim = lvDims.Items[e.Index].Tag as SEComputedDimTolInfo;
			if (dim != null && !dim.IsCAMEnabled)
				e.NewValue = e.CurrentValue;
		}

		/// <summary>
		/// Mono does not take back a check that ItemCheck cancelled, so it is undone here.
		/// </summary>
		private void lvDims_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			SEComputedDimTolInfo dim = e.Item.Tag as SEComputedDimTolInfo;
			if (dim != null && !dim.IsCAMEnabled && e.Item.Checked)
				e.Item.Checked = false;
		}

		/// <summary>
		/// Sets the chosen calculation on the selected rows that can take a CAM value; a row that
		/// already holds a CAM value keeps it, so its stored nominal value is not lost.
		/// </summary>
		private void btnSetCalculation_Click(object sender, EventArgs e)
		{
			if (cboCalculation.SelectedIndex < 0)
				return;
			ToolGlobalOptions.ETypeOfCalculation calculation = (ToolGlobalOptions.ETypeOfCalculation)cboCalculation.SelectedIndex;
			foreach (ListViewItem item in lvDims.SelectedItems)
			{
				SEComputedDimTolInfo dim = (SEComputedDimTolInfo)item.Tag;
				if (!dim.IsCAMEnabled || !dim.DimCamAction.DimensionHasNominalValue)
					continue;
				dim.SetCalculation(calculation);
				FillRow(item);
			}
		}

		/// <summary>
		/// The check states become the dimensions' selection.
		/// </summary>
		private void TakeCheckStates()
		{
			foreach (ListViewItem item in lvDims.Items)
				((SEComputedDimTolInfo)item.Tag).IsSelected = item.Checked;
		}

		/// <summary>
		/// Reads the part's dimensions again into the behavior's dictionary and refills the list.
		/// </summary>
		private void ReadDimensions()
		{
			Behavior.DimDict = new DimDictionary(PrivateConfig, ModelConfig);
			Behavior.DimDict.ReadPartDims(Behavior.SEPartDoc, PrgOptions.ModelGenerator.GetCAMModelAttributes(Behavior.SEPartDoc));
			// ReadPartDims released the part document: it is taken again
			Behavior.SEPartDoc = CmdHandler.SEApplication.ActiveDocument as SolidEdgePart_VALRETIA.PartDocument;
			FillList();
		}

		private void SaveColumnWidths()
		{
			for (int i = 0; i < lvDims.Columns.Count; i++)
				PrivateConfig.ListColumnWidth[i] = lvDims.Columns[i].Width;
		}

		#endregion

		#region Output settings

		private void cboFileType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (PrgOptions != null && cboFileType.SelectedIndex >= 0)
				ModelConfig.OutFileType = (ToolGlobalOptions.EFileType)cboFileType.SelectedIndex;
		}

		private void chkUserDefinedPath_CheckedChanged(object sender, EventArgs e)
		{
			if (PrgOptions != null)
				ModelConfig.UserDefinedPath = chkUserDefinedPath.Checked;
		}

		private void rbGenerateMode_CheckedChanged(object sender, EventArgs e)
		{
			if (PrgOptions != null)
				ModelConfig.GenerateMode = rbInPlace.Checked ? CamModelGenerator.EModelGenerateMode.GenerateInPlace : CamModelGenerator.EModelGenerateMode.GenerateNewModelFile;
		}

		#endregion

		#region Actions

		private void SetStatus(string key, params object[] args)
		{
			ToolBaseFunctions.SetStatusBar(CmdHandler.SEApplication, Nls.NLTranslate("Messages", key, args));
		}

		/// <summary>
		/// A new generator takes the current model options; then either a new CAM file is written
		/// or the CAM values are set in this part, which is marked as a CAM model when all of them
		/// were set.
		/// </summary>
		private void btnCreate_Click(object sender, EventArgs e)
		{
			TakeCheckStates();
			PrgOptions.SetupModelGenerator(Nls, Behavior.SEPartDoc.FullName);
			CamModelGenerator gen = PrgOptions.ModelGenerator;
			gen.FillActions(Behavior.DimDict);
			if (ModelConfig.GenerateMode == CamModelGenerator.EModelGenerateMode.GenerateInPlace)
			{
				if (gen.DimActions.Count == 0)
				{
					SetStatus("NothingToApply");
					return;
				}
				if (gen.ApplyCamDimensions(Behavior.SEPartDoc))
				{
					gen.SetCAMModelAttributes(Behavior.SEPartDoc, true, ModelConfig);
					SetStatus("CamValuesApplied");
				}
				ReadDimensions();
			}
			else
			{
				if (gen.CreateCAMModel(CmdHandler.SEApplication))
					SetStatus("CamModelCreated", Path.Combine(gen.CamFileHandler.TargetPath, gen.CamFileHandler.TargetFileName));
				else
					SetStatus("CamModelNotCreated");
			}
		}

		private void btnRestoreNominal_Click(object sender, EventArgs e)
		{
			CamModelGenerator gen = PrgOptions.ModelGenerator;
			gen.RestoreNominalDimensions(Behavior.SEPartDoc, Behavior.DimDict);
			gen.DeleteCAMModelAttributes(Behavior.SEPartDoc);
			SetStatus("NominalRestored");
			ReadDimensions();
		}

		private void btnStoreCalculations_Click(object sender, EventArgs e)
		{
			TakeCheckStates();
			PrgOptions.ModelGenerator.SaveCalculatedDimensionInfos(Behavior.SEPartDoc, Behavior.DimDict);
			SetStatus("CalculationsSaved");
		}

		private void btnClearCalculations_Click(object sender, EventArgs e)
		{
			PrgOptions.ModelGenerator.ClearCalculatedInfos(Behavior.SEPartDoc, Behavior.DimDict);
			SetStatus("CalculationsCleared");
			ReadDimensions();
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
		/// The column widths go to the private options, which the framework saves after the
		/// forms are closed. The X box ends the command; the close is cancelled here because the
		/// framework closes the form itself, when the command no longer runs.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (e.Cancel || CmdHandler == null)
				return;
			SaveColumnWidths();
			if (CmdHandler.IsRunning)
			{
				e.Cancel = true;
				EndCommand();
			}
		}

		#endregion
	}
}
