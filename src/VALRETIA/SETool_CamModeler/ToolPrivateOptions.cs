/*
 * Holds the CAM modeler's private display settings: window position and size values, list column
 * widths, whether all dimensions and units are shown, and decimal counts. Save and Load convert
 * the public read-write members to XML and back. Load also repairs the column-width list after
 * reading. MyProgramOptions creates one instance and registers it as a private option.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.IO;


namespace VALRETIA.SETool_CamModeler
{
    public class ToolPrivateOptions : VALRETIA.ToolsBase.IToolOptions<ToolPrivateOptions>
    {
        #region public properties


        /// <summary>
        /// An auto-property without initializer, so it starts as false.
        /// </summary>
        [Category("CamMod")]
        [DisplayName("FormFloating")]
        public bool FormFloating { get;set;}


        /// <summary>
        /// Always false and read-only, so it can be neither edited nor serialized.
        /// </summary>
        [Browsable(false)]
        public bool Form2Floating
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// Returns the stored list itself, so a caller that changes the list changes these options.
        /// </summary>
        [Category("CamMod")]
        [DisplayName("ListColumnWidth")]
        public List<int> ListColumnWidth
        {
            get { return listColumnWidth; }
            set { listColumnWidth = value; }
        }

        [Category("CamMod")]
        [DisplayName("ShowAllDimensions")]
        public bool ShowAllDimensions
        {
            get { return showAllDimensions; }
            set { showAllDimensions = value; }
        }
        [Category("CamMod")]
        [DisplayName("ShowUnits")]
        public bool ShowUnits
        {
            get { return showUnits; }
            set { showUnits = value; }
        }
        [Category("CamMod")]
        [DisplayName("LengthDecimalCount")]
        public int LengthDecimalCount
        {
            get { return lengthDecimals; }
            set { lengthDecimals = value; }
        }
        [Category("CamMod")]
        [DisplayName("AngleDecimalCount")]
        public int AngleDecimalCount
        {
            get { return angleDecimals; }
            set { angleDecimals = value; }
        }
        [Category("CamMod")]
        [DisplayName("LengthToleranceDecimals")]
        public int LengthToleranceDecimalCount
        {
            get { return lengthToleranceDecimals; }
            set { lengthToleranceDecimals = value; }
        }
        [Category("CamMod")]
        [DisplayName("AngleToleranceDecimals")]
        public int AngleToleranceDecimalCount
        {
            get { return angleToleranceDecimals; }
            set { angleToleranceDecimals = value; }
        }
        #endregion

        /// <summary>
        /// Initializers set the defaults 200, 350, 700 and 550; XmlSerializer overwrites them only
        /// with values present in the XML.
        /// </summary>
        [Category("CamMod")]
        [DisplayName("Top")]
        public int  Top { get; set; } = 200; 
       
        [Category("CamMod")]
        [DisplayName("Left")]
        public  int Left { get; set; } = 350;

        [Category("CamMod")]
        [DisplayName("Width")]
        public  int Width { get; set; } = 700;

        [Category("CamMod")]
        [DisplayName("Height")]
        public  int Height { get; set; } = 550;

        [Category("CamMod")]
        [DisplayName("TopInfo")]
        public  int Top2 { get; set; } = 200;

        [Category("CamMod")]
        [DisplayName("LeftInfo")]
        public  int Left2 { get; set; } = 350;

        /// <summary>
        /// Eight default widths; Load relies on this count to strip them after deserialization.
        /// </summary>
        List<int> listColumnWidth = new List<int>() { 50, 70, 104, 57, 91, 91, 91, 91 };

        /// <summary>
        /// Display defaults: all dimensions and units are shown, with two decimals for lengths,
        /// angles and their tolerances.
        /// </summary>
        bool showAllDimensions = true;
        bool showUnits = true;
        int lengthDecimals = 2;
        int angleDecimals = 2;
        int lengthToleranceDecimals = 2;
        int angleToleranceDecimals = 2;

        [Browsable(false)]
        public bool IsGlobal
        { get { return false; } }

        private static bool GlobalOptions { get { return false; } }

        /// <summary>
        /// The copy shares the ListColumnWidth list with this object, since MemberwiseClone copies
        /// the reference.
        /// </summary>
        public ToolPrivateOptions ShallowCopy()
        {
            return this.MemberwiseClone() as ToolPrivateOptions;
        }

        #region Serialize and Deserialize methods
        /// <summary>
        /// Saves the settings.
        /// </summary>
        /// <returns></returns>
        public string Save()
        {
            // Writes every public read-write property, including ListColumnWidth; Form2Floating
            // and IsGlobal are read-only and left out.
            XmlSerializer serializer = new XmlSerializer(typeof(ToolPrivateOptions));
            StringWriter sw = new StringWriter();
            serializer.Serialize(sw, this);
            sw.Close();
            return sw.ToString();
        }

        /// <summary>
        /// Loads the settings.
        /// </summary>
        /// <param name="serialString">The char sequence to load the settings from</param>
        public ToolPrivateOptions Load(string serialString)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ToolPrivateOptions));
            ToolPrivateOptions conf;
            // An empty string gives defaults; a null string makes the StringReader constructor
            // throw.
            if (serialString == "")
            {
                conf = new ToolPrivateOptions();
            }
            else
            {
                StringReader sr = new StringReader(serialString);
                conf = serializer.Deserialize(sr) as ToolPrivateOptions;
                sr.Close();
                // XmlSerializer adds the stored widths to the default list: only the stored ones stay
                int defaultCount = new ToolPrivateOptions().ListColumnWidth.Count;
                // Eight stored widths give 16 entries, and removing the first 8 leaves the stored
                // ones; with 5 stored, 13 shrink to 5; with none stored, the count stays 8 and the
                // defaults remain.
                if (conf.ListColumnWidth.Count > defaultCount)
                    conf.ListColumnWidth.RemoveRange(0, defaultCount);
            }
            return conf;
        }
        #endregion
    }
}
