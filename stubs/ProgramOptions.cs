// Replacement of the maker's option library (VALRETIA.Framework.Config / VALRETIA.ToolsBase), written from its callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.Serialization;

using VALRETIA.Framework.Config;

namespace VALRETIA.ToolsBase
{
    /// <summary>
    /// An option object that the option manager can save and load through its Save and Load methods.
    /// </summary>
    public interface IToolOptions<T>
    {
        bool IsGlobal { get; }
        string Save();
        T Load(string serialString);
        T ShallowCopy();
    }

    /// <summary>
    /// Base of a tool's option set: owns the option manager and the file locations.
    /// </summary>
    public class ToolOptions
    {
        protected ProgramOptions _Options;
        protected bool _GlobalPrefError;

        public ToolOptions(string GPath, string ToolName)
        {
            OptionsFilename = ToolName + "_global.xml";
            _Options = new ProgramOptions(ToolName)
            {
                GlobalOptType = ProgramOptions.OptTypeGlobal.CurUser,
                GlobalFileName = Path.Combine(GPath ?? "", OptionsFilename),
                PrivateFileName = Path.Combine(AppDataPath, PrivateConfigFileSubPath, ToolName + ".xml")
            };
        }

        /// <summary>File name (without folder) of the global options file: ToolName + "_global.xml".</summary>
        public string OptionsFilename { get; }

        /// <summary>Sub folder of ApplicationData that holds the private and upgrade files.</summary>
        public string PrivateConfigFileSubPath => Path.Combine("VALRETIA", "VALRETIA_Tools");

        private static string AppDataPath => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

        /// <summary>
        /// Writes one option object, in the global file format, to
        /// ApplicationData/PrivateConfigFileSubPath/Upgrade/OptionsFilename. The version is not stored.
        /// </summary>
        public void SaveToUserUpgradePath(object options, int version)
        {
            string path = Path.Combine(AppDataPath, PrivateConfigFileSubPath, "Upgrade", OptionsFilename);
            ProgramOptions.WriteFile(path, _Options.Tag, new[] { options });
        }

        public virtual void SavePrivateOptions()
        {
            _Options.SavePrivate();
        }

        public virtual void SaveOptions()
        {
            _Options.SavePrivate();
            if (!_GlobalPrefError)
            {
                _Options.SaveGlobal();
            }
        }
    }
}

namespace VALRETIA.Framework.Config
{
    /// <summary>
    /// Keeps private and global option objects and stores each group in one XML file: a root element
    /// named after the tag with one child element per object. Loading copies the read values into the
    /// registered objects, so references held by callers stay valid.
    /// </summary>
    public class ProgramOptions
    {
        public enum OptTypeGlobal { CurUser, FileDefault }

        private readonly List<object> _private = new List<object>();
        private readonly List<object> _global = new List<object>();

        public ProgramOptions(string tag)
        {
            Tag = tag;
        }

        /// <summary>Name of the root element of the files.</summary>
        public string Tag { get; }

        /// <summary>CurUser: a missing global file is created with defaults. FileDefault: a missing file is an error.</summary>
        public OptTypeGlobal GlobalOptType { get; set; }

        public string GlobalFileName { get; set; }

        public string PrivateFileName { get; set; }

        public bool GlobalInitialized { get; private set; }

        public void AddPrivateOption(object option) => Add(_private, option);

        public void RemovePrivateOption(object option) => _private.Remove(option);

        public void AddGlobalOption(object option) => Add(_global, option);

        public void RemoveGlobalOption(object option) => _global.Remove(option);

        /// <summary>Returns the first registered global object of type t (or derived), or null.</summary>
        public object GetGlobalOptionByType(Type t) => _global.FirstOrDefault(t.IsInstanceOfType);

