using System;
using System.Collections.Generic;
using System.Linq;
using SolidEdgeFramework_VALRETIA;
using SolidEdgeFrameworkSupport_VALRETIA;
using SolidEdgeConstants_VALRETIA;
using VALRETIA.SolidEdge;
using VALRETIA.SolidEdge.Basic;
using VALRETIA.ToolsBase;

namespace VALRETIA.SETool_CamModeler
{
    /// <summary>
    /// Dictionary of computed dimension infos, keyed by the system name of the dimension
    /// </summary>
    class DimDictionary : Dictionary<string, SEComputedDimTolInfo>
    {
        /// <summary>
        /// Delegate to define progress events from outside like Title, Dimension: {0} from {1} dimensions
        /// </summary>
        public delegate void ProgressEvent();
        /// <summary>
        /// Init event method for external event 
        /// </summary>
        public event ProgressEvent InitProgressEvent;
        /// <summary>
        /// Next process step event method for external event
        /// </summary>
        public event ProgressEvent NextProgressStepEvent;

        /// <summary>
        /// Only 1 (local variables) and 2 (dimensions) select a query; 0 leaves the variable list
        /// null, so ReadPartDims throws and the outer catch makes it read nothing.
        /// </summary>
        private int _ProcessOption;
        private int _ProcessSteps;
        private ModelOptions _ModelConfig;

        /// <summary>
        /// Reads dimensions (process option 2) with the display settings of the private options
        /// </summary>
        internal DimDictionary(ToolPrivateOptions PrivateConfig, ModelOptions ModelConfig)
        {
            _ModelConfig = ModelConfig;
            ProcessOption = 2;
            DecimalsValue = PrivateConfig.LengthDecimalCount;
            DecimalsTolerance = PrivateConfig.LengthToleranceDecimalCount;
            ShowValueUnits = PrivateConfig.ShowUnits;
        }

        /// <summary>
        /// True, if the part read is a CAM model already
        /// </summary>
        internal bool IsCAMModel { get; private set; }

        /// <summary>
        /// True, if any dimension read has not a valid status
        /// </summary>
        internal bool DimensionErrorsFound { get; private set; }

        /// <summary>
        /// Number of driving dimensions that have a formula
        /// </summary>
        internal int DimsDrivingWithFormulaCount { get; private set; }

        /// <summary>
        /// Get the number of total process steps
        /// </summary>
        internal int ProcessSteps
        {
            get { return this._ProcessSteps; }
            private set { this._ProcessSteps = value; }
        }

        /// <summary>
        /// Get or set the global value decimals in this dictionary
        /// </summary>
        internal int DecimalsValue
        {
            get
            {
                // These properties forward to static fields of SEDimInfo and SEDimToleranceInfo, so
                // setting them changes the decimals for every instance, not only this dictionary.
                return SEDimInfo.ValueDecimals;
            }
            set
            {
                SEDimInfo.ValueDecimals = value;
            }
        }

        /// <summary>
        /// Get or set the global tolerance decimals in this dictionary
        /// </summary>
        internal int DecimalsTolerance
        {
            get
            {
                return SEDimToleranceInfo.ToleranceDecimals;
            }
            set
            {
                SEDimToleranceInfo.ToleranceDecimals = value;
            }
        }

        /// <summary>
        /// Shall we present the value with units, when returning value as string
        /// </summary>
        internal bool ShowValueUnits { get; set; }

        /// <summary>
        /// Define the process option (0 to 2), any other value is reset to 0
        /// </summary>
        internal int ProcessOption
        {
            set
            {
                // Values outside 0 to 2 are reset to 0.
                if (value > 2 || value < 0)
                {
                    this._ProcessOption = 0;
                }
                else
                {
                    this._ProcessOption = value;
                }
            }
            get
            {
                return this._ProcessOption;
            }
        }

        /// <summary>
        /// An event method to indicate the start of the progress
        /// </summary>
        protected virtual void OnRaiseProgressInit()
        {
            // If there are no subscribers, OurEvent will be null
            if (InitProgressEvent != null)
            {
                // Call the event
                InitProgressEvent();
            }
        }

        /// <summary>
        /// An event method to indicate something next steps
        /// </summary>
        protected virtual void OnRaiseProgressNext()
        {
            // If there are no subscribers, OurEvent will be null
            if (NextProgressStepEvent != null)
            {
                // Call the event
                NextProgressStepEvent();
            }
        }

