using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using SolidEdgeFramework_PBU;
using SolidEdgeFrameworkSupport_PBU;
using SolidEdgePart_PBU;
using SolidEdgeConstants_PBU;
using PBU.SolidEdge;

namespace PBU_Tool_CamModeler
{
    /// <summary>
    /// Class to hold all information about the source and target part, used to create the 
    /// cam model
    /// </summary>
    partial class CamModelDefinition
    {
        private List<CAMDimAction> _PostActions;
        private UserModelOptions.FileSuffix _SuffixIdx;
        private UserModelOptions.FileType _OutputFileType;

        /// <summary>
        /// Indexed by (int)CalcMethodSuffixIndex, so the order here must match maximum, mean,
        /// minimum, mixed.
        /// </summary>
        internal static string[] AutoFileSuffixTexts = { "Höchstmaß", "Mittenmaß", "Mindestmaß", "Mix" };
        /// <summary>
        /// Ordered like UserModelOptions.TypeOfCalculation: none, maximum, mean, minimum, user.
        /// </summary>
        internal static string[] CalculateOptions = { "none", "maximum", "mean", "minimum", "user" };
        /// <summary>
        /// Display names in the same order as UserModelOptions.FileType; one entry per enum value.
        /// </summary>
        internal static string[] FileTypeNames = { "Part", "Parasolid", "JT", "XGL", "ACIS", 
                                                  "Catia V 4", "Catia V 5", "IGES", "STEP", "STL", "XML" };
        /// <summary>
        /// Indexed by (int)FileType in BuildOutFileName, so it must keep the enum order and length
        /// (11 entries) or the lookup throws or picks a wrong extension.
        /// </summary>
        internal static string[] FileTypeExtensions = { ".par", ".x_t", ".jt", ".xgl", ".sat", 
                                                          ".model", ".catpart", ".igs", ".stp", ".stl", ".plmxml" };
        /// <summary>
        /// Define all available cam modes: max, mean and minimum
        /// </summary>
        internal enum CalcMethodSuffixIndex
        {
            /// <summary>
            /// Use maximum tolerance
            /// </summary>
            maximum = 0,
            /// <summary>
            /// Use mean tolerance
            /// </summary>
            mean = 1,
            /// <summary>
            /// Use minimum tolerance
            /// </summary>
            minimum = 2,
            /// <summary>
            /// Mixed dimensions with different tolerances
            /// </summary>
            mixed = 3
        }

        /// <summary>
        /// Initialize the instance of this class
        /// </summary>
        public CamModelDefinition()
        {
            this._PostActions = new List<CAMDimAction>();
        }

        /// <summary>
        /// Name of the part file where we take dimensions from
        /// </summary>
        internal string ActivePartFileName { get; private set; }

        /// <summary>
        /// Path of the target file where the cam model should be saved
        /// </summary>
        internal string TargetPath { get; private set; }

        /// <summary>
        /// Filename of the CAM model, dependent from user selections
        /// </summary>
        internal string TargetFileName
        {
            // Computed on every read, so it follows the current suffix, calculation method, file
            // type and source file name; it is empty while no source part is set.
            get
            {
                return this.BuildOutFileName();
            }
        }

        /// <summary>
        /// Get and set method for the default calculation method for the dimensions
        /// </summary>
        internal CalcMethodSuffixIndex CalculateMethod { get; set; }

        /// <summary>
        /// Get and set value for rounding calculated dimensions
        /// </summary>
        internal int RoundOutputValues { get; set; }

        /// <summary>
        /// Get and set method for the output file suffix method, only index is used
        /// </summary>
        internal UserModelOptions.FileSuffix FileSuffixMethod
        {
            set
            {
                // Zusatzinfo may replace an undefined value with NoSuffix through the ref
                // argument; only its corrected index is stored and the returned text is discarded.
                UserModelOptions.FileSuffix sIdx = value;
                this.Zusatzinfo(ref sIdx, this.CustSuffix);
                this._SuffixIdx = sIdx;
            }
            get { return this._SuffixIdx; }
        }

        /// <summary>
        /// Get and set method for document type of the target file
        /// </summary>
        internal UserModelOptions.FileType OutputFileType
        {
            set
            {
                // An undefined value falls back to par by running this setter again with par,
                // which is always defined, so the recursion ends after one step.
                if (!Enum.IsDefined(typeof(UserModelOptions.FileType), value))
                {
                    this.OutputFileType = UserModelOptions.FileType.par;
                    return;
                }
                this._OutputFileType = value;
            }
            get { return _OutputFileType; }
        }

