/*
 * Holds the per-model settings of the CAM modeler: values taken from the global options, output
 * path and suffix choices, and localized texts for reporting dimension problems. InitFromGlobal
 * copies the global values and then clamps them through ValidateValues. InitLocalizedArrays
 * replaces the built-in suffix texts with translations and builds the status-text table. Save and
 * Load convert the public read-write properties to XML and back. MyProgramOptions creates one
 * instance and registers it as a private option.
 */
using System;
using System.ComponentModel;
using System.Linq;
using VALRETIA.Framework.Text;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

namespace VALRETIA.SETool_CamModeler
{
    public class ModelOptions : VALRETIA.ToolsBase.IToolOptions<ModelOptions>
    {

        #region public properties

        /// <summary>
        /// Always false, marking these options as private rather than global; being read-only, it
        /// is not written by Save.
        /// </summary>
        [Browsable(false)]
        public bool IsGlobal
        { get { return false; } }

        private static bool GlobalOptions { get { return false; } }

        /// <summary>
        /// Not copied by InitFromGlobal and, being internal, not stored by Save, so it must be set
        /// separately.
        /// </summary>
        [Browsable(false)]
        internal CamModelGenerator.EModelGenerateMode GenerateMode
        {
            get;
            set;
        }


        [Browsable(false)]
        public ToolGlobalOptions.EDimSelectOption DimensionSelectOption
        {
            get;
            set;
        }


        [Browsable(false)]
        public bool ProcessSynchDimensions
        {
            get;
            set;
        }


        [Browsable(false)]
        public ToolGlobalOptions.ETypeOfCalculation DefaultCalculationType
        {
            get;
            set;
        }


        [Browsable(false)]
        public int RoundLinToDecimals
        {
            get;
            set;
        }


        [Browsable(false)]
        public int RoundAngToDecimals
        {
            get;
            set;
        }


        [Browsable(false)]
        public ToolGlobalOptions.EFileType OutFileType
        {
            get;
            set;
        }


        [Browsable(false)]
        public bool UserDefinedPath
        {
            get;
            set;
        }

        /// <summary>
        /// OutFilePath, SuffixMethod, SuffixText and Comment are the only properties here visible
        /// in a property grid; all others are marked Browsable(false).
        /// </summary>
        [Category("CamMod")]
        [DisplayName("TargetPath")]
        public string OutFilePath
        {
            get;
            set;
        }

        [Category("CamMod")]
        [DisplayName("SuffixMethod")]
        public ToolGlobalOptions.EFileSuffix SuffixMethod
        {
            get { return suffixMethod; }
            set { suffixMethod = value; }
        }
        [Category("CamMod")]
        [DisplayName("UserSuffixText")]
        public string SuffixText
        {
            get { return _SuffixText; }
            set { _SuffixText = value; }
        }
        [Category("CamMod")]
        [DisplayName("Comment")]
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        #endregion

        /// <summary>
        /// Four built-in suffix texts, overwritten by InitLocalizedArrays; a ShallowCopy shares
        /// this array because only the reference is copied.
        /// </summary>
        internal string[] AutoFileSuffixTexts = new string[] { "Höchstmaß", "Mittenmaß", "Mindestmaß", "Mix" };
        /// <summary>
        /// Both arrays hold 11 entries in EFileType order, so index i matches EFileType value i;
        /// for example, stp = 8 gives "STEP" and ".stp".
        /// </summary>
        internal string[] FileTypeNames = new string[] { "Part", "Parasolid", "JT", "XGL", "ACIS", "Catia V 4", "Catia V 5", "IGES", "STEP", "STL", "XML" };
        internal string[] FileTypeExtensions = new string[] { ".par", ".x_t", ".jt", ".xgl", ".sat", ".model", ".catpart", ".igs", ".stp", ".stl", ".plmxml" };

        /// <summary>
        /// Null until InitLocalizedArrays runs.
        /// </summary>
        internal Dictionary<SolidEdgeFrameworkSupport_VALRETIA.DimStatusConstants, string> DimStatusLocalTexts;
        internal string DimToleranceErrorText;
        internal string DimFormulaErrorText;

        internal string DimHoleErrorText;
        internal string DimHoleDataErrorText;

        private ToolGlobalOptions.EFileSuffix suffixMethod;

        private string _SuffixText = String.Empty;

        private string comment = String.Empty;

        #region public methods

        /// <summary>
        /// Copies the global settings listed below and then lets ValidateValues repair out-of-range
        /// values; SuffixMethod, SuffixText, Comment and GenerateMode are left untouched.
        /// </summary>
        internal void InitFromGlobal(ToolGlobalOptions GOpt)
        {
            DimensionSelectOption = GOpt.DimToleranceSelectOption;
            DefaultCalculationType = GOpt.DefaultCalculationType;
            // An empty or null global path keeps this object's current OutFilePath.
            if (!String.IsNullOrEmpty(GOpt.OutFilePath))
            {
                OutFilePath = GOpt.OutFilePath;
            }
            UserDefinedPath = GOpt.UserDefinedPath;
            OutFileType = GOpt.OutFileType;
            ProcessSynchDimensions = GOpt.ProcessSynchDimensions;
            RoundLinToDecimals = GOpt.RoundLinearToDecimals;
            RoundAngToDecimals = GOpt.RoundAngularToDecimals;

            ValidateValues();
        }

