// Stand-in of the CAD host (Solid Edge): the part document, read from and written to a plain XML
// part file whatever the file's extension (a SaveAs to .stp, .jt ... writes the same XML).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SolidEdgeFramework_VALRETIA;
using SolidEdgeFrameworkSupport_VALRETIA;

namespace SolidEdgePart_VALRETIA
{
    /// <summary>
    /// Keeps a part as plain XML: Load reads it and Write writes it, whatever the file's extension,
    /// so a SaveAs to a STEP or JT name writes the same XML. The real host translates to the format
    /// that the extension names. No geometry exists, only dimensions, variables, holes, reference
    /// planes, attribute sets and custom properties.
    /// </summary>
    public class RefPlane
    {
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class RefPlanes : List<RefPlane> { }

    public class HoleData
    {
        /// <summary>The dimension that names the hole: it takes the diameter.</summary>
        internal Dimension Dimension;
        private double _diameter;

        /// <summary>Diameter in metres.</summary>
        public double HoleDiameter
        {
            get { return _diameter; }
            set { _diameter = value; Dimension?.LoadValue(value); }
        }
    }

    /// <summary>A hole feature; HoleData is null for a hole without diameter data.</summary>
    public class Hole
    {
        public string Name { get; set; }
        public bool IsUserPattern { get; set; }
        public HoleData HoleData { get; set; }
    }

    public class Holes : List<Hole>
    {
        public Hole Item(string name) { return this.FirstOrDefault(h => h.Name == name); }
    }

    public class Model
    {
        public Holes Holes { get; } = new Holes();
        public AttributeSets AttributeSets { get; } = new AttributeSets();
    }

    public class Models
    {
        internal readonly Model Model = new Model();
        /// <summary>
        /// Any index gives the one model in this stub, unlike the real 1-based collection, which
        /// fails for an index past its count.
        /// </summary>
        public Model Item(int index) { return Model; }
    }

    /// <summary>Custom file properties (name to text).</summary>
    public class Properties : Dictionary<string, string>
    {
        public void Add(string name, object value) { this[name] = Convert.ToString(value, CultureInfo.InvariantCulture); }
    }

    public class PropertySets
    {
        public Properties Custom { get; } = new Properties();
        /// <summary>Only the "Custom" set exists here.</summary>
        public Properties Item(string name) { return Custom; }
    }

    public class PartDocument
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public Application Application { get; private set; }
        public string FullName { get; private set; }
        public string Name { get { return Path.GetFileName(FullName); } }
        public DocumentTypeConstants Type { get; private set; } = DocumentTypeConstants.igPartDocument;
        public Variables Variables { get; } = new Variables();
        public Models Models { get; } = new Models();
        public RefPlanes RefPlanes { get; } = new RefPlanes();
        public Windows Windows { get; } = new Windows();
        public UnitsOfMeasure UnitsOfMeasure { get; } = new UnitsOfMeasure();
        public PropertySets Properties { get; } = new PropertySets();

        public void Activate() { Application.Active = this; }

        public void Save() { Write(FullName); }

        /// <summary>Writes the part to the new name, which it takes.</summary>
        public void SaveAs(string NewName, object a = null, object b = null, object c = null, object d = null, object e = null, object f = null, object g = null, object h = null)
        {
            Write(NewName);
            FullName = NewName;
        }

        /// <summary>Writes a copy; the document keeps its name.</summary>
        public void SaveCopyAs(string NewName) { Write(NewName); }

        public void Close(object SaveChanges = null, object a = null, object b = null)
        {
            if (SaveChanges is bool && (bool)SaveChanges)
                Save();
            Application.Documents.Items.Remove(this);
            if (Application.Active == this)
                Application.Active = Application.Documents.Items.LastOrDefault();
        }

        #region part file

        internal static PartDocument Load(Application app, string fileName)
        {
            XElement root = XDocument.Load(fileName).Root;
            PartDocument doc = new PartDocument() { Application = app, FullName = Path.IsPathRooted(fileName) ? fileName : Path.GetFullPath(fileName) };
            if ((string)root.Attribute("Type") == "SyncPart")
                doc.Type = DocumentTypeConstants.igSyncPartDocument;
            int n = 100;
            foreach (XElement x in root.Elements("Dimension"))
            {
                Dimension dim = new Dimension()
                {
                    VariableTableName = (string)x.Attribute("Name"),
                    SystemName = (string)x.Attribute("SystemName") ?? "V" + (++n),
                    DimensionType = (string)x.Attribute("Type") == "Angular" ? DimTypeConstants.igDimTypeAngular : DimTypeConstants.igDimTypeLinear,
                    PrimaryUpperTolerance = (string)x.Attribute("Upper") ?? "",
                    PrimaryLowerTolerance = (string)x.Attribute("Lower") ?? "",
                    HoleClassString = (string)x.Attribute("Class") ?? "",
                    Formula = (string)x.Attribute("Formula") ?? "",
                    Constraint = (string)x.Attribute("Driving") != "false",
                    IsPMI = (string)x.Attribute("PMI") == "true",
                    HoleFeatureName = (string)x.Attribute("Hole") ?? "",
                    StatusOfDimension = ParseEnum((string)x.Attribute("Status"), DimStatusConstants.igDimValid),
                };
                dim.UseStandardLimitAndFitTolerance = dim.HoleClassString != "";
                dim.DisplayType = ParseEnum((string)x.Attribute("Display"), dim.UseStandardLimitAndFitTolerance ? DimDispTypeConstants.igDimDisplayTypeClass
                    : dim.PrimaryUpperTolerance != "" ? DimDispTypeConstants.igDimDisplayTypeTolerance : DimDispTypeConstants.igDimDisplayTypeNominal);
                dim.LoadValue(ParseDouble(x.Attribute("Value")));
                dim.SetComment((string)x.Attribute("Comment"));
                ReadAttributeSets(x, dim.AttributeSets);
                doc.Variables.Dimensions.Add(dim);
            }
            foreach (XElement x in root.Elements("Variable"))
                doc.Variables.Locals.Add(new Variable() { Name = (string)x.Attribute("Name"), SystemName = (string)x.Attribute("SystemName") ?? "V" + (++n), Value = ParseDouble(x.Attribute("Value")), Formula = (string)x.Attribute("Formula") ?? "" });
            foreach (XElement x in root.Elements("Hole"))
                doc.Models.Model.Holes.Add(new Hole()
                {
                    Name = (string)x.Attribute("Name"),
                    IsUserPattern = (string)x.Attribute("UserPattern") == "true",
                    HoleData = x.Attribute("Diameter") == null ? null : new HoleData() { HoleDiameter = ParseDouble(x.Attribute("Diameter")),
                        Dimension = doc.Variables.Dimensions.FirstOrDefault(d => d.HoleFeatureName == (string)x.Attribute("Name")) },
                });
            foreach (XElement x in root.Elements("RefPlane"))
                doc.RefPlanes.Add(new RefPlane() { Name = (string)x.Attribute("Name"), Visible = (string)x.Attribute("Visible") != "false" });
            XElement model = root.Element("Model");
            if (model != null)
                ReadAttributeSets(model, doc.Models.Model.AttributeSets);
            foreach (XElement x in root.Elements("Property"))
                doc.Properties.Custom[(string)x.Attribute("Name")] = (string)x.Attribute("Value") ?? "";
            return doc;
        }