        /// <summary>
        /// Read all dimensions from a SE Part Document and create a list of dimensions with some extra information
        /// e.g. just to calculate max, mean, min tolerance values (not included in plain SE Dimension objects)
        /// </summary>
        /// <param name="PartDoc"></param>
        internal void ReadPartDims(SolidEdgePart_VALRETIA.PartDocument PartDoc, bool isCAMModel)
        {
            Variables xVars = null;
            VariableList xVarList = null;
            string ClassDefaultFile = "";
            IsCAMModel = isCAMModel;

            try
            {
                try
                {   // try to get current class table file default settings 
                    object o = null;
                    // When the default tolerance file cannot be read, the class file stays empty
                    // and reading continues.
                    PartDoc.Application.GetGlobalParameter(ApplicationGlobalConstants.igUserDefaultToleranceFile, ref o);
                    ClassDefaultFile = o.ToString();
                }
                catch { }
                xVars = (Variables)PartDoc.Variables;
                if (this._ProcessOption == 1)
                {    // local - configuration
                    xVarList = (VariableList)xVars.Query("*", null, VariableVarType.igLocalVar, false);
                }
                else if (this._ProcessOption == 2)
                {    // only global - default dimensions
                    xVarList = (VariableList)xVars.Query("*", null, VariableVarType.igDimension, false);
                }
                // For an empty query result no progress events are raised and the dictionary stays
                // unchanged.
                if (xVarList.Count > 0)
                {
                    this._ProcessSteps = xVarList.Count;
                    OnRaiseProgressInit();

                    // These static settings are set before any dimension is read, because each new
                    // SEComputedDimTolInfo is built with them.
                    SEDimToleranceInfo.SEClassesFile = ClassDefaultFile;
                    SEDimToleranceInfo.ProcessUnitTolerances = true;
                    SEDimToleranceInfo.LimitDecimals = 2;
                    SEDimInfo.ShowTrailingZeros = true;

                    // read values
                    for (int i = 1; i <= xVarList.Count; i++)
                    {
                        object oItem = null;
                        try
                        {
                            // Progress is raised once for every variable, even for a variable that
                            // is not a dimension, so the step count matches ProcessSteps.
                            OnRaiseProgressNext();
                            oItem = xVarList.Item(i);
                            Dimension oDim = oItem as Dimension;
                            if (oDim != null)
                            {
                                SEComputedDimTolInfo oDimInfo = new SEComputedDimTolInfo(oDim, PartDoc, _ModelConfig, isCAMModel);
                                // Add throws on a duplicate SystemName; that dimension is then
                                // skipped by the inner catch, so calling this twice without
                                // clearing adds nothing new.
                                base.Add(oDimInfo.DimInfo.SystemName, oDimInfo);
                                DimensionErrorsFound |= oDimInfo.DimInfo.Status != DimStatusConstants.igDimValid;
                                if (oDimInfo.DimInfo.IsDriving && oDimInfo.DimInfo.Formula != "")
                                    DimsDrivingWithFormulaCount++;
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            // Every fetched item is released, also one that is no dimension or
                            // whose information could not be added.
                            ToolBaseFunctions.ReleaseCOM(oItem);
                        }
                    }
                }
            }
            catch (Exception)
            { }

            ToolBaseFunctions.ReleaseCOM(xVarList);
            ToolBaseFunctions.ReleaseCOM(xVars);
            // Also releases the caller's PartDoc reference, so the caller must not use that object
            // afterwards.
            ToolBaseFunctions.ReleaseCOM(PartDoc);
        }

        /// <summary>
        /// Return true, if there is another dimension then the default selection in the dictionary
        /// </summary>
        /// <returns>True, if any more dimensions in dictionary are marked as selected</returns>
        internal bool IsAnyDimensionSelected()
        {
            foreach (SEComputedDimTolInfo oDimInfo in this.Values)
            {
                // A dimension counts only when it is selected and its method is not none.
                if (oDimInfo.IsSelected && oDimInfo.DimCamAction.DoCalculation)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Convert a value in SI to Length (units in selection) 
        /// </summary>
        /// <param name="UOM">Length unit used</param>
        /// <param name="Value">Value that is to be converted</param>
        /// <param name="DecimalLength">Decimals for the value</param>
        /// <param name="ShowUnits">Use unit when show value, true, or without unit, false</param>
        /// <returns>String representation of distance in UOM units (len gth)</returns>
        static internal string ConvertDoubleToLength(UnitsOfMeasure UOM, double Value, int DecimalLength, bool ShowUnits)
        {
            string ValueString = string.Empty;
            int UnitTypeIndex = 1;      // distance
            object eDistancePrecision = null;

            // Negative values return an empty string instead of a formatted length.
            if (Value >= 0)
            {
                switch (DecimalLength)
                {
                    case 0:
                        eDistancePrecision = DistancePrecisionConstants.igDistDecimalZero;
                        break;
                    case 1:
                        eDistancePrecision = DistancePrecisionConstants.igDistDecimalOne;
                        break;
                    case 2:
                        eDistancePrecision = DistancePrecisionConstants.igDistDecimalTwo;
                        break;
                    case 3:
                        eDistancePrecision = DistancePrecisionConstants.igDistDecimalThree;
                        break;
                    case 4:
                        eDistancePrecision = DistancePrecisionConstants.igDistDecimalFour;
                        break;
                    case 5:
                        eDistancePrecision = DistancePrecisionConstants.igDistDecimalFive;
                        break;
                    case 6:
                        eDistancePrecision = DistancePrecisionConstants.igDistDecimalSix;
                        break;
                    case 7:
                        eDistancePrecision = DistancePrecisionConstants.igDistDecimalSeven;
                        break;
                    // Decimal counts outside 0 to 7 fall back to two decimals.
                    default:
                        eDistancePrecision = DistancePrecisionConstants.igDistDecimalTwo;
                        break;
                }

                ValueString = UOM.FormatUnit(UnitTypeIndex, Value, eDistancePrecision).ToString();

                if (!ShowUnits)
                {
                    // The unit is removed by cutting at the last space, e.g. "12.50 mm" becomes
                    // "12.50"; with no space the text is kept whole.
                    int pos = ValueString.LastIndexOf(" ");
                    if (pos > 0)
                    {
                        ValueString = ValueString.Substring(0, pos);
                    }
                }
            }
            else
            {
                return "";
            }

            return ValueString;
        }
    }
}
