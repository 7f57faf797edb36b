/*
 * Holds the settings shared by all models of the CAM modeler and stores them as XML under the root
 * element ToolProperties1. FilePrefsVersion is saved with the data, while ToolPrefsVersion stays
 * at 1. After loading, MyProgramOptions compares the two; when they differ, it builds a new object
 * through UpgradeFromPreviousVersion from a ToolGlobalOptions0 read from the old file.
 * ModelOptions.InitFromGlobal copies most of these values into the per-model options and clamps
 * them there. ModelOptions also uses the nested enums.
 */
using System;
using System.Linq;

using System.ComponentModel;
using System.Xml.Serialization;
using System.Drawing.Design;
using System.Windows.Forms;
using System.IO;

using VALRETIA.Framework.Config;
using VALRETIA.Framework.Text;

using VALRETIAToolsBase = VALRETIA.ToolsBase;

namespace VALRETIA.SETool_CamModeler
{
    [Category("VALRETIAToolGlobalPreferences")]
    [XmlRoot("ToolProperties1")]
    public class ToolGlobalOptions : VALRETIAToolsBase.IToolOptions<ToolGlobalOptions>
    {
        private const string CAT_CAM = "CAMModel";

        /// <summary>
        /// Static, so every instance and IsGlobalOptions report the same value: false until the
        /// first constructor call, and true from then on.
        /// </summary>
        private static bool _IsGlobal;

        private bool _ProcessSynchDimensions;

        private EFileType fileExtension;

        private bool userDefinedPath;

        /// <summary>
        /// XmlSerializer reads and writes this value, so a loaded file sets it to the version the
        /// file was saved with.
        /// </summary>
        [Category("Class")]
        [Description("Version of these preferences = 1, do NOT change")]
        [DisplayName("FilePrefsVersion")]
        public int FilePrefsVersion
        {
            get { return _FilePrefsVersion; }
            set { _FilePrefsVersion = value; }
        }

        /// <summary>
        /// Read-only, so it is not serialized; its value is always 1 because nothing assigns
        /// _ToolPrefsVersion after its initializer.
        /// </summary>
        [Browsable(false)]
        public int ToolPrefsVersion
        {
            get { return _ToolPrefsVersion; }
        }

        private int _ToolPrefsVersion = 1;
        private int _FilePrefsVersion = 1;

        private EDimSelectOption _DimToleranceSelectOption = EDimSelectOption.SelectDimsWithClassAndTol;

        /// <summary>
        /// A public field, so XmlSerializer stores it just like the properties.
        /// </summary>
        [Browsable(false)]
        public ETypeOfCalculation DefaultCalculationType = ETypeOfCalculation.meanCalc;

        private string location = string.Empty;
        private int _resultLinearDecimals = 4;
        /// <summary>
        /// The angular default of 4 is the upper limit that ModelOptions.ValidateValues accepts.
        /// </summary>
        private int _resultAngularDecimals = 4;
        private bool _HideHiddenPMI = true;

        public ToolGlobalOptions()
        {
            _IsGlobal = true;
        }

        [Browsable(false)]
        public bool IsGlobal
        {
            get { return _IsGlobal; }
        }

        internal static bool IsGlobalOptions
        {
            get { return _IsGlobal; }
        }

        /// <summary>
        /// XmlSerializer omits this value and ShowInfoForm from the XML while they equal their
        /// DefaultValue of false.
        /// </summary>
        [Category(CAT_CAM)]
        [Description("Teamcenter Offline Mode (for test only)")]
        [DisplayName("TCOffline")]
        [DefaultValue(false)]
        public bool TCOffline
        {
            get;
            set;
        }

        [Category(CAT_CAM)]
        [Description("Show info form first.")]
        [DefaultValue(false)]
        public bool ShowInfoForm
        {
            get;
            set;
        }

        [Category(CAT_CAM)]
        [Description("Default selection of dimensions with tolerances or classes.")]
        [DisplayName("DimFilter")]
        public EDimSelectOption DimToleranceSelectOption
        {
            get { return _DimToleranceSelectOption; }
            set { _DimToleranceSelectOption = value; }
        }

        [Category(CAT_CAM)]
        [Description("Process also PMI dimensions (only useful if part has synchronous model.")]
        [DisplayName("ProcessSynchronousDimensions")]
        public bool ProcessSynchDimensions
        {
            get { return _ProcessSynchDimensions; }
            set { _ProcessSynchDimensions = value; }
        }

        [Category(CAT_CAM)]
        [Description("Save CAM to this file type.")]
        [DisplayName("FileExtensionType")]
        public EFileType OutFileType
        {
            get { return fileExtension; }
            set { fileExtension = value; }
        }

        /// <summary>
        /// ModelOptions.InitFromGlobal copies this only when it is not empty.
        /// </summary>
        [Category(CAT_CAM)]
        [Description("Standard output path for CAM Part. Leave empty to use users last path.")]
        [DisplayName("TargetPath")]
        public string OutFilePath
        {
            get { return location; }
            set { location = value; }
        }

