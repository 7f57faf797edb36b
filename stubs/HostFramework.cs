// Stand-in of the CAD host (Solid Edge): application, documents, variables, dimensions, add-in object.
// Plain: no geometry, no solver, no translators. Only the members that the add-in, the replacement of
// the maker's libraries and the host example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SolidEdgeConstants_VALRETIA;
using SolidEdgeFrameworkSupport_VALRETIA;

namespace SolidEdgeConstants_VALRETIA
{
    [Flags]
    public enum VariableVarType { igDimension = 1, igLocalVar = 2, SeVariableVarTypeBoth = 3 }

    /// <summary>Number of decimals of a formatted distance.</summary>
    public enum DistancePrecisionConstants
    {
        igDistDecimalZero = 0, igDistDecimalOne = 1, igDistDecimalTwo = 2, igDistDecimalThree = 3,
        igDistDecimalFour = 4, igDistDecimalFive = 5, igDistDecimalSix = 6, igDistDecimalSeven = 7,
    }
}

namespace SolidEdgeFrameworkSupport_VALRETIA
{
    public enum DimStatusConstants { igDimValid, igDimNotOnElement, igDimNotValidLabelData, igDimNotValid, igDimValidDetached, igDimValidOnEndDetached }

    public enum DimDispTypeConstants { igDimDisplayTypeNominal, igDimDisplayTypeTolerance, igDimDisplayTypeClass }

    public enum DimTypeConstants { igDimTypeLinear, igDimTypeAngular }

    public class DimStyle
    {
        public bool PrimaryTrailingZeros { get; set; }
    }

    /// <summary>
    /// A named dimension. Value is in internal units (metres, radians); tolerance strings are in
    /// display units (mm, degrees); HoleClassString holds a limit-and-fit class such as "H7".
    /// </summary>
    public class Dimension
    {
        public string VariableTableName { get; set; }
        public string SystemName { get; set; }
        public DimTypeConstants DimensionType { get; set; }
        public string PrimaryUpperTolerance { get; set; } = "";
        public string PrimaryLowerTolerance { get; set; } = "";
        public string PrimaryToleranceSymbol { get; set; } = "";
        public string HoleClassString { get; set; } = "";
        public bool UseStandardLimitAndFitTolerance { get; set; }
        public DimDispTypeConstants DisplayType { get; set; }
        public DimStyle Style { get; } = new DimStyle();
        public string Formula { get; set; } = "";
        /// <summary>True for a driving dimension, false for a driven one.</summary>
        public bool Constraint { get; set; } = true;
        public DimStatusConstants StatusOfDimension { get; set; }
        public bool IsPMI { get; set; }
        /// <summary>Name of the hole feature whose diameter this dimension drives, or empty.</summary>
        public string HoleFeatureName { get; set; } = "";
        public string Comment { get; private set; } = "";
        public SolidEdgeFramework_VALRETIA.AttributeSets AttributeSets { get; } = new SolidEdgeFramework_VALRETIA.AttributeSets();

        private double _value;
        public double Value
        {
            get { return _value; }
            set
            {
                if (!Constraint && value != _value)
                    throw new InvalidOperationException("A driven dimension cannot be changed.");
                _value = value;
            }
        }

        internal void LoadValue(double value) { _value = value; }

        public string get_Key() { return "K:" + SystemName; }

        public void SetComment(string comment) { Comment = comment ?? ""; }
    }
}

namespace SolidEdgeFramework_VALRETIA
{
    public enum DocumentTypeConstants { igUnknownDocument = 0, igPartDocument = 1, igSyncPartDocument = 2 }

    public enum ApplicationGlobalConstants { igUserDefaultToleranceFile }

    public enum SeConnectMode { seConnectAtStartup }

    public enum SeDisconnectMode { seDisconnectAtShutdown }

    /// <summary>Named attribute sets of one object (a dimension or a model).</summary>
    public class AttributeSets : Dictionary<string, AttributeSet> { }