        /// <summary>Loads the private objects from PrivateFileName; never throws, defaults stay on any failure.</summary>
        public void InitializePrivate()
        {
            if (string.IsNullOrEmpty(PrivateFileName) || !File.Exists(PrivateFileName))
            {
                return;
            }
            try
            {
                LoadInto(XDocument.Load(PrivateFileName), _private);
            }
            catch (Exception)
            {
                // An unreadable file is left alone.
            }
        }

        /// <summary>
        /// Loads the global objects from GlobalFileName. Returns false (GlobalInitialized false) when the
        /// file cannot be read, or when it is missing and GlobalOptType is FileDefault. A missing file with
        /// CurUser is written with the current (default) values; the flag is not used.
        /// </summary>
        public bool InitializeGlobal(bool unused)
        {
            GlobalInitialized = false;
            if (string.IsNullOrEmpty(GlobalFileName) || !File.Exists(GlobalFileName))
            {
                if (GlobalOptType != OptTypeGlobal.CurUser || string.IsNullOrEmpty(GlobalFileName))
                {
                    return false;
                }
                try
                {
                    SaveGlobal();
                }
                catch (Exception)
                {
                    // Defaults are still usable when the file cannot be written.
                }
                GlobalInitialized = true;
                return true;
            }
            try
            {
                LoadInto(XDocument.Load(GlobalFileName), _global);
            }
            catch (Exception)
            {
                return false;
            }
            GlobalInitialized = true;
            return true;
        }

        public void SavePrivate()
        {
            if (!string.IsNullOrEmpty(PrivateFileName))
            {
                WriteFile(PrivateFileName, Tag, _private);
            }
        }

        public void SaveGlobal()
        {
            if (!string.IsNullOrEmpty(GlobalFileName))
            {
                WriteFile(GlobalFileName, Tag, _global);
            }
        }

        /// <summary>
        /// Writes the objects' Save() texts as children of a root element named tag, creating the folder.
        /// An object whose Save is missing or returns null or empty text is skipped.
        /// </summary>
        public static void WriteFile(string path, string tag, IEnumerable<object> options)
        {
            XElement root = new XElement(tag);
            foreach (object option in options)
            {
                MethodInfo save = option?.GetType().GetMethod("Save", BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
                string text = save != null && save.ReturnType == typeof(string) ? save.Invoke(option, null) as string : null;
                if (!string.IsNullOrEmpty(text))
                {
                    root.Add(XDocument.Parse(text).Root);
                }
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            new XDocument(root).Save(path);
        }

        private static void Add(List<object> list, object option)
        {
            if (option != null && !list.Contains(option))
            {
                list.Add(option);
            }
        }

        /// <summary>
        /// Loads each object from the child element named after its type's XmlRoot (or its type name).
        /// Exceptions from a Load method propagate; an object without a Load method keeps its values.
        /// </summary>
        private static void LoadInto(XDocument doc, IEnumerable<object> options)
        {
            foreach (object option in options.ToList())
            {
                Type type = option.GetType();
                XmlRootAttribute rootAttr = type.GetCustomAttribute<XmlRootAttribute>();
                string name = !string.IsNullOrEmpty(rootAttr?.ElementName) ? rootAttr.ElementName : type.Name;
                XElement element = doc.Root?.Elements().FirstOrDefault(e => e.Name.LocalName == name);
                if (element == null)
                {
                    continue;
                }
                string text = element.ToString(SaveOptions.DisableFormatting);
                MethodInfo load = type.GetMethod("Load", BindingFlags.Public | BindingFlags.Instance, null, new[] { typeof(string) }, null);
                if (load != null)
                {
                    CopyFields(load.Invoke(option, new object[] { text }), option);
                }
            }
        }

        /// <summary>Copies all instance fields of the target's class hierarchy from source into target.</summary>
        private static void CopyFields(object source, object target)
        {
            if (source == null || !target.GetType().IsInstanceOfType(source))
            {
                return;
            }
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(target, field.GetValue(source));
                }
            }
        }
    }
}
