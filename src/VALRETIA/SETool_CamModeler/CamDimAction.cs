/*
 * Holds, for one Solid Edge dimension, the settings that decide how it is changed for a CAM model:
 * its key, its variable table name, a nominal value, a calculation option, and the result rounded
 * to a number of decimals. The constructors take identity from the dimension.
 * SetDimensionCalculatedValue then fills the values from tolerance info. The attribute methods
 * store and restore nominal flag, nominal value, decimals and option in a "PBUCAMAction" attribute
 * set on the dimension. Hole details are set separately through SetHoleInformations.
 */
using System;
using VALRETIA.SolidEdge.Model;
using VALRETIA.SolidEdge.Basic;
using SolidEdgeFrameworkSupport_VALRETIA;

namespace VALRETIA.SETool_CamModeler
{
	class CamDimAction
	{
		//all dims
		string _Key;
		/// <summary>
		/// Starts true. Only ReadDimensionAttribute and ClearDimensionAttribute change it;
		/// WriteDimensionAttribute writes its own argument instead.
		/// </summary>
		bool _DimensionHasNominalValue;
		string _DimName;
		double _DimNominalValue;
		/// <summary>
		/// Stays 0 until SetDimensionCalculatedValue or ReadDimensionAttribute sets it.
		/// </summary>
		int _DecimalsRound;
		internal ToolGlobalOptions.ETypeOfCalculation _CalculationOption;
		double _CalculatedValue;
		double _CalcRoundedValue;

		//CalcAction Attribute with info about nominal value
		const string ATTR_HAS_NOMINAL = "HasNominalValue";
		/// <summary>
		/// Write and Read look these names up in the same attribute list, so renaming one breaks
		/// restoring saved settings.
		/// </summary>
		const string ATTR_NOMINAL_VALUE = "NominalValue";
		const string ATTR_DECIMALS = "DecimalsRound";
		const string ATTR_CALCULATION = "Calculation";

		SEAttributes Attrs;

		public CamDimAction(Dimension SEDim)
		{
			_Key = SEDim.get_Key();
			_DimName = SEDim.VariableTableName;
			_DimNominalValue = 0.0;
			_CalculatedValue = 0;
			_DimensionHasNominalValue = true;
			_CalculationOption = ToolGlobalOptions.ETypeOfCalculation.noCalc;
			IsHoleDim = false;
			IsHoleUserPattern = false;
			HoleFeatureName = "";
		}

		/// <summary>
		/// The default option set here holds only until SetDimensionCalculatedValue or
		/// ReadDimensionAttribute replaces it.
		/// </summary>
		public CamDimAction(Dimension SEDim, ToolGlobalOptions.ETypeOfCalculation defaultCalculationType) : this(SEDim)
		{
			_CalculationOption = defaultCalculationType;
		}

		#region Properties


		internal string Key
		{
			get
			{
				return _Key;
			}
		}
		internal bool HasCamAttribute { get; set; }

		internal bool DimensionHasNominalValue
		{
			get
			{
				return _DimensionHasNominalValue;
			}
		}

		internal string DimName
		{
			get
			{
				return _DimName;
			}
		}

		internal double DimNominalValue
		{
			get
			{
				return _DimNominalValue;
			}
		}

		internal int DecimalsRound
		{
			get
			{
				return _DecimalsRound;
			}
		}

		/// <summary>
		/// False only for noCalc, so every other option, user included, counts as a calculation.
		/// </summary>
		internal bool DoCalculation
		{
			get
			{
				return _CalculationOption != ToolGlobalOptions.ETypeOfCalculation.noCalc;
			}
		}

		internal ToolGlobalOptions.ETypeOfCalculation CalculationOption
		{
			get
			{
				return _CalculationOption;
			}
		}

		internal double CalculatedValue
		{
			get
			{
				return _CalculatedValue;
			}
		}

		internal double CalcRoundedValue
		{
			get
			{
				return _CalcRoundedValue;
			}
		}

		internal bool IsHoleDim { get; private set; }
		internal bool IsHoleUserPattern { get; private set; }
		internal string HoleFeatureName { get; private set; }

		#endregion

		#region Values
		/// <summary>
		/// With useSavedNominal, the rounded value is the dimension's current internal value,
		/// unrounded. The nominal value keeps whatever an earlier attribute read gave it, and
		/// CalculatedValue stays 0. Otherwise the current internal value becomes the nominal, and
		/// the chosen calculation is rounded to valueDecimals.
		/// </summary>
		internal void SetDimensionCalculatedValue(SEDimToleranceInfo dimInfo, ToolGlobalOptions.ETypeOfCalculation calculationOption, int valueDecimals, bool useSavedNominal)
		{
			_CalculationOption = calculationOption;
			_CalculatedValue = 0;
			_DecimalsRound = valueDecimals;
			if (useSavedNominal)
			{
				//noCalc
				_CalcRoundedValue = dimInfo.InternalValue;
				return;
			}

			_DimNominalValue = dimInfo.InternalValue;
			_CalculatedValue = CalcValue(dimInfo, calculationOption);
			_CalcRoundedValue = dimInfo.ToRoundedInternalValue(_CalculatedValue, DecimalsRound);
		}

