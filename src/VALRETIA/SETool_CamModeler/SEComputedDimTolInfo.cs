using SolidEdgeFrameworkSupport_VALRETIA;
using VALRETIA.SolidEdge.Basic;

namespace VALRETIA.SETool_CamModeler
{
	/// <summary>
	/// One dimension of the part with its tolerance information, its CAM calculation and whether
	/// it can take a CAM value and is selected for it.
	/// </summary>
	class SEComputedDimTolInfo
	{
		ModelOptions _ModelConfig;

		internal SEComputedDimTolInfo(Dimension oDim, SolidEdgePart_VALRETIA.PartDocument PartDoc, ModelOptions ModelConfig, bool isCAMModel)
		{
			_ModelConfig = ModelConfig;
			DimInfo = new SEDimToleranceInfo(oDim);
			DimCamAction = new CamDimAction(oDim, ModelConfig.DefaultCalculationType);
			bool hasAttribute = DimCamAction.ReadDimensionAttribute(oDim, DimInfo);
			ErrorText = "";
			bool holeOk = true;
			if (!string.IsNullOrEmpty(oDim.HoleFeatureName))
			{
				SolidEdgePart_VALRETIA.Hole hole = PartDoc.Models.Item(1).Holes.Item(oDim.HoleFeatureName);
				holeOk = hole != null && hole.HoleData != null;
				if (holeOk)
					DimCamAction.SetHoleInformations(true, hole.IsUserPattern, hole.Name);
				else
					ErrorText = string.Format(hole == null ? ModelConfig.DimHoleErrorText : ModelConfig.DimHoleDataErrorText, oDim.HoleFeatureName);
			}
			bool formulaOk = DimInfo.IsDriving || DimInfo.Formula == "";
			if (DimInfo.Status != DimStatusConstants.igDimValid)
				ErrorText = ModelConfig.DimStatusLocalTexts[DimInfo.Status];
			else if (DimInfo.ToleranceError)
				ErrorText = ModelConfig.DimToleranceErrorText;
			else if (!formulaOk)
				ErrorText = ModelConfig.DimFormulaErrorText;

			// PMI (synchronous) dimensions take a CAM value only when they are to be processed
			IsCAMEnabled = DimInfo.Status == DimStatusConstants.igDimValid && !DimInfo.ToleranceError && formulaOk && holeOk
				&& DimInfo.HasTolerance && (!DimInfo.IsPMI || ModelConfig.ProcessSynchDimensions);
			// In a CAM model the current values are CAM values: the nominal values stay those stored
			SetCalculation(DimCamAction.CalculationOption, isCAMModel && hasAttribute);
			// A stored calculation wins over the filter
			IsSelected = IsCAMEnabled && (hasAttribute || IsSelectedByFilter(ModelConfig.DimensionSelectOption));
		}

		internal SEDimToleranceInfo DimInfo { get; private set; }

		internal CamDimAction DimCamAction { get; private set; }

		internal bool IsSelected { get; set; }

		internal bool IsCAMEnabled { get; private set; }

		internal bool HasCamAttribute
		{
			get { return DimCamAction.HasCamAttribute; }
		}

		/// <summary>
		/// Why the dimension can take no CAM value, or empty
		/// </summary>
		internal string ErrorText { get; private set; }

		/// <summary>
		/// Sets the calculation and computes the CAM value, rounded as the model options say
		/// </summary>
		internal void SetCalculation(ToolGlobalOptions.ETypeOfCalculation Calculation, bool useSavedNominal = false)
		{
			int decimals = DimInfo.IsAngular ? _ModelConfig.RoundAngToDecimals : _ModelConfig.RoundLinToDecimals;
			DimCamAction.SetDimensionCalculatedValue(DimInfo, Calculation, decimals, useSavedNominal);
		}

		private bool IsSelectedByFilter(ToolGlobalOptions.EDimSelectOption SelectOption)
		{
			switch (SelectOption)
			{
				case ToolGlobalOptions.EDimSelectOption.SelectDimsWithClass:
					return DimInfo.HasClass;
				case ToolGlobalOptions.EDimSelectOption.SelectDimsWithTolerance:
					return DimInfo.HasPlusMinusTolerance;
				case ToolGlobalOptions.EDimSelectOption.SelectDimsWithClassAndTol:
					return DimInfo.HasTolerance;
				default:
					return false;
			}
		}
	}
}