        /// <summary>
        /// Resets each enum that holds an undefined value, for example an OutFileType cast from 11
        /// becomes par, and each decimal count outside its range.
        /// </summary>
        private void ValidateValues()
        {
            if (!Enum.IsDefined(typeof(ToolGlobalOptions.EDimSelectOption), DimensionSelectOption))
            {
                DimensionSelectOption = ToolGlobalOptions.EDimSelectOption.SelectDimsWithClassAndTol;
            }
            if (!Enum.IsDefined(typeof(ToolGlobalOptions.ETypeOfCalculation), DefaultCalculationType))
            {
                DefaultCalculationType = ToolGlobalOptions.ETypeOfCalculation.meanCalc;
            }
            if (!Enum.IsDefined(typeof(ToolGlobalOptions.EFileType), OutFileType))
            {
                OutFileType = ToolGlobalOptions.EFileType.par;
            }
            // Linear decimals must lie in 0..8: 9 or -1 becomes 4.
            if (RoundLinToDecimals < 0 || RoundLinToDecimals > 8)
            {
                RoundLinToDecimals = 4;
            }
            // Angular decimals must lie in 0..4: 5 becomes 2, while the global default of 4 passes
            // unchanged.
            if (RoundAngToDecimals < 0 || RoundAngToDecimals > 4)
            {
                RoundAngToDecimals = 2;
            }
        }

        /// <summary>
        /// Builds a new status dictionary on each call, so calling it again replaces the table
        /// instead of failing on duplicate keys.
        /// </summary>
        internal void InitLocalizedArrays(NLS toolNls)
        {
            AutoFileSuffixTexts[0] = toolNls.NLTranslate("FileSuffix", "SfxMax");
            AutoFileSuffixTexts[1] = toolNls.NLTranslate("FileSuffix", "SfxMean");
            AutoFileSuffixTexts[2] = toolNls.NLTranslate("FileSuffix", "SfxMin");
            AutoFileSuffixTexts[3] = toolNls.NLTranslate("FileSuffix", "SfxMix");

            DimStatusLocalTexts = new Dictionary<SolidEdgeFrameworkSupport_VALRETIA.DimStatusConstants, string>();
            // The three not-valid statuses map to empty texts; only the three valid statuses get
            // translated error texts.
            DimStatusLocalTexts.Add(SolidEdgeFrameworkSupport_VALRETIA.DimStatusConstants.igDimNotOnElement, "");
            DimStatusLocalTexts.Add(SolidEdgeFrameworkSupport_VALRETIA.DimStatusConstants.igDimNotValidLabelData, "");
            DimStatusLocalTexts.Add(SolidEdgeFrameworkSupport_VALRETIA.DimStatusConstants.igDimNotValid, "");
            DimStatusLocalTexts.Add(SolidEdgeFrameworkSupport_VALRETIA.DimStatusConstants.igDimValid, toolNls.NLTranslate("Dialog", "DimError"));
            DimStatusLocalTexts.Add(SolidEdgeFrameworkSupport_VALRETIA.DimStatusConstants.igDimValidDetached, toolNls.NLTranslate("Dialog", "DimErrorDetached"));
            DimStatusLocalTexts.Add(SolidEdgeFrameworkSupport_VALRETIA.DimStatusConstants.igDimValidOnEndDetached, toolNls.NLTranslate("Dialog", "DimErrorOnEndDetached"));


            DimToleranceErrorText = toolNls.NLTranslate("Dialog", "DimErrorTolerance");
            DimFormulaErrorText = toolNls.NLTranslate("Dialog", "DimErrorFormulaNotSupported");

            DimHoleErrorText = toolNls.NLTranslate("Dialog", "DimErrorHole", "{0}");
            DimHoleDataErrorText = toolNls.NLTranslate("Dialog", "DimErrorHoleData", "{0}");
        }

        /// <summary>
        /// MemberwiseClone copies references, so the copy shares the suffix and file-type arrays
        /// and the status dictionary with this object.
        /// </summary>
        public ModelOptions ShallowCopy()
        {
            return this.MemberwiseClone() as ModelOptions;
        }

        #region Serialize and Deserialize methods
        /// <summary>
        /// Saves the settings.
        /// </summary>
        /// <returns></returns>
        public string Save()
        {
            // Writes only public read-write members, so IsGlobal, GenerateMode and the internal
            // fields are left out.
            XmlSerializer serializer = new XmlSerializer(typeof(ModelOptions));
            StringWriter sw = new StringWriter();
            serializer.Serialize(sw, this);
            sw.Close();
            return sw.ToString();
        }

        /// <summary>
        /// Loads the settings.
        /// </summary>
        /// <param name="serialString">The char sequence to load the settings from</param>
        public ModelOptions Load(string serialString)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ModelOptions));
            ModelOptions conf;
            // Returns a new object and never changes this one: an empty string gives defaults, a
            // null string makes the StringReader constructor throw, and malformed XML makes
            // Deserialize throw.
            if (serialString == "")
            {
                conf = new ModelOptions();
            }
            else
            {
                StringReader sr = new StringReader(serialString);
                conf = serializer.Deserialize(sr) as ModelOptions;
                sr.Close();
            }
            return conf;
        }
        #endregion
        #endregion
    }
}