		/// <summary>
		/// Max and min take the tolerance limits directly. Mean builds the value in display units
		/// and converts it. noCalc returns the current internal value; an option with no case
		/// returns 0.
		/// </summary>
		private double CalcValue(SEDimToleranceInfo dimInfo, ToolGlobalOptions.ETypeOfCalculation calculationOption)
		{
			double ret = 0;
			switch (calculationOption)
			{
				case ToolGlobalOptions.ETypeOfCalculation.maxCalc:
					ret = dimInfo.UpperLimit;
					break;
				case ToolGlobalOptions.ETypeOfCalculation.meanCalc:
					// Example: Value 10, UpperTol 0.2, LowerTol -0.1 gives 10 + 0.1 / 2 = 10.05
					// before conversion to internal units.
					ret = dimInfo.ToInternalValue(dimInfo.Value + (dimInfo.UpperTol + dimInfo.LowerTol) / 2.0);
					break;
				case ToolGlobalOptions.ETypeOfCalculation.minCalc:
					ret = dimInfo.LowerLimit;
					break;
				case ToolGlobalOptions.ETypeOfCalculation.user:
					throw new NotImplementedException();
				case ToolGlobalOptions.ETypeOfCalculation.noCalc:
					ret = dimInfo.InternalValue;
					break;
			}

			return ret;
		}

		internal void SetHoleInformations(bool isHole, bool isUserPattern, string holeName)
		{
			IsHoleDim = isHole;
			IsHoleUserPattern = isUserPattern;
			HoleFeatureName = holeName;
		}

		#endregion

		#region Read and write Attributes

		/// <summary>
		/// isNominal tells whether the dimension holds its nominal value; the action's own flag
		/// stays as read, since a CAM file's copy takes the attribute while the part read keeps
		/// its nominal values.
		/// </summary>
		public void WriteDimensionAttribute(Dimension SEDim, bool isNominal = false)
		{
			//Attribut erstellen
			Attrs = new SEAttributes();
			Attrs.AttributeListName = "PBUCAMAction";
			Attrs.SetAttributeByName(SEDim, ATTR_HAS_NOMINAL, isNominal.ToString());
			Attrs.SetAttributeByName(SEDim,ATTR_NOMINAL_VALUE, this.DimNominalValue);
			Attrs.SetAttributeByName(SEDim, ATTR_DECIMALS, this.DecimalsRound.ToString());
			Attrs.SetAttributeByName(SEDim, ATTR_CALCULATION, ((int)this.CalculationOption).ToString());
			HasCamAttribute = true;
		}

		/// <summary>
		/// Returns false and leaves every field untouched when the dimension has no attributes in
		/// the list; otherwise it overwrites the four stored settings.
		/// </summary>
		public bool ReadDimensionAttribute(Dimension SEDim, SEDimToleranceInfo DimInfo)
		{
			Attrs = new SEAttributes();
			Attrs.AttributeListName = "PBUCAMAction";
			if (Attrs.get_AttributesCount(SEDim) > 0)
			{
				int optioncode = 0;
				// A missing or unparsable entry makes TryParse store false in the field.
				bool.TryParse(Attrs.GetAttributeByName(SEDim, ATTR_HAS_NOMINAL), out _DimensionHasNominalValue);
				_DimNominalValue = Attrs.GetDoubleValue(SEDim, ATTR_NOMINAL_VALUE);
				int.TryParse(Attrs.GetAttributeByName(SEDim, ATTR_DECIMALS), out _DecimalsRound);
				// An unparsable code leaves 0, and the cast below accepts any integer without a
				// range check.
				int.TryParse(Attrs.GetAttributeByName(SEDim, ATTR_CALCULATION), out optioncode);
				_CalculationOption = (ToolGlobalOptions.ETypeOfCalculation)optioncode;
				HasCamAttribute = true;
				return true;
			}
			else
			{
				return false;
			}

		}

		/// <summary>
		/// Deletes the whole attribute set by its list name, so all four stored entries go at once.
		/// </summary>
		public void ClearDimensionAttribute(Dimension SEDim, bool isNominal)
		{
			_DimensionHasNominalValue = isNominal;
			//Attribut löschen
			Attrs = new SEAttributes();
			Attrs.DeleteAttributeSetByName(SEDim, "PBUCAMAction");
			HasCamAttribute = false;
		}
		#endregion


		public override string ToString()
		{
			// Shows the unrounded CalculatedValue, which is 0 after a saved-nominal update.
			return string.Format("CalcDim: {0} ({1}), Method={2}, Value={3}", DimName, DoCalculation, CalculationOption, CalculatedValue);
		}
	}
}