        /// <summary>
        /// Get and set method for user defined text in file suffix
        /// </summary>
        internal string CustSuffix { get; set; }

        /// <summary>
        /// Get the list of actions to be executed on the new part (create action, but do it later)
        /// </summary>
        internal List<CAMDimAction> PostActions
        {
            get { return this._PostActions; }
        }

        /// <summary>
        /// Get and set a user coment so save in new CAM part file
        /// </summary>
        internal string Comment { get; set; }

        /// <summary>
        /// Return true if anything is in the dimension list to create a cam model
        /// </summary>
        internal bool SaveCAMModel
        {
            get { return this._PostActions.Count > 0; }
        }

        /// <summary>
        /// Init this class by passing the Solid Edge PBU application object. We read the name of the active document 
        /// as our source. If it is not a Solid Edge part file, initialization fails (returns false)
        /// </summary>
        /// <param name="SEAppl">Solid Edge part application object</param>
        /// <returns>true = initialization ok, false = initialization not ok</returns>
        internal bool Init(SolidEdgeFramework_PBU.Application SEAppl)
        {
            SolidEdgePart_PBU.PartDocument oPartDoc;

            // Only part documents qualify; for any other active document ActivePartFileName keeps
            // its old value.
            if (SEAppl.ActiveDocumentType == SolidEdgeFramework_PBU.DocumentTypeConstants.igPartDocument)
            {
                try
                {
                    oPartDoc = (PartDocument)SEAppl.ActiveDocument;
                    this.ActivePartFileName = oPartDoc.FullName;
                    return true;
                }
                catch (Exception)
                {
                    this.ActivePartFileName = "";
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Define the target path for the new cam model: CustomPath or automatic: Actual part path
        /// </summary>
        /// <param name="UserDefined">True if CustomPath is to be used, else it will be ignored and default path is used</param>
        /// <param name="CustomPath">Any custom target path to be used instead of default path</param>
        internal void SetTargetPath(bool UserDefined, string CustomPath)
        {
            if (!UserDefined)
            {
                // If no source part was read, ActivePartFileName is empty and
                // Path.GetDirectoryName throws ArgumentException.
                this.TargetPath = Path.GetDirectoryName(this.ActivePartFileName);
                return;
            }
            this.TargetPath = CustomPath;
        }

        /// <summary>
        /// Validate the file suffix and the file type index number and store those 
        /// values in this class instance, if its not valid, set it to default value
        /// </summary>
        /// <param name="SuffixIdx">Actual cbo index for the file suffix property</param>
        /// <param name="OutputFileType">Actual cbo index for the output file type property</param>
        internal void ValidateTargetOptions(int SuffixIdx, int OutputFileType)
        {
            // The combo box index is checked against the enum, so an index of -1 (nothing
            // selected) or a stale index falls back to Auto and par.
            if (!Enum.IsDefined(typeof(UserModelOptions.FileSuffix), SuffixIdx))
            {
                this._SuffixIdx = UserModelOptions.FileSuffix.Auto;
            }
            else
            {
                this._SuffixIdx = (UserModelOptions.FileSuffix)SuffixIdx;
            }
            if (!Enum.IsDefined(typeof(UserModelOptions.FileType), OutputFileType))
            {
                this._OutputFileType = UserModelOptions.FileType.par;
            }
            else
            {
                this._OutputFileType = (UserModelOptions.FileType)OutputFileType;
            }
        }

        /// <summary>
        /// Clear the dimension list and remove the initial part from memory
        /// </summary>
        internal void ClearActions()
        {
            this._PostActions.Clear();
            this.ActivePartFileName = "";
        }

        /// <summary>
        /// Fill the dimension list for those dimensions where a modification action is selected
        /// </summary>
        /// <param name="DimList">Dimension list where to read actions from</param>
        internal void FillActions(DimDictionary DimList)
        {
            // Actions are appended without clearing first; call ClearActions before refilling or
            // earlier actions are kept and applied twice.
            foreach (SEComputedDimTolInfo oDimInfo in DimList.Values)
            {
                if (oDimInfo.Selected)
                {
                    this._PostActions.Add(oDimInfo.DimAction);
                }
            }
        }

        /// <summary>
        /// Create a cam model(copy of the original part) and change all dimensions in the copy to calculated values
        /// </summary>
        /// <param name="SEAppl">Solid Edge part document applicatopn object</param>
        /// <returns>true, if everything was ok, else returns false</returns>
        internal bool CreateCAMModel(SolidEdgeFramework_PBU.Application SEAppl)
        {
            SolidEdgePart_PBU.PartDocument oActivePart = null;
            SolidEdgePart_PBU.PartDocument oNewDoc = null;

            // An empty target name means no source part is set, so nothing is created.
            if (this.TargetFileName == string.Empty)
            {
                return false;
            }
            else
            {
                // The temp file is always written to the fixed name
                // ...\AppData\PBU\Temp\CAM_Temp.par, so two concurrent runs would overwrite each
                // other's copy.
                string TempFileName = this.BuildTempFileName(this.ActivePartFileName, "");

                try
                {
                    oActivePart = (SolidEdgePart_PBU.PartDocument)(SEAppl.ActiveDocument);
                }
                catch (Exception)
                { }

                if (oActivePart != null)
                {
                    // Deletes any stale temp file and asks before overwriting an existing target;
                    // if either fails or the user declines, nothing is opened.
                    if (this.PrepareFiles(TempFileName, Path.Combine(this.TargetPath, this.TargetFileName), true))
                    {
                        // Alerts are switched off while the copy is saved, opened and edited, and
                        // every exit from here on switches them back on.
                        SEAppl.DisplayAlerts = false;
                        // The edits are made on a reopened copy so the user's open part stays
                        // unchanged.
                        oNewDoc = this.SaveActiveDocumentAsTempFile(SEAppl, oActivePart, TempFileName);
                        if (oNewDoc != null)
                        {
                            if (this.DoActionsInPart(oNewDoc))
                            {
                                if (this.SaveCAMPartAndDeleteTmpFile(oNewDoc, TempFileName))
                                {
                                    oNewDoc = null;
                                    // Closing the copy leaves a different window in front, so the
                                    // source part is made the active document again.
                                    oActivePart.Activate();
                                    oActivePart = null;
                                    SEAppl.DisplayAlerts = true;
                                }
                                else
                                {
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
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Build the suffix text for the file name (only for automatic suffix method)
        /// </summary>
        /// <param name="SuffixIdx">Index to the choosen sufffix</param>
        /// <returns>Fitting suffix text</returns>
        private string Zusatzinfo(ref UserModelOptions.FileSuffix SuffixIdx, string customText)
        {
            switch (SuffixIdx)
            {
                case UserModelOptions.FileSuffix.Auto:
                    switch (this.CalculateMethod)
                    {
                        case CalcMethodSuffixIndex.maximum:
                        case CalcMethodSuffixIndex.mean:
                        case CalcMethodSuffixIndex.minimum:
                        case CalcMethodSuffixIndex.mixed:
                            // Index is (int)CalculateMethod into AutoFileSuffixTexts, e.g. mean
                            // (1) gives "_Mittenmaß".
                            return "_" + AutoFileSuffixTexts[(int)this.CalculateMethod];
                        default:
                            return "";
                    }
                case UserModelOptions.FileSuffix.UserDefined:
                    // A null or empty customText still yields "_", so the name ends in "_CAM_"
                    // plus the extension.
                    return "_" + customText;
                case UserModelOptions.FileSuffix.NoSuffix:
                    return "";
                default:
                    // An undefined suffix index is corrected to NoSuffix for the caller through
                    // the ref argument.
                    SuffixIdx = UserModelOptions.FileSuffix.NoSuffix;
                    return "";
            }
        }

        /// <summary>
        /// Create the full filename including path and extension for the target cam model part file. 
        /// By default, we take the path of the orignal file, but the user can overwrite it
        /// </summary>
        /// <returns>Best filename for the new cam model file to be created</returns>
        private string BuildOutFileName()
        {
            UserModelOptions.FileSuffix SuffixIdx = this._SuffixIdx;

            string ZusatzText = Zusatzinfo(ref SuffixIdx, this.CustSuffix);

            if (string.IsNullOrEmpty(this.ActivePartFileName))
            {
                return "";
            }

            string FileName = Path.GetFileName(this.ActivePartFileName);
            // Strips the extension: "Shaft.par" becomes "Shaft", and with the mean method and STEP
            // output the result is "Shaft_CAM_Mittenmaß.stp".
            FileName = FileName.Substring(0, FileName.Length - Path.GetExtension(this.ActivePartFileName).Length);
            string FileTypeExt = CamModelDefinition.FileTypeExtensions[(int)this._OutputFileType];
            return FileName + "_CAM" + ZusatzText + FileTypeExt;
        }

        /// <summary>
        /// Specify the temp file name and path to work with temporary files
        /// </summary>
        /// <param name="OrigFileName">Original part file name</param>
        /// <param name="OutputFilePath">Output file path to be used as a base (not used right now)</param>
        /// <returns>Full temp file name</returns>
        private string BuildTempFileName(string OrigFileName, string OutputFilePath)
        {
            string TempPath;
            if (string.IsNullOrEmpty(OutputFilePath))
            {
                // Creates the folder on first use so SaveCopyAs has a place to write.
                TempPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"PBU\Temp");
                if (!Directory.Exists(TempPath))
                {
                    Directory.CreateDirectory(TempPath);
                }
            }
            else
            {
                TempPath = OutputFilePath;
            }
            return TempPath + @"\CAM_Temp.par";
        }

        /// <summary>
        /// Delete old tempfile, ask and delete/or do not create new model
        /// </summary>
        /// <param name="TempFilename">Filename for the new temp part file</param>
        /// <param name="TargetFilename">File name for the CAM model</param>
        /// <returns>True, if we are ok to save the part under any name, false if we do not want to continue</returns>
        private bool PrepareFiles(string TempFilename, string TargetFilename, bool AskTargetDelete)
        {
            int iLangID = 0;

            if (System.IO.File.Exists(TempFilename))
            {
                try
                {
                    // A leftover temp file from an earlier run is removed first, because the copy
                    // is saved under the same fixed name.
                    System.IO.File.Delete(TempFilename);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(PBUTool.MyNLS.GetNLString("Messages.ErrorFileDelete", ref iLangID,
                                                               TempFilename, ex.Message),
                                    "CAM Modeler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }

            if (System.IO.File.Exists(TargetFilename))
            {
                DialogResult result;
                if (AskTargetDelete)
                {
                    result = MessageBox.Show(PBUTool.MyNLS.GetNLString("Messages.AskFileOverwrite", ref iLangID, TargetFilename),
                                           "CAM Modeler", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                }
                else
                {
                    result = DialogResult.Yes;
                }

                // Answering No keeps the existing target and cancels the whole creation.
                if (result == DialogResult.Yes)
                {
                    try
                    {
                        System.IO.File.Delete(TargetFilename);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(PBUTool.MyNLS.GetNLString("Messages.ErrorFileDelete", ref iLangID,
                                                                   TargetFilename, ex.Message),
                                        "CAM Modeler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }
                else
                {
                    // delete not allowed, return
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Save the active part document under a temporary filename, do not overwrite control(!)
        /// </summary>
        /// <param name="SEApp">Solid Edge PBU application reference</param>
        /// <param name="oDoc">Part document, that is to be saved</param>
        /// <param name="TempFileName">Result, where we want to save this document temporarily (only filename with path)</param>
        /// <returns>Null, if anything fails during opening the new temp file, so take the PartSource in this case, 
        /// else return the PartDocument object reference</returns>
        private SolidEdgePart_PBU.PartDocument SaveActiveDocumentAsTempFile(
            SolidEdgeFramework_PBU.Application SEApp,
            SolidEdgePart_PBU.PartDocument oDoc,
            string TempFileName)
        {
            int iLangID = 0;

            try
            {
                // SaveCopyAs writes a file only; the source document stays open under its own name
                // and is not modified.
                oDoc.SaveCopyAs(TempFileName);

                // The copy is opened as a separate document; the caller closes it after saving.
                return (PartDocument)SEApp.Documents.Open(TempFileName,
                                                        Type.Missing, Type.Missing, Type.Missing,
                                                        Type.Missing, Type.Missing);

            }
            catch (Exception ex)
            {
                MessageBox.Show(PBUTool.MyNLS.GetNLString("Messages.ErrorFileSave", ref iLangID,
                                                            TempFileName, ex.Message),
                                "CAM Modeler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
        }

        /// <summary>
        /// First prepare the document, then modify the properties and last, modify the dimensions
        /// </summary>
        /// <param name="oNewDoc">Part document to be modified and to create the cam model</param>
        /// <returns>True = everything ok, false anything went wrong</returns>
        private bool DoActionsInPart(PartDocument oNewDoc)
        {
            // The order is fixed: hide planes and fit the view, then properties, then dimensions;
            // the first failure stops the rest and the copy is not saved.
            if (this.PrepareNewPart(oNewDoc))
            {
                if (this.SetProperties(oNewDoc))
                {
                    if (this.SetDimensions(oNewDoc))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Make all new created work planes invisible in model
        /// </summary>
        /// <param name="oNewDoc">Described part document</param>
        /// <returns>And result code of this process</returns>
        private bool PrepareNewPart(PartDocument oNewDoc)
        {
            try
            {
                foreach (RefPlane xRefPlane in oNewDoc.RefPlanes)
                {
                    xRefPlane.Visible = false;
                }

                ((Window)oNewDoc.Windows.Item(1)).View.Fit();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Set new values in Tolerance fields and set the part comment to show what we did.
        /// </summary>
        /// <param name="oNewDoc">Described part document</param>
        /// <returns>And result code of this process</returns>
        private bool SetDimensions(PartDocument oNewDoc)
        {
            int iLangID = 0;
            VariableList xVarList = null;
            Variables xVars = null;

            xVars = (Variables)oNewDoc.Variables;
            xVarList = (VariableList)xVars.Query("*", null, VariableVarType.igDimension, false);
            // First pass: removes the tolerance display from every dimension in the copy, selected
            // or not, so the saved model shows only nominal values at the chosen rounding.
            foreach (Dimension xDim in xVarList.OfType<Dimension>())
            {
                // Keeps the form responsive during the COM loop over many dimensions.
                System.Windows.Forms.Application.DoEvents();
                try
                {   // delete tolernace in any (!) dimension
                    xDim.UseStandardLimitAndFitTolerance = false;
                    xDim.DisplayType = DimDispTypeConstants.igDimDisplayTypeNominal;
                    xDim.PrimaryLowerTolerance = string.Empty;
                    xDim.PrimaryUpperTolerance = string.Empty;
                    xDim.PrimaryToleranceSymbol = string.Empty;
                    xDim.Style.PrimaryTrailingZeros = true;
                    xDim.Style.PrimaryDecimalRoundOff = this.GetSERoundValue(this.RoundOutputValues);
                    ToolBase.ReleaseCOM(xDim);
                }
                catch
                {
                }
            }

            foreach (CAMDimAction DimAction in this.PostActions)
            {
                if (DimAction.CalculateMethod != UserModelOptions.TypeOfCalculation.none)
                {
                    // Each action is looked up by its stored name; a name can match nothing if the
                    // copy no longer has that dimension.
                    xVarList = (VariableList)xVars.Query(DimAction.DimName, null,
                                                              VariableVarType.igDimension, false);
                    if (xVarList.Count > 0)
                    {
                        Dimension xDim = (Dimension)xVarList.Item(1);
                        // CalculatedValue is in millimetres while Solid Edge stores lengths in
                        // metres: 25.0125 rounded to 4 decimals and divided by 1000 gives
                        // 0.0250125.
                        xDim.Value = Math.Round(DimAction.CalculatedValue, this.RoundOutputValues) / 1000.0;
                        // The comment on each changed dimension records the method used, e.g. "CAM
                        // Modeler: set to mean".
                        xDim.SetComment("CAM Modeler: set to " + DimAction.CalculateMethod.ToString());
                    }
                    else
                    {
                        // A missing dimension only produces a warning; the run continues and the
                        // method still returns true.
                        MessageBox.Show(PBUTool.MyNLS.GetNLString("Messages.DimensionNotFound", ref iLangID, DimAction.DimName),
                                        "CAM Modeler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Save new copy as new Part file with cam calculations and delete the temp file 
        /// </summary>
        /// <param name="oNewDoc">Modified new copy part</param>
        /// <param name="TempFilename">File name of the temp file to be removed</param>
        /// <returns>True = ok, false, we are not ok</returns>
        private bool SaveCAMPartAndDeleteTmpFile(PartDocument oNewDoc, string TempFilename)
        {
            int iLangID = 0;

            try
            {
                // SaveAs writes the format given by the target extension; the copy is then closed
                // without saving again.
                oNewDoc.SaveAs(Path.Combine(this.TargetPath, this.TargetFileName),
                               Type.Missing, Type.Missing, Type.Missing,
                               Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                oNewDoc.Close(false, Type.Missing, Type.Missing);

                try
                {
                    // The CAM model has been saved at this point, so a failed temp delete returns
                    // false even though the target file exists.
                    System.IO.File.Delete(TempFilename);
                    return true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(PBUTool.MyNLS.GetNLString("Messages.ErrorFileDelete", ref iLangID,
                                                               TempFilename, ex.Message),
                                    "CAM Modeler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(PBUTool.MyNLS.GetNLString("Messages.ErrorFileSave", ref iLangID,
                                                               Path.Combine(this.TargetPath, this.TargetFileName), ex.Message),
                                "CAM Modeler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // The copy that could not be saved is closed and its temp file removed.
                try
                {
                    oNewDoc.Close(false, Type.Missing, Type.Missing);
                    System.IO.File.Delete(TempFilename);
                }
                catch (Exception)
                {
                }
                return false;
            }
        }

        /// <summary>
        /// Convert integer value of rounding to decimals to Solid Edge decimal rounddown constant
        /// </summary>
        /// <param name="RoundIndex">Value to be converted</param>
        /// <returns>Solid Edge constant (enum)</returns>
        private DimDecimalRoundOffTypeConstants GetSERoundValue(int RoundIndex)
        {
            // Maps the decimal count to the Solid Edge round-off constant, e.g. 3 gives 0.001;
            // values outside 0 to 7 fall back to 0.01.
            switch (RoundIndex)
            {
                case 0: return SolidEdgeFrameworkSupport_PBU.DimDecimalRoundOffTypeConstants.igDimRoundOff1;
                case 1: return SolidEdgeFrameworkSupport_PBU.DimDecimalRoundOffTypeConstants.igDimRoundOff0_1;
                case 2: return SolidEdgeFrameworkSupport_PBU.DimDecimalRoundOffTypeConstants.igDimRoundOff0_01;
                case 3: return SolidEdgeFrameworkSupport_PBU.DimDecimalRoundOffTypeConstants.igDimRoundOff0_001;
                case 4: return SolidEdgeFrameworkSupport_PBU.DimDecimalRoundOffTypeConstants.igDimRoundOff0_0001;
                case 5: return SolidEdgeFrameworkSupport_PBU.DimDecimalRoundOffTypeConstants.igDimRoundOff0_00001;
                case 6: return SolidEdgeFrameworkSupport_PBU.DimDecimalRoundOffTypeConstants.igDimRoundOff0_000001;
                case 7: return SolidEdgeFrameworkSupport_PBU.DimDecimalRoundOffTypeConstants.igDimRoundOff0_0000001;
                default: return SolidEdgeFrameworkSupport_PBU.DimDecimalRoundOffTypeConstants.igDimRoundOff0_01;
            }
        }
    }

    /// <summary>
    /// Class to present a record for the calculated dimension
    /// </summary>
    class CAMDimAction
    {
        /// <summary>
        /// Get or set the dim name/id as stored in the part file, remains constant
        /// </summary>
        internal string DimName { get; set; }
        /// <summary>
        /// True, if we do something with this dimension
        /// </summary>
        internal bool Process { get { return (this.CalculateMethod != UserModelOptions.TypeOfCalculation.none); } }
        /// <summary>
        /// Contains the select calculation method (max, min, mean)
        /// </summary>
        internal UserModelOptions.TypeOfCalculation CalculateMethod { get; set; }
        /// <summary>
        /// Calculated value that is set into this part instance
        /// </summary>
        internal double CalculatedValue { get; set; }
        /// <summary>
        /// Simple text presentation of this action
        /// </summary>
        /// <returns>Text describing this action</returns>
        public override string ToString()
        {
            return String.Format("CalcDim: {0} ({1}), Method={2}, Value={3}",
                                  this.DimName, this.Process, this.CalculateMethod, this.CalculatedValue);
        }
    }
}