        private void Write(string fileName)
        {
            XElement root = new XElement("Part", new XAttribute("Type", Type == DocumentTypeConstants.igSyncPartDocument ? "SyncPart" : "Part"));
            foreach (Dimension d in Variables.Dimensions)
            {
                XElement x = new XElement("Dimension",
                    new XAttribute("Name", d.VariableTableName), new XAttribute("SystemName", d.SystemName),
                    new XAttribute("Type", d.DimensionType == DimTypeConstants.igDimTypeAngular ? "Angular" : "Linear"),
                    new XAttribute("Value", d.Value.ToString("R", Inv)),
                    new XAttribute("Upper", d.PrimaryUpperTolerance ?? ""), new XAttribute("Lower", d.PrimaryLowerTolerance ?? ""),
                    new XAttribute("Class", d.UseStandardLimitAndFitTolerance ? d.HoleClassString ?? "" : ""),
                    new XAttribute("Display", d.DisplayType),
                    new XAttribute("Formula", d.Formula ?? ""), new XAttribute("Driving", d.Constraint ? "true" : "false"),
                    new XAttribute("Status", d.StatusOfDimension), new XAttribute("PMI", d.IsPMI ? "true" : "false"),
                    new XAttribute("Hole", d.HoleFeatureName ?? ""), new XAttribute("Comment", d.Comment));
                WriteAttributeSets(x, d.AttributeSets);
                root.Add(x);
            }
            foreach (Variable v in Variables.Locals)
                root.Add(new XElement("Variable", new XAttribute("Name", v.Name), new XAttribute("SystemName", v.SystemName), new XAttribute("Value", v.Value.ToString("R", Inv)), new XAttribute("Formula", v.Formula ?? "")));
            foreach (Hole h in Models.Model.Holes)
            {
                XElement x = new XElement("Hole", new XAttribute("Name", h.Name), new XAttribute("UserPattern", h.IsUserPattern ? "true" : "false"));
                if (h.HoleData != null)
                    x.Add(new XAttribute("Diameter", h.HoleData.HoleDiameter.ToString("R", Inv)));
                root.Add(x);
            }
            foreach (RefPlane p in RefPlanes)
                root.Add(new XElement("RefPlane", new XAttribute("Name", p.Name), new XAttribute("Visible", p.Visible ? "true" : "false")));
            XElement model = new XElement("Model");
            WriteAttributeSets(model, Models.Model.AttributeSets);
            root.Add(model);
            foreach (KeyValuePair<string, string> p in Properties.Custom)
                root.Add(new XElement("Property", new XAttribute("Name", p.Key), new XAttribute("Value", p.Value ?? "")));
            new XDocument(root).Save(fileName);
        }

        private static void ReadAttributeSets(XElement owner, AttributeSets sets)
        {
            foreach (XElement xs in owner.Elements("AttributeSet"))
            {
                AttributeSet set = new AttributeSet();
                foreach (XElement xa in xs.Elements("Attribute"))
                    set[(string)xa.Attribute("Name")] = (string)xa.Attribute("Type") == "double" ? (object)ParseDouble(xa.Attribute("Value")) : (string)xa.Attribute("Value");
                sets[(string)xs.Attribute("Name")] = set;
            }
        }

        private static void WriteAttributeSets(XElement owner, AttributeSets sets)
        {
            foreach (KeyValuePair<string, AttributeSet> s in sets)
                owner.Add(new XElement("AttributeSet", new XAttribute("Name", s.Key),
                    s.Value.Select(a => new XElement("Attribute", new XAttribute("Name", a.Key),
                        new XAttribute("Type", a.Value is double ? "double" : "string"),
                        new XAttribute("Value", AttributeSet.Text(a.Value))))));
        }

        private static double ParseDouble(XAttribute a)
        {
            return a == null ? 0.0 : double.Parse(a.Value, Inv);
        }

        private static T ParseEnum<T>(string text, T fallback) where T : struct
        {
            T value;
            return Enum.TryParse(text, out value) ? value : fallback;
        }

        #endregion
    }
}
