// Replacement of the maker's host helper library (VALRETIA.SolidEdge.Basic / .Model / .Part),
// written from its callers: dimension and tolerance information, attribute sets, highlighting.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using SolidEdgeFramework_VALRETIA;
using SolidEdgeFrameworkSupport_VALRETIA;

namespace VALRETIA.SolidEdge.Basic
{
    /// <summary>
    /// A dimension's name and value; display units are mm for lengths and degrees for angles,
    /// internal units metres and radians.
    /// </summary>
    public class SEDimInfo
    {
        protected static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>Decimals of the value strings; kept for the caller, as no value string is made here.</summary>
        public static int ValueDecimals { get; set; } = 2;
        /// <summary>False drops trailing zeros from the value strings (25.50 becomes 25.5).</summary>
        public static bool ShowTrailingZeros { get; set; } = true;

        public SEDimInfo(Dimension dim)
        {
            Name = dim.VariableTableName;
            SystemName = dim.SystemName;
            InternalValue = dim.Value;
            IsAngular = dim.DimensionType == DimTypeConstants.igDimTypeAngular;
            Status = dim.StatusOfDimension;
            IsDriving = dim.Constraint;
            Formula = dim.Formula ?? "";
            IsPMI = dim.IsPMI;
        }

        public string Name { get; }
        public string SystemName { get; }
        public double InternalValue { get; }
        public bool IsAngular { get; }
        public DimStatusConstants Status { get; }
        public bool IsDriving { get; }
        public string Formula { get; }
        public bool IsPMI { get; }
        public string Unit { get { return IsAngular ? "°" : "mm"; } }

        /// <summary>Value in display units.</summary>
        public double Value { get { return ToDisplayValue(InternalValue); } }

        public double ToInternalValue(double displayValue)
        {
            return IsAngular ? displayValue * Math.PI / 180.0 : displayValue / 1000.0;
        }

        public double ToDisplayValue(double internalValue)
        {
            return IsAngular ? internalValue * 180.0 / Math.PI : internalValue * 1000.0;
        }

        /// <summary>
        /// Rounds an internal value to that many decimals of the display unit; a length is rounded
        /// in metres (three decimals more), so that 20.05 mm is stored as 0.02005.
        /// </summary>
        public double ToRoundedInternalValue(double internalValue, int decimals)
        {
            if (!IsAngular)
                return Math.Round(internalValue, decimals + 3, MidpointRounding.AwayFromZero);
            return ToInternalValue(Math.Round(ToDisplayValue(internalValue), decimals, MidpointRounding.AwayFromZero));
        }

        /// <summary>An internal value as display text with unit, e.g. "25.05 mm".</summary>
        public string ToValueString(double internalValue, int decimals)
        {
            string format = ShowTrailingZeros ? "F" + decimals : "0." + new string('#', Math.Max(decimals, 1));
            return ToDisplayValue(internalValue).ToString(format, Inv) + " " + Unit;
        }
    }

    /// <summary>
    /// A dimension with its tolerance, from the tolerance strings or from a limit-and-fit class
    /// looked up in the class table SEClassesFile.
    /// </summary>
    public class SEDimToleranceInfo : SEDimInfo
    {
        /// <summary>Path of the class table: lines "class over upTo upper lower", sizes in mm, deviations in µm.</summary>
        public static string SEClassesFile { get; set; } = "";
        /// <summary>False ignores the plus/minus tolerance strings; classes are still read.</summary>
        public static bool ProcessUnitTolerances { get; set; } = true;
        /// <summary>Decimals of the limit strings; kept for the caller, as no limit string is made here.</summary>
        public static int LimitDecimals { get; set; } = 2;
        /// <summary>Decimals of the tolerance string.</summary>
        public static int ToleranceDecimals { get; set; } = 2;

        public SEDimToleranceInfo(Dimension dim) : base(dim)
        {
            if (dim.UseStandardLimitAndFitTolerance && !string.IsNullOrEmpty(dim.HoleClassString))
            {
                ClassName = dim.HoleClassString;
                HasClass = true;
                ToleranceError = IsAngular || !ReadClass(ClassName, Value);
            }
            else if (ProcessUnitTolerances && (!string.IsNullOrEmpty(dim.PrimaryUpperTolerance) || !string.IsNullOrEmpty(dim.PrimaryLowerTolerance)))
            {
                HasPlusMinusTolerance = true;
                double upper, lower;
                ToleranceError = !ParseTol(dim.PrimaryUpperTolerance, out upper) | !ParseTol(dim.PrimaryLowerTolerance, out lower) || upper < lower;
                UpperTol = upper;
                LowerTol = lower;
            }
        }