    /// <summary>One attribute set: attribute name to value (string or double).</summary>
    public class AttributeSet : Dictionary<string, object>
    {
        /// <summary>A value as text; a double round-trips exactly.</summary>
        internal static string Text(object value)
        {
            return value is double ? ((double)value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>A local variable of the variable table (not a dimension).</summary>
    public class Variable
    {
        public string Name { get; set; }
        public string SystemName { get; set; }
        public double Value { get; set; }
        public string Formula { get; set; } = "";
    }

    public class VariableList : IEnumerable
    {
        private readonly List<object> _items;
        internal VariableList(IEnumerable<object> items) { _items = items.ToList(); }
        public int Count { get { return _items.Count; } }
        /// <summary>1-based, as in the host.</summary>
        public object Item(int index) { return _items[index - 1]; }
        public IEnumerator GetEnumerator() { return _items.GetEnumerator(); }
    }

    /// <summary>The variable table of a document: its dimensions and local variables.</summary>
    public class Variables
    {
        internal readonly List<Dimension> Dimensions = new List<Dimension>();
        internal readonly List<Variable> Locals = new List<Variable>();

        /// <summary>Name is "*" for all, or a display or system name.</summary>
        public object Query(string name, object nameBy, VariableVarType type, bool caseInsensitive)
        {
            StringComparison cmp = caseInsensitive ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            Func<string, string, bool> fits = (display, system) => name == "*" || string.Equals(display, name, cmp) || string.Equals(system, name, cmp);
            List<object> found = new List<object>();
            if ((type & VariableVarType.igDimension) != 0)
                found.AddRange(Dimensions.Where(d => fits(d.VariableTableName, d.SystemName)));
            if ((type & VariableVarType.igLocalVar) != 0)
                found.AddRange(Locals.Where(v => fits(v.Name, v.SystemName)));
            return new VariableList(found);
        }

        /// <summary>The dimension or variable of that display or system name, or null.</summary>
        public object Translate(string name)
        {
            VariableList list = (VariableList)Query(name, null, VariableVarType.SeVariableVarTypeBoth, false);
            return list.Count > 0 ? list.Item(1) : null;
        }
    }

    public class View
    {
        public void Fit() { }
    }

    public class Window
    {
        public View View { get; } = new View();
    }

    public class Windows
    {
        private readonly Window _window = new Window();
        public object Item(int index) { return _window; }
    }

    public class UnitsOfMeasure
    {
        /// <summary>UnitType 1 is distance: metres shown in mm with the precision's decimals, e.g. "12.50 mm".</summary>
        public object FormatUnit(int UnitType, double Value, object Precision)
        {
            int decimals = Precision == null ? 2 : Convert.ToInt32(Precision);
            if (UnitType != 1)
                return Value.ToString("F" + decimals, CultureInfo.InvariantCulture);
            return (Value * 1000.0).ToString("F" + decimals, CultureInfo.InvariantCulture) + " mm";
        }
    }

    public class Environment
    {
        public string Name { get; set; }
    }

    public class Environments
    {
        private readonly List<Environment> _items = new List<Environment>()
        {
            new Environment() { Name = "Part" },
            new Environment() { Name = "SyncPart" },
        };
        public int Count { get { return _items.Count; } }
        public Environment Item(int index) { return _items[index - 1]; }
    }

    public class HighlightSet
    {
        public bool Visible { get; set; } = true;
        internal HighlightSets Owner;
        public void Delete() { Owner.Remove(this); }
    }

    public class HighlightSets : List<HighlightSet>
    {
        public HighlightSet Add()
        {
            HighlightSet set = new HighlightSet() { Owner = this };
            base.Add(set);
            return set;
        }
    }

    public class Documents
    {
        private readonly Application _app;
        internal readonly List<SolidEdgePart_VALRETIA.PartDocument> Items = new List<SolidEdgePart_VALRETIA.PartDocument>();
        internal Documents(Application app) { _app = app; }
        public int Count { get { return Items.Count; } }

        /// <summary>Loads a part file; it becomes the active document.</summary>
        public object Open(string Filename)
        {
            SolidEdgePart_VALRETIA.PartDocument doc = SolidEdgePart_VALRETIA.PartDocument.Load(_app, Filename);
            Items.Add(doc);
            _app.Active = doc;
            return doc;
        }
    }

    public class Application
    {
        public Application()
        {
            Documents = new Documents(this);
            ToleranceFile = Path.Combine(Path.GetDirectoryName(typeof(Application).Assembly.Location), "ToleranceClasses.txt");
        }

        public string Version { get; set; } = "220.00.03.00";
        public bool DisplayAlerts { get; set; } = true;
        public Documents Documents { get; }
        public Environments Environments { get; } = new Environments();
        public HighlightSets HighlightSets { get; } = new HighlightSets();
        /// <summary>Path of the tolerance-class table, the user's default tolerance file.</summary>
        public string ToleranceFile { get; set; }
        internal SolidEdgePart_VALRETIA.PartDocument Active;

        public event EventHandler StatusBarChanged;
        private string _statusBar = "";
        public string StatusBar
        {
            get { return _statusBar; }
            set { _statusBar = value ?? ""; StatusBarChanged?.Invoke(this, EventArgs.Empty); }
        }

        public object ActiveDocument { get { return Active; } }

        /// <summary>Raised with false before a host command runs and with true after it: a running add-in command is deactivated meanwhile.</summary>
        public event Action<bool> CommandActivation;

        /// <summary>Runs a command of the host's own.</summary>
        public void RunHostCommand(Action command)
        {
            CommandActivation?.Invoke(false);
            command();
            CommandActivation?.Invoke(true);
        }

        public DocumentTypeConstants ActiveDocumentType
        {
            get { return Active == null ? DocumentTypeConstants.igUnknownDocument : Active.Type; }
        }

        public void DoIdle() { }

        public void GetGlobalParameter(ApplicationGlobalConstants Parameter, ref object Value)
        {
            Value = ToleranceFile;
        }
    }

    /// <summary>A command button that an add-in registered for an environment.</summary>
    public class CommandBarButton
    {
        public string EnvCatID { get; set; }
        public int CommandID { get; set; }
        public string Caption { get; set; }
        public string ToolTip { get; set; }
    }

    public delegate void AddInEventsOnCommand(int CommandID);
    public delegate void AddInEventsOnCommandUpdateUI(int CommandID, ref int CommandFlags);

    /// <summary>Command events the host raises for the add-in's buttons.</summary>
    public class AddInEvents
    {
        public event AddInEventsOnCommand OnCommand;
        public event AddInEventsOnCommandUpdateUI OnCommandUpdateUI;

        public void RaiseCommand(int CommandID) { OnCommand?.Invoke(CommandID); }

        /// <summary>Asks the add-in whether the command is enabled: 1 enabled, 0 disabled.</summary>
        public int RaiseCommandUpdateUI(int CommandID)
        {
            int flags = 0;
            OnCommandUpdateUI?.Invoke(CommandID, ref flags);
            return flags;
        }
    }

    public interface ISEAddIn
    {
        object Application { get; }
        AddInEvents AddInEvents { get; }
    }

    public interface ISEAddInEx : ISEAddIn
    {
        CommandBarButton AddCommandBarButton(string EnvCatID, string CommandBarName, int CommandID, string Caption, string ToolTip);
    }

    public interface ISEAddInEx2 : ISEAddInEx { }

    public interface ISolidEdgeBar { }

    public interface ISolidEdgeBarEx : ISolidEdgeBar { }

    public interface ISolidEdgeBarEx2 : ISolidEdgeBarEx { }

    /// <summary>What the host calls on the add-in class it creates.</summary>
    public interface ISolidEdgeAddIn
    {
        void OnConnection(object Application, SeConnectMode ConnectMode, AddIn AddInInstance);
        void OnConnectToEnvironment(string EnvCatID, object pEnvironmentDispatch, bool bFirstTime);
        void OnDisconnection(SeDisconnectMode DisconnectMode);
    }

    /// <summary>The host's object for one loaded add-in.</summary>
    public class AddIn : ISEAddInEx2
    {
        public AddIn(Application application) { Application = application; }
        public object Application { get; }
        public AddInEvents AddInEvents { get; } = new AddInEvents();
        public List<CommandBarButton> CommandBarButtons { get; } = new List<CommandBarButton>();

        public CommandBarButton AddCommandBarButton(string EnvCatID, string CommandBarName, int CommandID, string Caption, string ToolTip)
        {
            CommandBarButton button = new CommandBarButton() { EnvCatID = EnvCatID, CommandID = CommandID, Caption = Caption, ToolTip = ToolTip };
            CommandBarButtons.Add(button);
            return button;
        }
    }
}
