/*
 * Produces a CAM variant of a Solid Edge part. CreateCAMModel copies the active part to a temp
 * file and opens the copy. DoActionsInPart then hides reference planes, sets properties, strips
 * tolerances and formulas, writes the computed dimension values and stamps model-level attributes.
 * CamExportFileHandler finally saves the copy under a derived name in the target folder and
 * deletes the temp file. The same routines can also apply values in place, restore nominal values,
 * or only save or clear the per-dimension calculation attributes. FillActions must run first,
 * because SetCamDimensions works only from the action list and the RemoveAllFormulas flag that it
 * sets. GetCAMModelAttributes writes stored settings back into the shared ModelOptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALRETIA.ToolsBase;
using VALRETIA.SolidEdge.Basic;
using SEConstants = SolidEdgeConstants_VALRETIA;
using SEFramework = SolidEdgeFramework_VALRETIA;
using SEFSupport = SolidEdgeFrameworkSupport_VALRETIA;
using SEModel = SolidEdgePart_VALRETIA;


namespace VALRETIA.SETool_CamModeler
{
    /// <summary>
    /// object that produces a cam model based on user defined options
    /// The active part is copied to a temp file (CAM_Temp.par in the application data folder)
    /// In the temp part the dimensions are modified according to the choices made
    /// and the file is saved in the target path with the cam file name
    /// </summary>
    internal partial class CamModelGenerator
    {
        #region Attributes

        /// <summary>
        /// Actions to apply, rebuilt by FillActions. It holds only dimensions that are CAM-enabled,
        /// selected and ask for a calculation, and SetCamDimensions iterates it. The DimActions
        /// property hands out this same list instance.
        /// </summary>
        private List<CamDimAction> _DimActions;
        /// <summary>
        /// Set by FillActions when at least one driving dimension has a formula. When true,
        /// SetCamDimensions clears the formula of every dimension in the part, not only of those
        /// that have an action.
        /// </summary>
        private bool RemoveAllFormulas;
        /// <summary>
        /// Shared with the file handler, which reads naming options from it. GetCAMModelAttributes
        /// overwrites several of its fields with values stored in a part.
        /// </summary>
        private ModelOptions ModelConfig;

        #endregion

        #region Constructors

        /// <summary>
        /// Joins the temp folder and the temp file name in BuildTempFileName.
        /// </summary>
        const string fileSeparator = "\\";

        /// <summary>
        /// The part file is set before SetTargetPath, because with a non-user-defined path the
        /// target folder is taken from the directory of that part file. Reversing the two calls
        /// would derive the folder from an unset name.
        /// </summary>
        internal CamModelGenerator(ModelOptions modelConfig, string PartFileName)
        {
            _DimActions = new List<CamDimAction>();
            ModelConfig = modelConfig;
            // The handler constructor maps DefaultCalculationType to the summary method used for
            // automatic file suffixes.
            CamFileHandler = new CamExportFileHandler(modelConfig);              
            CamFileHandler.SetPartFile(PartFileName);
            CamFileHandler.CustSuffix = modelConfig.SuffixText;
            CamFileHandler.FileSuffixOption = modelConfig.SuffixMethod;
            CamFileHandler.OutputFileType = modelConfig.OutFileType;
            CamFileHandler.SetTargetPath(modelConfig.UserDefinedPath, modelConfig.OutFilePath);
            CamFileHandler.Comment = modelConfig.Comment;
        }

        #endregion

        #region Operations

        #region DimActionsList

        /// <summary>
        /// clears the calculations and the target file
        /// </summary>
        internal void ClearActions()
        {
            // Emptying the part file makes TargetFileName return "", so CreateCAMModel returns
            // false until a part file is set again.
            _DimActions.Clear();
            CamFileHandler.SetPartFile("");

        }

        /// <summary>
        /// Fill the dimension action list 
        /// data source for both the dimensions and the holes
        /// and the cross reference files are maintained
        /// </summary>
        /// <param name="DimList"></param>
        internal void FillActions(DimDictionary DimList)
        {
            // Cleared first so repeated calls rebuild the list instead of appending duplicates.
            _DimActions.Clear();
            // Any driving dimension with a formula switches on formula removal for the whole part.
            RemoveAllFormulas = DimList.DimsDrivingWithFormulaCount > 0;
            foreach (SEComputedDimTolInfo dim in DimList.Values)
            {
                // All three conditions must hold. A CAM-enabled dimension that is unselected, or
                // whose action does no calculation, gets no action.
                if( dim.IsCAMEnabled && dim.DimCamAction.DoCalculation
                    && dim.IsSelected)
                    _DimActions.Add(dim.DimCamAction);
            }
        }

        #endregion

        #region Creates and Modifies the cam model

        /// <summary>
        /// Returns true only after the copy was modified, saved to the target and the temp file
        /// deleted. It returns false on every earlier stop: no target name, no active part, the
        /// active part being the temp file, a refused or failed file preparation, a failed copy,
        /// failed dimension actions or a failed save. Once DisplayAlerts has been switched off,
        /// each later exit switches it back on.
        /// </summary>
        internal bool CreateCAMModel(SolidEdgeFramework_VALRETIA.Application SEAppl)
        {
            SEModel.PartDocument oDoc = null;
            SEModel.PartDocument oNewDoc = null;

            // An empty name means no part file is set or the options are null, so there is nothing
            // to build.
            if (CamFileHandler.TargetFileName != string.Empty)
            {
                // With an empty path argument, BuildTempFileName places the temp file in the
                // application data temp folder.
                string TempFileName = CamFileHandler.BuildTempFileName(CamFileHandler.ActivePartFileName, "");
                try
                {
                    // The cast throws when there is no active document or it is not a part. The
                    // exception is swallowed, oDoc stays null, and the method returns false.
                    oDoc = (SEModel.PartDocument)SEAppl.ActiveDocument;
                }
                catch (Exception)
                {
                    // do nothing
                }

                if (oDoc != null)
                {
                    // When the open document is the temp file itself, PrepareFiles would have to
                    // delete a file that is in use, so the user is asked to close it first.
                    if (oDoc.FullName == TempFileName)
                    {
                        System.Windows.Forms.MessageBox.Show(VALRETIATool.ToolNls.NLTranslate("Messages", "CloseTempFile"), "CAM Modeler", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                        return false;
                    }

                    // PrepareFiles removes a leftover temp file and, after asking the user, an
                    // existing target file. It returns false if the user declines or a delete
                    // fails.
                    if (CamFileHandler.PrepareFiles(TempFileName, true))
                    {
                        // Switched off so that Solid Edge prompts do not interrupt the save-copy,
                        // open and save-as steps that follow.
                        SEAppl.DisplayAlerts = false;
                        oNewDoc = SaveActiveDocumentAsTempFile(SEAppl, oDoc, TempFileName);

                        if (oNewDoc != null)
                        {
                            // On failure the unsaved copy is closed without saving and the temp
                            // file is removed.
                            if (DoActionsInPart(oNewDoc))
                            {
                                // On success this call has already closed the copy. The original
                                // part is then reactivated so the user returns to it.
                                if (CamFileHandler.SaveCAMPartAndDeleteTmpFile(oNewDoc, TempFileName))
                                {
                                    SEAppl.DoIdle();
                                    oNewDoc = null;
                                    oDoc.Activate();
                                    oDoc = null;
                                    SEAppl.DisplayAlerts = true;
                                }
                                else
                                {
                                    // The save helper has already shown an error and tried to
                                    // close the copy and delete the temp file.
                                    SEAppl.DoIdle();
                                    SEAppl.DisplayAlerts = true;
                                    return false;
                                }
                            }
                            else
                            {
                                // The unsaved copy is closed and its temp file removed.
                                oNewDoc.Close(false, Type.Missing, Type.Missing);
                                System.IO.File.Delete(TempFileName);
                                SEAppl.DisplayAlerts = true;
                                return false;
                            }
                        }
                        else
                        {
                            SEAppl.DisplayAlerts = true;
                            return false;
                        }
                        SEAppl.DisplayAlerts = true;
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return false;

        }

        /// <summary>
        /// Applies the calculated values to the given document in place. Tolerances are kept
        /// (RemoveTolerances is false) and formulas are removed only if FillActions found driving
        /// formulas. Returns false without touching the part when no actions were filled.
        /// </summary>
        internal bool ApplyCamDimensions(SEModel.PartDocument ParDoc)
        {
            if (DimActions.Count == 0)
                return false;

            return SetCamDimensions(ParDoc, RemoveAllFormulas, false, true);

        }

        /// <summary>
        /// Puts each dimension that carries a CAM attribute back to its nominal value and clears
        /// that attribute.
        /// </summary>
        internal bool RestoreNominalDimensions(SEModel.PartDocument ParDoc, DimDictionary Dims)
        {
            return SetNominalDimensions(ParDoc, Dims, true);
        }

        /// <summary>
        /// Stores each dimension's calculation choice as a dimension attribute without changing any
        /// values.
        /// </summary>
        internal bool SaveCalculatedDimensionInfos(SEModel.PartDocument ParDoc, DimDictionary Dims)
        {
            return SaveDimensionCalculations(ParDoc, Dims);
        }

        /// <summary>
        /// Removes the CAM attribute from every dimension that has one; the returned error flag is
        /// dropped.
        /// </summary>
        internal void ClearCalculatedInfos(SEModel.PartDocument ParDoc, DimDictionary Dims)
        {
            ClearDimensionCalculations(ParDoc, Dims);
        }

        #region Attributes handling

        /// <summary>
        /// Writes the generation settings into the attribute set "PBUCAMAction" on the first model.
        /// Enums are stored as integer strings, so GenerateInPlace is stored as "2". The timestamp
        /// uses UTC in the sortable "s" pattern with the invariant culture. GetCAMModelAttributes
        /// reads the same names back.
        /// </summary>
        internal void SetCAMModelAttributes(SEModel.PartDocument parDoc, 
                            bool isCAM, ModelOptions ModelOptions)
        {

            VALRETIA.SolidEdge.Model.SEAttributes attributes = new VALRETIA.SolidEdge.Model.SEAttributes() { AttributeListName = "PBUCAMAction" };
            // Solid Edge collections are 1-based, so Item(1) is the first model of the part.
            SEModel.Model model = parDoc.Models.Item(1);
            attributes.SetAttributeByName(model, ATTR_IS_CAM_MODEL, isCAM.ToString());
            attributes.SetAttributeByName(model, ATTR_GEN_MODE, ((int)ModelOptions.GenerateMode).ToString());
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.InvariantCulture;
            attributes.SetAttributeByName(model, ATTR_DATE_CAM_MODEL, DateTime.UtcNow.ToString("s", culture));
            attributes.SetAttributeByName(model, ATTR_DEF_CALCULATION, ((int)ModelOptions.DefaultCalculationType).ToString());
            attributes.SetAttributeByName(model, ATTR_DIM_FILTER, ((int)ModelOptions.DimensionSelectOption).ToString());
            attributes.SetAttributeByName(model, ATTR_USE_SYNCH, ModelOptions.ProcessSynchDimensions.ToString());
        }

        /// <summary>
        /// Removes the whole "PBUCAMAction" set from the first model, including every value written
        /// by SetCAMModelAttributes.
        /// </summary>
        internal void DeleteCAMModelAttributes(SEModel.PartDocument parDoc)
        {
            VALRETIA.SolidEdge.Model.SEAttributes attributes = new VALRETIA.SolidEdge.Model.SEAttributes();
            attributes.AttributeListName = "PBUCAMAction";
            SEModel.Model model = parDoc.Models.Item(1);
            attributes.DeleteAttributeSetByName(model, "PBUCAMAction");
        }

        /// <summary>
        /// Returns true only when the set has attributes and IsCamModel parses as true. In that
        /// case the stored settings are copied into ModelConfig. Each value that fails to parse or
        /// is rejected leaves the current setting in place. A missing or non-boolean IsCamModel
        /// makes TryParse yield false, so the method returns false and ModelConfig stays unchanged.
        /// </summary>
        internal bool GetCAMModelAttributes(SEModel.PartDocument ParDoc)
        {
            VALRETIA.SolidEdge.Model.SEAttributes attributes = new VALRETIA.SolidEdge.Model.SEAttributes();
            attributes.AttributeListName = "PBUCAMAction";
            SEModel.Model model = ParDoc.Models.Item(1);
            if (attributes.get_AttributesCount(model) > 0)
            {
                string camModelAttributeValue = attributes.GetAttributeByName(model, ATTR_IS_CAM_MODEL);
                bool isCAM;
                bool.TryParse(camModelAttributeValue, out isCAM);
                int intValue;
                // Only the true case has work to do. A false value falls through to return false.
                switch (isCAM)
                {
                    case true:
                        string generateModeValue = attributes.GetAttributeByName(model, ATTR_GEN_MODE);

                        EModelGenerateMode CamModelGenerateMode = EModelGenerateMode.GenerateUndefined;

                        // A stored 0 (GenerateUndefined) keeps the current mode. Any other integer
                        // that parses is assigned to ModelConfig.
                        if (int.TryParse(generateModeValue, out intValue))
                        {
                            CamModelGenerateMode = (EModelGenerateMode)intValue;
                            switch (CamModelGenerateMode)
                            {
                                case EModelGenerateMode.GenerateUndefined:
                                    // keep original
                                    break;
                                default:
                                    ModelConfig.GenerateMode = CamModelGenerateMode;
                                    break;
                            }
                        }

                        string defCalculationValue = attributes.GetAttributeByName(model, ATTR_DEF_CALCULATION);
                        ToolGlobalOptions.ETypeOfCalculation defaultCalculationType = ToolGlobalOptions.ETypeOfCalculation.noCalc;

                        if (int.TryParse(defCalculationValue, out intValue))
                        {
                            // The value must be a defined calculation type and must also differ
                            // from the integer of GenerateUndefined (0). So a stored calculation
                            // type whose integer is 0 is never applied.
                            if (Enum.IsDefined(typeof(ToolGlobalOptions.ETypeOfCalculation), intValue)
                                && (intValue != (int)EModelGenerateMode.GenerateUndefined))
                            {
                                defaultCalculationType = (ToolGlobalOptions.ETypeOfCalculation)intValue;
                                ModelConfig.DefaultCalculationType = defaultCalculationType;
                            }
                        }
                        string selOptionValue = attributes.GetAttributeByName(model, ATTR_DIM_FILTER);
                        ToolGlobalOptions.EDimSelectOption CamModelDimSelectOption = ToolGlobalOptions.EDimSelectOption.UserDefined;
                        if (int.TryParse(selOptionValue, out intValue))
                        {
                            if (Enum.IsDefined(typeof(ToolGlobalOptions.EDimSelectOption), intValue))
                            {
                                CamModelDimSelectOption = (ToolGlobalOptions.EDimSelectOption)intValue;
                                // A stored SelectDimsWithClassAndTol is not restored. Every other
                                // defined selection option replaces the current one.
                                if(CamModelDimSelectOption != ToolGlobalOptions.EDimSelectOption.SelectDimsWithClassAndTol)
                                    ModelConfig.DimensionSelectOption = CamModelDimSelectOption;
                            }
                        }

                        string synchDimFilter = attributes.GetAttributeByName(model, ATTR_USE_SYNCH);
                        bool useSynchDimFilter;
                        if (bool.TryParse(synchDimFilter, out useSynchDimFilter))
                        {
                            ModelConfig.ProcessSynchDimensions = useSynchDimFilter;
                        }

                        string camModelDate = attributes.GetAttributeByName(model, ATTR_DATE_CAM_MODEL);
                        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.InvariantCulture;
                        DateTime camModelDateUTC;
                        // The parsed date is kept in CamModelGenerateUTCDate. If parsing fails,
                        // the property keeps its previous value.
                        if (DateTime.TryParse(camModelDate, out camModelDateUTC))
                        {
                            CamModelGenerateUTCDate = camModelDateUTC;
                        }
                        break;
                }
                return isCAM;
            }
            else
                return false;
        }

        #endregion

        #endregion

        #region Cam Model creation private methods

        /// <summary>
        /// SaveCopyAs writes the copy while the original stays open under its own path. The copy is
        /// then opened and becomes the document that gets modified. Any failure shows the path and
        /// error text and returns null.
        /// </summary>
        private SEModel.PartDocument SaveActiveDocumentAsTempFile(SEFramework.Application SEApp, SEModel.PartDocument oDoc, string TempFileName)
        {
            int idx = 0;
            try
            {
                oDoc.SaveCopyAs(TempFileName);
                return (SEModel.PartDocument)SEApp.Documents.Open(TempFileName);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(VALRETIATool.ToolNls.GetNLString("Messages.ErrorFileSave", ref idx, TempFileName, ex.Message), "CAM Modeler", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return null;
            }
        }



        /// <summary>
        /// Runs the steps in a fixed order: view preparation, properties, dimensions, attributes.
        /// It stops at the first step that fails. The model is marked as a CAM model only after
        /// every dimension change succeeded.
        /// </summary>
        private bool DoActionsInPart(SEModel.PartDocument oNewDoc)
        {
            // object that handle the target documents
            if (CamFileHandler.PrepareNewPart(oNewDoc))
            {
                if (SetProperties(oNewDoc))
                {
                    // remove formulas and tolerances; Modify the cam dimensions
                    if (SetCamDimensions(oNewDoc, RemoveAllFormulas, true, true))
                    {
                        // record the cam model generation mode
                        SetCAMModelAttributes(oNewDoc, true, ModelConfig);
                        return true;
                    }
                    else
                        return false;

                }
                else
                    return false;
            }
            else
                return false;

        }


        /// <summary>
        /// Works in two phases. First, if tolerances or formulas are to be removed, every dimension
        /// in the part is visited. Second, each action in DimActions is applied. A failure on one
        /// dimension records an error and processing continues, so the result is false if anything
        /// failed. When SetCamValues is false, only the attributes are written and no values
        /// change.
        /// </summary>
        private bool SetCamDimensions(SEModel.PartDocument PartDoc, bool RemoveFormulas, bool RemoveTolerances, bool SetCamValues)
        {
            SEFSupport.Dimension oSETransDim;
            SEFramework.VariableList oVarList = null;
            SEFramework.Variables oParVariables = null;

            int idx = 0;

            bool hasErrors = false;

            oParVariables = (SEFramework.Variables)PartDoc.Variables;

            if (RemoveTolerances | RemoveFormulas)
            {
                // The "*" pattern with VarTypeBoth returns all variables and dimensions. OfType
                // then keeps only the dimensions.
                oVarList = (SEFramework.VariableList)oParVariables.Query("*", null, SEConstants.VariableVarType.SeVariableVarTypeBoth, false);
                foreach (SEFSupport.Dimension oSEParDim in oVarList.OfType<SEFSupport.Dimension>())
                {
                    // Keeps the Windows message loop running during what can be a long pass over
                    // all dimensions.
                    System.Windows.Forms.Application.DoEvents();
                    try
                    {
                        if (RemoveTolerances)
                        {
                            // The standard limit-and-fit tolerance is switched off and display is
                            // set to nominal, so the tolerance strings cleared below are no longer
                            // shown.
                            oSEParDim.UseStandardLimitAndFitTolerance = false;
                            oSEParDim.DisplayType = SEFSupport.DimDispTypeConstants.igDimDisplayTypeNominal;
                            oSEParDim.PrimaryLowerTolerance = string.Empty;
                            oSEParDim.PrimaryUpperTolerance = string.Empty;
                            oSEParDim.PrimaryToleranceSymbol = string.Empty;
                            oSEParDim.HoleClassString = string.Empty;
                            oSEParDim.Style.PrimaryTrailingZeros = true;
                        }
                        if (RemoveFormulas)
                        {
                            if (!string.IsNullOrEmpty(oSEParDim.Formula))
                            {
                                // Clearing the formula stops it from driving the dimension, so the
                                // value written later stays in place.
                                oSEParDim.Formula = "";
                            }
                        }
                        // Each dimension's COM reference is released as soon as it has been
                        // handled.
                        ToolBaseFunctions.ReleaseCOM(oSEParDim);
                    }
                    catch
                    {
                        hasErrors = true;
                    }
                }
            }

            foreach (CamDimAction dimAction in DimActions)
            {
                // noCalc means no change for this dimension.
                if (dimAction.CalculationOption != ToolGlobalOptions.ETypeOfCalculation.noCalc)
                {
                    // Dimensions without a nominal value are skipped silently.
                    if (dimAction.DimensionHasNominalValue)
                    {
                        // Hole dimensions are changed through PartHoles. The matching dimension is
                        // then looked up only to store the attribute. The continue statement skips
                        // the variable query used for ordinary dimensions.
                        if (dimAction.IsHoleDim)
                        {
                            if (PartHoles.SetHoleDimension(dimAction, PartDoc, true))
                            {
                                oSETransDim = oParVariables.Translate(dimAction.DimName) as SEFSupport.Dimension;
                                if (oSETransDim != null)
                                    dimAction.WriteDimensionAttribute(oSETransDim);
                                else
                                {
                                    System.Windows.Forms.MessageBox.Show(VALRETIATool.ToolNls.GetNLString("Messages.DimensionNotFound", ref idx, dimAction.DimName), "CAM Modeler", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                                    hasErrors = true;
                                }
                            }
                            else
                            {
                                System.Windows.Forms.MessageBox.Show(VALRETIATool.ToolNls.GetNLString("Messages.HoleNotFound", ref idx, dimAction.DimName), "CAM Modeler", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                                hasErrors = true;
                            }
                            continue;
                        }
                        else
                        {
                            // Looks the dimension up by name. Item(1) below takes the first match.
                            oVarList = (SEFramework.VariableList)oParVariables.Query(dimAction.DimName, null, SEConstants.VariableVarType.SeVariableVarTypeBoth, false);
                        }

                        if (oVarList.Count > 0)
                        {
                            oSETransDim = (SEFSupport.Dimension)oVarList.Item(1);
                            if (SetCamValues)
                            {
                                dimAction.WriteDimensionAttribute(oSETransDim);

                                // Only driving (constraint) dimensions accept a new value. A
                                // driven dimension is reported as not changed and counted as an
                                // error.
                                if (oSETransDim.Constraint)
                                {
                                    try
                                    {
                                        // The rounded calculated value is written. The dimension
                                        // comment records which calculation was applied, and the
                                        // attribute is written again after the change.
                                        oSETransDim.Value = dimAction.CalcRoundedValue;
                                        oSETransDim.SetComment("CAM Modeler: set to " + dimAction.CalculationOption);
                                        dimAction.WriteDimensionAttribute(oSETransDim);
                                    }
                                    catch (Exception)
                                    {
                                        System.Windows.Forms.MessageBox.Show(VALRETIATool.ToolNls.GetNLString("Messages.DimensionNotChanged", ref idx, dimAction.DimName + "=" + dimAction.CalcRoundedValue.ToString()), "CAM Modeler", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                                        hasErrors = true;
                                    }
                                }
                                else
                                {
                                    System.Windows.Forms.MessageBox.Show(VALRETIATool.ToolNls.GetNLString("Messages.DimensionNotChanged", ref idx, dimAction.DimName), "CAM Modeler", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                                    hasErrors = true;
                                }
                            }
                            else
                                dimAction.WriteDimensionAttribute(oSETransDim, true);
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show(VALRETIATool.ToolNls.GetNLString("Messages.DimensionNotFound", ref idx, dimAction.DimName), "CAM Modeler", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            hasErrors = true;
                        }
                    }
                }

            }
            return !hasErrors;
        }

        /// <summary>
        /// Visits only dimensions that carry a CAM attribute. Holes are reset through PartHoles
        /// with the false flag. Other dimensions are found by system name, set to the nominal value
        /// and have their comment emptied. ClearAttribute chooses between removing the attribute
        /// and rewriting it. The result is false if any dimension could not be found.
        /// </summary>
        private bool SetNominalDimensions(SEModel.PartDocument PartDoc, DimDictionary Dims, bool ClearAttribute)
        {
            SEFSupport.Dimension oSETransDim;
            SEFramework.VariableList oVarList = null;
            SEFramework.Variables oParVariables = null;

            int idx = 0;

            bool hasErrors = false;
            oParVariables = (SEFramework.Variables)PartDoc.Variables;
         
            foreach (SEComputedDimTolInfo tolDim in Dims.Values)
            {
                if (tolDim.HasCamAttribute)
                {
                    if (tolDim.DimCamAction.IsHoleDim)
                    {
                        if (PartHoles.SetHoleDimension(tolDim.DimCamAction, PartDoc, false))
                        {
                            oSETransDim = oParVariables.Translate(tolDim.DimCamAction.DimName) as SEFSupport.Dimension;
                            if (oSETransDim != null)
                            {
                                if (ClearAttribute)
                                    tolDim.DimCamAction.ClearDimensionAttribute(oSETransDim, true);
                                else
                                    tolDim.DimCamAction.WriteDimensionAttribute(oSETransDim, true);
                            }
                            else
                            {
                                System.Windows.Forms.MessageBox.Show(VALRETIATool.ToolNls.GetNLString("Messages.DimensionNotFound", ref idx, tolDim.DimCamAction.DimName), "CAM Modeler", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                                hasErrors = true;
                            }
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show(VALRETIATool.ToolNls.GetNLString("Messages.HoleNotFound", ref idx, tolDim.DimCamAction.DimName), "CAM Modeler", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            hasErrors = true;
                        }
                        continue;
                    }
                    else
                    {
                        // The lookup uses the system name, while the error message shows the
                        // display name.
                        oVarList = (SEFramework.VariableList)oParVariables.Query(tolDim.DimInfo.SystemName, null, SEConstants.VariableVarType.SeVariableVarTypeBoth, false);
                    }
                    if (oVarList.Count > 0)
                    {

                        oSETransDim = (SEFSupport.Dimension)oVarList.Item(1);
                        // The nominal value is written before the attribute is handled and the
                        // comment is emptied.
                        oSETransDim.Value = tolDim.DimCamAction.DimNominalValue;
                        if (ClearAttribute)
                            tolDim.DimCamAction.ClearDimensionAttribute(oSETransDim, true);
                        else
                            tolDim.DimCamAction.WriteDimensionAttribute(oSETransDim, true);
                        oSETransDim.SetComment("");
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show(VALRETIATool.ToolNls.GetNLString("Messages.DimensionNotFound", ref idx, tolDim.DimInfo.Name), "CAM Modeler", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                        hasErrors = true;
                    }
                }
            }
            return !hasErrors;
        }

        /// <summary>
        /// Stores calculation choices only for CAM-enabled dimensions. An unselected dimension that
        /// has an attribute loses it. A selected dimension gets its attribute written, or cleared
        /// if its action is noCalc. A dimension that cannot be found is reported by GetDimByName
        /// and makes the result false.
        /// </summary>
        private bool SaveDimensionCalculations(SEModel.PartDocument PartDoc, DimDictionary Dims)
        {
            bool hasErrors = false;
            SEFSupport.Dimension oSEParDim;
            SEFramework.Variables oParVariables = null;
            oParVariables = (SEFramework.Variables)PartDoc.Variables;

            foreach (SEComputedDimTolInfo DimInfoToSave in Dims.Values)
            {
                if (DimInfoToSave.IsCAMEnabled)
                {
                    if (!DimInfoToSave.IsSelected)
                    {
                        // if is selected false and it has cam attribtues then clear them
                        if (DimInfoToSave.HasCamAttribute)
                        {
                            oSEParDim = GetDimByName(oParVariables, DimInfoToSave.DimCamAction.DimName);
                            if (oSEParDim != null)
                                DimInfoToSave.DimCamAction.ClearDimensionAttribute(oSEParDim, true);
                            else
                                hasErrors = true;
                        }
                    }
                    else  // selected
                    {
                        oSEParDim = GetDimByName(vars: oParVariables, dimName: DimInfoToSave.DimCamAction.DimName);
                        if (oSEParDim != null)
                        {
                            // A selected dimension with noCalc has its attribute removed, so
                            // only real calculations are saved in the part.
                            if (DimInfoToSave.DimCamAction.CalculationOption == ToolGlobalOptions.ETypeOfCalculation.noCalc)
                                DimInfoToSave.DimCamAction.ClearDimensionAttribute(oSEParDim, true);
                            else
                                DimInfoToSave.DimCamAction.WriteDimensionAttribute(oSEParDim, true);
                        }
                        else
                            hasErrors = true;
                    }
                }
            }
            return !hasErrors;
        }

        /// <summary>
        /// Clears the attribute of every dimension that has one, whether or not it is selected or
        /// CAM-enabled.
        /// </summary>
        private bool ClearDimensionCalculations(SEModel.PartDocument PartDoc, DimDictionary Dims)
        {
            bool hasErrors = false;
            SEFSupport.Dimension oSEParDim;
            SEFramework.Variables oParVariables = null;
            oParVariables = (SEFramework.Variables)PartDoc.Variables;

            foreach (SEComputedDimTolInfo DimInfoToSave in Dims.Values)
            {
                if (DimInfoToSave.HasCamAttribute)
                {
                    oSEParDim = GetDimByName(oParVariables, DimInfoToSave.DimCamAction.DimName);
                    if (oSEParDim != null)
                        DimInfoToSave.DimCamAction.ClearDimensionAttribute(oSEParDim, true);
                    else
                        hasErrors = true;
                }
            }
            return !hasErrors;
        }

        /// <summary>
        /// Translate resolves the name. The "as" cast yields null when the name is unknown or the
        /// object is not a dimension, and in that case a message is shown. Callers only record the
        /// error.
        /// </summary>
        private SEFSupport.Dimension GetDimByName(SEFramework.Variables vars, string dimName)
        {
            int idx = 0;

            SEFSupport.Dimension oSEParDim = null;
            oSEParDim = vars.Translate(dimName) as SEFSupport.Dimension;
            if (oSEParDim == null)
                System.Windows.Forms.MessageBox.Show(VALRETIATool.ToolNls.GetNLString("Messages.DimensionNotFound", ref idx, dimName), "CAM Modeler", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            return oSEParDim;
        }
        #endregion

        #region file handling

        /// <summary>
        /// Holds the file naming state. The target name is derived on every read from the part file
        /// name, the suffix option, the summary method and the output type, so changing any of them
        /// changes the name at once.
        /// </summary>
        internal class CamExportFileHandler
        {
            #region constructor

            public CamExportFileHandler(ModelOptions modelConfig)
            {
                _ModelConfig = modelConfig;
                // Calculation types not listed leave the property at its default, which is maximum
                // because that enum value is 0.
                switch (modelConfig.DefaultCalculationType)
                {
                    case ToolGlobalOptions.ETypeOfCalculation.maxCalc:
                        CalculateSummaryMethod = ECalcSummaryMethod.maximum;
                        break;
                    case ToolGlobalOptions.ETypeOfCalculation.meanCalc:
                        CalculateSummaryMethod = ECalcSummaryMethod.mean;
                        break;
                    case ToolGlobalOptions.ETypeOfCalculation.minCalc:
                        CalculateSummaryMethod = ECalcSummaryMethod.minimum;
                        break;
                    case ToolGlobalOptions.ETypeOfCalculation.noCalc:
                        CalculateSummaryMethod = ECalcSummaryMethod.mixed;
                        break;
                }
            }
            #endregion

            #region Properties

            internal string ActivePartFileName
            {
                get;
                private set;
            }

            internal string TargetPath
            {
                get;
                private set;
            }

            /// <summary>
            /// Computed on each read. It is "" while no part file is set, and CreateCAMModel uses
            /// that to refuse to run.
            /// </summary>
            internal string TargetFileName
            {
                get
                {
                    return BuildOutFileName(_ModelConfig);
                }
            }

            internal ECalcSummaryMethod CalculateSummaryMethod
            {
                get;
                set;
            }

            internal ToolGlobalOptions.EFileSuffix FileSuffixOption
            {
                get
                {
                    return _SuffixIdx;
                }
                set
                {
                    // Zusatzinfo is called only to normalize the option. An undefined value comes
                    // back as NoSuffix, and the suffix text it returns is discarded.
                    ToolGlobalOptions.EFileSuffix idx = value;
                    Zusatzinfo(ref idx, CustSuffix);
                    _SuffixIdx = idx;
                }
            }

            internal ToolGlobalOptions.EFileType OutputFileType
            {
                get
                {
                    return _OutputFileType;
                }
                set
                {
                    // An undefined file type falls back to par. This keeps the index into
                    // FileTypeExtensions on a defined entry.
                    if (!Enum.IsDefined(typeof(ToolGlobalOptions.EFileType), value))
                        value = ToolGlobalOptions.EFileType.par;
                    _OutputFileType = value;
                }
            }

            internal string CustSuffix { get; set; }

            internal string Comment { get; set; }
            
            #endregion

            #region methods

            internal void SetPartFile(string PartFileName)
            {
                ActivePartFileName = PartFileName;
            }
            
            /// <summary>
            /// When not user-defined, the folder is that of the part file, so SetPartFile must be
            /// called first.
            /// </summary>
            internal void SetTargetPath(bool UserDefined, string CustomPath)
            {
                if (!UserDefined)
                    TargetPath = System.IO.Path.GetDirectoryName(ActivePartFileName);
                else
                    TargetPath = CustomPath;
            }

            /// <summary>
            /// Always removes an existing temp file. An existing target is removed after the user
            /// answers Yes, or without asking when AskTargetDelete is false. Answering No or a
            /// failed delete returns false, so nothing is overwritten.
            /// </summary>
            internal bool PrepareFiles(string TempFilename, bool AskTargetDelete)
            {
                int idx = 0;
                string TargetFullPathName = System.IO.Path.Combine(TargetPath, TargetFileName);
                System.Windows.Forms.DialogResult result;
                if (System.IO.File.Exists(TempFilename))
                {
                    try
                    {
                        System.IO.File.Delete(TempFilename);
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(VALRETIATool.ToolNls.GetNLString("Messages.ErrorFileDelete", ref idx, TempFilename, ex.Message), "CAM Modeler", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                        return false;
                    }
                }
                if (System.IO.File.Exists(TargetFullPathName))
                {
                    if (AskTargetDelete)
                    {
                        result = System.Windows.Forms.MessageBox.Show(VALRETIATool.ToolNls.GetNLString("Messages.AskFileOverwrite", ref idx, TargetFullPathName), "CAM Modeler",
                            System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
                    }
                    else
                        result = System.Windows.Forms.DialogResult.Yes;
                    if (result == System.Windows.Forms.DialogResult.Yes)
                    {
                        try
                        {
                            System.IO.File.Delete(TargetFullPathName);
                        }
                        catch (Exception ex)
                        {
                            System.Windows.Forms.MessageBox.Show(VALRETIATool.ToolNls.GetNLString("Messages.ErrorFileDelete", ref idx, TargetFullPathName, ex.Message), "CAM Modeler", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            return false;
                        }
                    }
                    else
                        return false;
                }
                return true;
            }

            internal string BuildTempFileName(string OrigFileName, string OutputFilePath)
            {
                const string TempFileName = "CAM_Temp";
                string OutPath;
                // An empty path selects a PBU\Temp folder under the roaming application data
                // folder, created when missing. A given folder F yields F\CAM_Temp.par.
                if (string.IsNullOrEmpty(OutputFilePath))
                {
                    OutPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PBU\\Temp");
                    if (!System.IO.Directory.Exists(OutPath))
                        System.IO.Directory.CreateDirectory(OutPath);
                }
                else
                    OutPath = OutputFilePath;

                return OutPath + CamModelGenerator.fileSeparator + TempFileName + ".par";

            }

            /// <summary>
            /// Saves the copy to the target path, closes it and deletes the temp file. A failed
            /// delete returns false even though the CAM file was already saved. A failed save shows
            /// an error, then tries to close the copy and delete the temp file, ignoring further
            /// errors.
            /// </summary>
            internal bool SaveCAMPartAndDeleteTmpFile(SEModel.PartDocument oNewDoc, string TempFilename)
            {
                int idx = 0;
                try
                {
                    oNewDoc.SaveAs(System.IO.Path.Combine(TargetPath, TargetFileName), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    // DoIdle lets Solid Edge finish processing the save-as before the document is
                    // closed.
                    oNewDoc.Application.DoIdle();
                    oNewDoc.Close(false, Type.Missing, Type.Missing);
                    oNewDoc = null;

                    try
                    {
                        System.IO.File.Delete(TempFilename);

                        return true;
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(VALRETIATool.ToolNls.GetNLString("Messages.ErrorFileDelete", ref idx, TempFilename, ex.Message), "CAM Modeler", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                        return false;
                    }

                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(VALRETIATool.ToolNls.GetNLString("Messages.ErrorFileSave", ref idx, System.IO.Path.Combine(TargetPath, TargetFileName), ex.Message), "CAM Modeler", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    // The copy that could not be saved is closed and its temp file removed.
                    try
                    {
                        oNewDoc.Close(false, Type.Missing, Type.Missing);
                        System.IO.File.Delete(TempFilename);
                    }
                    catch (Exception)
                    {
                        // do nothing
                    }
                    return false;
                }

            }


            /// <summary>
            /// Hides every reference plane and fits the first window to the model. Any exception
            /// makes the method return false, which stops DoActionsInPart.
            /// </summary>
            internal bool PrepareNewPart(SEModel.PartDocument oNewDoc)
            {
                // hide all reference planes
                try
                {
                    foreach (SEModel.RefPlane oRP in oNewDoc.RefPlanes)
                        oRP.Visible = false;
                    ((SEFramework.Window)oNewDoc.Windows.Item(1)).View.Fit();
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }


            #endregion

            #region Private methods/attributes
            ModelOptions _ModelConfig;

            private ToolGlobalOptions.EFileSuffix _SuffixIdx;

            private ToolGlobalOptions.EFileType _OutputFileType;

            /// <summary>
            /// Example: with part file Shaft.par, a user-defined suffix "A" and a
            /// FileTypeExtensions entry ".par" for the output type, the result is
            /// "Shaft_CAM_A.par". With no part file or no options, the result is "".
            /// </summary>
            private string BuildOutFileName(ModelOptions ModOptions)
            {
                if (ModOptions == null)
                    return "";

                // A local copy is passed by ref so that reading the name never changes the stored
                // suffix option.
                ToolGlobalOptions.EFileSuffix SufIdx = _SuffixIdx;
                string Add = Zusatzinfo(ref SufIdx, CustSuffix);
                if (string.IsNullOrEmpty(ActivePartFileName))
                    return "";
                string oldFileName = System.IO.Path.GetFileName(ActivePartFileName);
                // Removes the extension, so "Shaft.par" becomes "Shaft".
                oldFileName = oldFileName.Substring(0, oldFileName.Length - System.IO.Path.GetExtension(ActivePartFileName).Length);
                string ExtendOut = ModOptions.FileTypeExtensions[(int)_OutputFileType];
                return oldFileName + "_CAM" + Add + ExtendOut;
            }

            /// <summary>
            /// Returns the suffix with a leading underscore. Auto uses the summary method's value
            /// (0 to 3) as an index into AutoFileSuffixTexts. UserDefined uses the custom text, so
            /// a null or empty text yields just "_". An undefined option is reset to NoSuffix
            /// through the ref parameter and yields "".
            /// </summary>
            private string Zusatzinfo(ref ToolGlobalOptions.EFileSuffix SuffixIdx, string customText)
            {
                switch (SuffixIdx)
                {
                    case ToolGlobalOptions.EFileSuffix.Auto:  
                        switch (CalculateSummaryMethod)
                        {
                            case ECalcSummaryMethod.maximum: return "_" + _ModelConfig.AutoFileSuffixTexts[(int)CalculateSummaryMethod];
                            case ECalcSummaryMethod.mean: return "_" + _ModelConfig.AutoFileSuffixTexts[(int)CalculateSummaryMethod];
                            case ECalcSummaryMethod.minimum: return "_" + _ModelConfig.AutoFileSuffixTexts[(int)CalculateSummaryMethod];
                            case ECalcSummaryMethod.mixed: return "_" + _ModelConfig.AutoFileSuffixTexts[(int)CalculateSummaryMethod];
                            default:
                                return "";
                        }
                    case ToolGlobalOptions.EFileSuffix.UserDefined:
                        return "_" + customText;
                    case ToolGlobalOptions.EFileSuffix.NoSuffix:
                        return "";
                    default:
                        SuffixIdx = ToolGlobalOptions.EFileSuffix.NoSuffix;
                        return "";
                }
            }
            #endregion
        }

        #endregion

        #region Properties

        /// <summary>
        /// Assigned only in the constructor. All naming and file steps go through this one
        /// instance.
        /// </summary>
        internal CamExportFileHandler CamFileHandler { get; }

        /// <summary>
        /// Returns the live list, so changes made by callers affect what SetCamDimensions applies.
        /// </summary>
        internal List<CamDimAction> DimActions
        {
            get { return _DimActions; }
        }

        #endregion
        #endregion

        #region Document attributes

        #region Attributes definition
        /// <summary>
        /// These names are the keys written by SetCAMModelAttributes and read by
        /// GetCAMModelAttributes, so both sides must use the same names.
        /// </summary>
        internal const string ATTR_IS_CAM_MODEL = "IsCamModel";
        internal const string ATTR_GEN_MODE = "CAMGenerateMode";
        internal const string ATTR_DATE_CAM_MODEL = "CamModelGenerateDate";
        internal const string ATTR_DEF_CALCULATION = "Calculation";
        internal const string ATTR_DIM_FILTER = "DimensionFilter";
        internal const string ATTR_USE_SYNCH = "UseSynchDimensions";

        #endregion

        #region global types

        /// <summary>
        /// The numeric values serve as indexes into AutoFileSuffixTexts in Zusatzinfo.
        /// </summary>
        internal enum ECalcSummaryMethod
        {
            maximum = 0,
            mean = 1,
            minimum = 2,
            mixed = 3,
        }

        /// <summary>
        /// Stored as an integer in the CAMGenerateMode attribute. On reading, 0 is ignored.
        /// </summary>
        internal enum EModelGenerateMode
        {
            GenerateUndefined = 0,
            GenerateNewModelFile = 1,
            GenerateInPlace = 2,
        }

        #endregion

        #region properties

        /// <summary>
        /// Set only by GetCAMModelAttributes, when the stored date parses.
        /// </summary>
        internal DateTime CamModelGenerateUTCDate { get; private set; }

        #endregion

        #endregion

    }
}
