using System.ComponentModel;
using System.Drawing.Design;
using SolidEdgeFramework_VALRETIA;

namespace PBU_Tool_CamModeler
{
    /// <summary>
    /// Class for setting of dimensions as well as update tolerances
    /// </summary>
    class UserModelOptions
    {
        private DimSelectOption dimToleranceSelection;
        private bool processSynchDimensions;
        private TypeOfCalculation defaultCalculationType;
        private FileType fileExtension;
        private FileSuffix suffixMethod;

        private string location = string.Empty;
        /// <summary>
        /// Defaults to the user-defined target path; with an empty location this gives an empty
        /// TargetPath, and Path.Combine then yields just the file name.
        /// </summary>
        private bool userDefinedPath = true;
        private string text = string.Empty;
        private string comment = string.Empty;
        /// <summary>
        /// Default rounding of the calculated values: 4 decimals.
        /// </summary>
        private int resultDecimals = 4;

        /// <summary>
        /// Selection method for dimensions 
        /// </summary>
        [Category("CamMod"), DisplayName("DimFilter")]
        public DimSelectOption DimToleranceSelection
        {
            get { return this.dimToleranceSelection; }
            set { this.dimToleranceSelection = value; }
        }

        /// <summary>
        /// Shall we change a dimension if it is connected with a prediminee (syncronous dimension)
        /// </summary>
        [Category("CamMod"), DisplayName("ProcessSynchronousDimensions")]
        public bool ProcessSynchDimensions
        {
            get { return this.processSynchDimensions; }
            set { this.processSynchDimensions = value; }
        }

        /// <summary>
        /// Select the default calculation method for dimensions
        /// </summary>
        [Category("CamMod"), DisplayName("DefaultCalculationType")]
        public TypeOfCalculation DefaultCalculationType
        {
            get { return this.defaultCalculationType; }
            set { this.defaultCalculationType = value; }
        }

        /// <summary>
        /// Select the filename extension for the new model file
        /// </summary>
        [Category("CamMod"), DisplayName("FileExtensionType")]
        public FileType OutFileType
        {
            get { return this.fileExtension; }
            set { this.fileExtension = value; }
        }

        /// <summary>
        /// Path and filename to define where to store the new cam model file
        /// </summary>
        [Category("CamMod"), DisplayName("TargetPath")]
        public string OutFilePath
        {
            get { return this.location; }
            set { this.location = value; }
        }

        /// <summary>
        /// True, if we want to use the user defined path setting (TargetPath), else use the default path 
        /// (or takeover if we changed something at the last save cam model file)
        /// </summary>
        [Category("CamMod"), DisplayName("UserDefinedTargetPath")]
        public bool UserDefinedPath
        {
            get { return this.userDefinedPath; }
            set { this.userDefinedPath = value; }
        }

        /// <summary>
        /// Selection method for the file name suffix
        /// </summary>
        [Category("CamMod"), DisplayName("SuffixMethod")]
        public FileSuffix SuffixMethod
        {
            get { return this.suffixMethod; }
            set { this.suffixMethod = value; }
        }

        /// <summary>
        /// Text for user defined method in suffix selection
        /// </summary>
        [Category("CamMod"), DisplayName("UserSuffixText")]
        public string SuffixText
        {
            get { return this.text; }
            set { this.text = value; }
        }

        /// <summary>
        /// Comment to be saved in new cam model custom file attribute
        /// </summary>
        [Category("CamMod"), DisplayName("Comment")]
        public string Comment
        {
            get { return this.comment; }
            set { this.comment = value; }
        }

        /// <summary>
        /// Number of rounding decimals for calculated values
        /// </summary>
        [Category("CamMod"), DisplayName("ResultDecimalsRound")]
        public int RoundToDecimals
        {
            get { return this.resultDecimals; }
            set { this.resultDecimals = value; }
        }

        /// <summary>
        /// Selection method for dimension selecion
        /// </summary>
        public enum DimSelectOption
        {
            /// <summary>
            /// Clear all selections => no action
            /// </summary>
            ClearSelections = -1,
            /// <summary>
            /// User defines selection
            /// </summary>
            UserDefined = 0,
            /// <summary>
            /// Select dimension with specific tolerance class like DIN ISO 268 CLASS H8
            /// </summary>
            SelectWithClass = 1,
            /// <summary>
            /// Select dimensions with tolerances
            /// </summary>
            SelectWithTolerance = 2,
            /// <summary>
            /// Select dimensions with specific tolerance and tolerance class like ISO 268 CLASS H8
            /// </summary>
            SelectWithClassAndTol = 3
        }

        /// <summary>
        /// Select the file suffix model (how to create the file name)
        /// </summary>
        public enum FileSuffix
        {
            /// <summary>
            /// Automatically use the tolerance calculation method as file suffix (max, mean, min, user, none)
            /// </summary>
            Auto,
            /// <summary>
            /// Use a user defined string as file suffix
            /// </summary>
            UserDefined,
            /// <summary>
            /// Do not use a file suffix, the original part file name is used
            /// </summary>
            NoSuffix
        }

        /// <summary>
        /// The save as model type, based on Solid Edge type constants
        /// </summary>
        public enum FileType
        {
            /// <summary>
            /// Values are used as indexes into CamModelDefinition.FileTypeNames and
            /// FileTypeExtensions and into the file type combo, so the order must stay in step with
            /// both arrays.
            /// </summary>
            par,
            x_t,
            jt,
            xgl,
            sat,
            model,
            catpart,
            igs,
            stp,
            stl,
            plmxml
        }

        /// <summary>
        /// Calculation methode to compute new tolerance values, based on database table
        /// </summary>
        public enum TypeOfCalculation
        {
            /// <summary>
            /// No calculation, do not change the existing tolernace values
            /// </summary>
            none,
            /// <summary>
            /// Calculate the newe tolerance by using the maximum value from database
            /// </summary>
            maximum,
            /// <summary>
            /// Calculate the newe tolerance by using the mean value from database
            /// </summary>
            mean,
            /// <summary>
            /// Calculate the newe tolerance by using the minimum value from database
            /// </summary>
            minimum,
            /// <summary>
            /// Let the user define the tolerance = create a user define table or choose if from other cbo.
            /// </summary>
            user
        }
    }
}