        [Category(CAT_CAM)]
        [Description("Use other directory than original path to save CAM part.")]
        [DisplayName("IsUserDefinedTargetPath")]
        public bool UserDefinedPath
        {
            get { return userDefinedPath; }
            set { userDefinedPath = value; }
        }

        [Category(CAT_CAM)]
        [Description("Round distance values to this number of decimals in CAM part.")]
        [DisplayName("ResultDecimalsRound")]
        public int RoundLinearToDecimals
        {
            get { return _resultLinearDecimals; }
            set { _resultLinearDecimals = value; }
        }

        [Category(CAT_CAM)]
        [Description("Round angle values to this number of decimals in CAM part.")]
        [DisplayName("ResultAngularDecimalsRound")]
        public int RoundAngularToDecimals
        {
            get { return _resultAngularDecimals; }
            set { _resultAngularDecimals = value; }
        }

        [Category(CAT_CAM)]
        [Description("Hide PMI dimensions, if no shown in Solid Edge.")]
        [DisplayName("HideHiddenPMI")]
        public bool HideHiddenPMI
        {
            get { return _HideHiddenPMI; }
            set { _HideHiddenPMI = value; }
        }

        public string Save()
        {
            return ToXmlString();
        }

        public ToolGlobalOptions Load(string SerialString)
        {
            return FromXmlString(SerialString);
        }

        /// <summary>
        /// The copy is fully independent here, since all members are value types or immutable
        /// strings.
        /// </summary>
        public ToolGlobalOptions ShallowCopy()
        {
            return this.MemberwiseClone() as ToolGlobalOptions;
        }

        /// <summary>
        /// Upgrades the options from the previous option version.
        /// </summary>
        /// <param name="oldCon">Options of the previous version.</param>
        internal void UpgradeFromPreviousVersion(ToolGlobalOptions0 oldCon)
        {
            // Sets only the version to 1, matching ToolPrefsVersion; every other value keeps its
            // default from the initializers.
            FilePrefsVersion = 1;
        }

        #region Serialize and Deserialize methods
        /// <summary>
        /// Returns null after showing a message box when serialization fails, so Save can return
        /// null.
        /// </summary>
        private string ToXmlString()
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ToolGlobalOptions));
                StringWriter sw = new StringWriter();
                serializer.Serialize(sw, this);
                sw.Close();
                return sw.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error xml serializer");
                return null;
            }
        }

        /// <summary>
        /// Static and returns a new object: an empty string gives defaults, while XML whose root is
        /// not ToolProperties1, such as a version-0 file, makes Deserialize throw
        /// InvalidOperationException.
        /// </summary>
        internal static ToolGlobalOptions FromXmlString(string serialString)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ToolGlobalOptions));
            ToolGlobalOptions conf;
            if (serialString == "")
            {
                conf = new ToolGlobalOptions();
            }
            else
            {
                StringReader sr = new StringReader(serialString);
                conf = serializer.Deserialize(sr) as ToolGlobalOptions;
                sr.Close();
            }
            return conf;
        }
        #endregion

        /// <summary>
        /// XmlSerializer writes enum members by name, so renaming a member of these enums makes
        /// stored files unreadable; the numbers only matter for casts.
        /// </summary>
        public enum EDimSelectOption
        {
            UserDefined = 0,
            SelectDimsWithClass = 1,
            SelectDimsWithTolerance = 2,
            SelectDimsWithClassAndTol = 3,
        }

        public enum EFileSuffix
        {
            Auto = 0,
            UserDefined = 1,
            NoSuffix = 2,
        }

        /// <summary>
        /// The order must stay aligned with ModelOptions.FileTypeNames and FileTypeExtensions,
        /// which are indexed by these values.
        /// </summary>
        public enum EFileType
        {
            par = 0,
            x_t = 1,
            jt = 2,
            xgl = 3,
            sat = 4,
            model = 5,
            catpart = 6,
            igs = 7,
            stp = 8,
            stl = 9,
            plmxml = 10,
        }

        /// <summary>
        /// ModelOptions.ValidateValues falls back to meanCalc when a value is not defined here.
        /// </summary>
        public enum ETypeOfCalculation
        {
            noCalc = 0,
            maxCalc = 1,
            meanCalc = 2,
            minCalc = 3,
            user = 4,
        }
    }

    /// <summary>
    /// Global options of option version 0.
    /// </summary>
    [XmlRoot("ToolProperties0")]
    public class ToolGlobalOptions0
    {
        /// <summary>
        /// The class has no stored members, so reading only checks the ToolProperties0 root and
        /// otherwise yields a default object; an empty string gives one without parsing.
        /// </summary>
        internal ToolGlobalOptions0 FromXmlString(string serialString)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ToolGlobalOptions0));
            ToolGlobalOptions0 conf;
            if (serialString == "")
            {
                conf = new ToolGlobalOptions0();
            }
            else
            {
                StringReader sr = new StringReader(serialString);
                conf = serializer.Deserialize(sr) as ToolGlobalOptions0;
                sr.Close();
            }
            return conf;
        }

        public ToolGlobalOptions0()
        {
        }
    }

}