        public string ClassName { get; } = "";
        public bool HasClass { get; }
        public bool HasPlusMinusTolerance { get; }
        public bool HasTolerance { get { return HasClass || HasPlusMinusTolerance; } }
        /// <summary>Unreadable tolerance strings, or a class the table does not hold for this size.</summary>
        public bool ToleranceError { get; }
        /// <summary>Upper and lower deviation in display units, signed.</summary>
        public double UpperTol { get; private set; }
        public double LowerTol { get; private set; }
        /// <summary>Limits in internal units.</summary>
        public double UpperLimit { get { return ToInternalValue(Value + UpperTol); } }
        public double LowerLimit { get { return ToInternalValue(Value + LowerTol); } }

        /// <summary>The class name, or the deviations such as "+0.20/-0.10".</summary>
        public string ToleranceString
        {
            get
            {
                if (HasClass)
                    return ClassName;
                if (!HasPlusMinusTolerance)
                    return "";
                string format = "+0." + new string('0', Math.Max(ToleranceDecimals, 1)) + ";-0." + new string('0', Math.Max(ToleranceDecimals, 1));
                return UpperTol.ToString(format, Inv) + "/" + LowerTol.ToString(format, Inv);
            }
        }

        private static bool ParseTol(string text, out double value)
        {
            value = 0.0;
            return string.IsNullOrWhiteSpace(text) || double.TryParse(text.Trim(), NumberStyles.Float, Inv, out value);
        }

        private bool ReadClass(string className, double size)
        {
            if (string.IsNullOrEmpty(SEClassesFile) || !File.Exists(SEClassesFile))
                return false;
            foreach (string line in File.ReadAllLines(SEClassesFile))
            {
                string[] cols = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (cols.Length < 5 || cols[0].StartsWith("#") || cols[0] != className)
                    continue;
                double over = double.Parse(cols[1], Inv), upTo = double.Parse(cols[2], Inv);
                if (size > over && size <= upTo)
                {
                    UpperTol = double.Parse(cols[3], Inv) / 1000.0;
                    LowerTol = double.Parse(cols[4], Inv) / 1000.0;
                    return true;
                }
            }
            return false;
        }
    }
}

namespace VALRETIA.SolidEdge.Model
{
    /// <summary>Named attribute sets on a dimension or a model, with string and double values.</summary>
    public class SEAttributes
    {
        public string AttributeListName { get; set; }

        private static AttributeSets SetsOf(object owner)
        {
            Dimension dim = owner as Dimension;
            if (dim != null)
                return dim.AttributeSets;
            return ((SolidEdgePart_VALRETIA.Model)owner).AttributeSets;
        }

        private AttributeSet ListOf(object owner, bool create)
        {
            AttributeSets sets = SetsOf(owner);
            AttributeSet set;
            if (!sets.TryGetValue(AttributeListName, out set) && create)
                sets[AttributeListName] = set = new AttributeSet();
            return set;
        }

        public void SetAttributeByName(object owner, string name, string value)
        {
            ListOf(owner, true)[name] = value;
        }

        public void SetAttributeByName(object owner, string name, double value)
        {
            ListOf(owner, true)[name] = value;
        }

        /// <summary>The value as text, or "" when the attribute is missing.</summary>
        public string GetAttributeByName(object owner, string name)
        {
            AttributeSet set = ListOf(owner, false);
            object value;
            return set != null && set.TryGetValue(name, out value) ? AttributeSet.Text(value) : "";
        }

        /// <summary>The value as a number, or 0 when it is missing or not a number.</summary>
        public double GetDoubleValue(object owner, string name)
        {
            double value;
            return double.TryParse(GetAttributeByName(owner, name), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0.0;
        }

        public int get_AttributesCount(object owner)
        {
            AttributeSet set = ListOf(owner, false);
            return set == null ? 0 : set.Count;
        }

        public void DeleteAttributeSetByName(object owner, string setName)
        {
            SetsOf(owner).Remove(setName);
        }
    }
}

namespace VALRETIA.SolidEdge.Part
{
    /// <summary>A highlight set of the application that a command shows while it runs.</summary>
    public class SEHighlight
    {
        private HighlightSet _set;

        public void InitHighlight(Application application)
        {
            _set = application.HighlightSets.Add();
        }

        public void HideHighlight()
        {
            if (_set != null)
                _set.Visible = false;
        }

        public void DeleteHighlight()
        {
            if (_set != null)
                _set.Delete();
            _set = null;
        }
    }
}
