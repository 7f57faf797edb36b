using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using SolidEdgeFramework_VALRETIA;


namespace PBU_Tool_CamModeler
{
    /// <summary>
    /// Dimension list form position and active dimensions setting class
    /// </summary>
    class UserFormOptions
    {
        private int top = 0;
        private int left = 0;
        /// <summary>
        /// Default form size in pixels, used when no saved setting exists.
        /// </summary>
        private int width = 650;
        private int height = 600;
        private bool formFloating = true;
        private bool showUnits = false;
        /// <summary>
        /// Default number of decimals shown for lengths and tolerances in the dimension list.
        /// </summary>
        private int lengthDecimals = 2;
        private int toleranceDecimals = 2;
        /// <summary>
        /// Defaults to listing every dimension, not only those with tolerances.
        /// </summary>
        private bool showAllDimensions = true;
        // Array to save the column widths of the listbox
        private List<int> listColumnWidth = new List<int>() { 50, 70, 104, 57, 91, 91, 91, 91 };

        /// <summary>
        /// Floating form help attribute class, there is a default, if not set
        /// </summary>
        [Category("CamMod"), DisplayName("FormFloating")]
        public bool FormFloating
        {
            get { return this.formFloating; }
            set { this.formFloating = value; }
        }
        /// <summary>
        /// Form top position attribute class, there is a default, if not set
        /// </summary>
        [Category("CamMod"), DisplayName("Top")]
        public int Top
        {
            get { return this.top; }
            set { this.top = value; }
        }
        /// <summary>
        /// Form left position attribute class, there is a default, if not set
        /// </summary>
        [Category("CamMod"), DisplayName("Left")]
        public int Left
        {
            get { return this.left; }
            set { this.left = value; }
        }
        /// <summary>
        /// Form width attribute class, there is a default, if not set
        /// </summary>
        [Category("CamMod"), DisplayName("Width")]
        public int Width
        {
            get { return this.width; }
            set { this.width = value; }
        }
        /// <summary>
        /// Form height attribute class, there is a default, if not set
        /// </summary>
        [Category("CamMod"), DisplayName("Height")]
        public int Height
        {
            get { return this.height; }
            set { this.height = value; }
        }

        /// <summary>
        /// Show values with their units
        /// </summary>
        [Category("CamMod"), DisplayName("ShowUnits")]
        public bool ShowUnits
        {
            get { return this.showUnits; }
            set { this.showUnits = value; }
        }
        /// <summary>
        /// Number of decimals to show for lengths
        /// </summary>
        [Category("CamMod"), DisplayName("LengthDecimalCount")]
        public int LengthDecimalCount
        {
            get { return this.lengthDecimals; }
            set { this.lengthDecimals = value; }
        }
        /// <summary>
        /// Number of decimals to show for tolerances
        /// </summary>
        [Category("CamMod"), DisplayName("ToleranceDecimalCount")]
        public int ToleranceDecimalCount
        {
            get { return this.toleranceDecimals; }
            set { this.toleranceDecimals = value; }
        }

        /// <summary>
        /// Show (true) all dimensions or if false, all dimensions with tolerances
        /// </summary>
        [Category("CamMod"), DisplayName("ShowAllDimensions")]
        public bool ShowAllDimensions
        {
            get { return this.showAllDimensions; }
            set { this.showAllDimensions = value; }
        }

        /// <summary>
        /// array to save all column width
        /// </summary>
        [Category("CamMod"), DisplayName("ListColumnWidth")]
        public List<int> ListColumnWidth
        {
            get { return this.listColumnWidth; }
            set { this.listColumnWidth = value; }
        }
    }
}
