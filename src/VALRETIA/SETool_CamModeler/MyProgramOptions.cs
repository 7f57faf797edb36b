using System;

using System.Xml.Serialization;
using System.Drawing.Design;
using System.Windows.Forms;
using System.IO;

using VALRETIA.Framework.Config;
using VALRETIA.Framework.Text;

using VALRETIAToolsBase = VALRETIA.ToolsBase;

namespace VALRETIA.SETool_CamModeler
{
    /// <summary>
    /// Holds the private settings (per part and window) and the per-user global settings, all
    /// registered with the option manager _Options.
    /// </summary>
    internal class MyProgramOptions : VALRETIAToolsBase.ToolOptions
    {

        #region private fields

        /// <summary>
        /// Private config settings for dialog options.
        /// </summary>
        private ToolPrivateOptions _PrivateConfig;

        /// <summary>
        /// Config settings for a model data.
        /// </summary>
        private ModelOptions _ModelConfig;

        /// <summary>
        /// Will be setup at runtime after selection of PartDocument
        /// </summary>
        private CamModelGenerator _ModelGenerator;

        /// <summary>
        /// Config settings for all models data.
        /// </summary>
        private ToolGlobalOptions _GlobalOptions;
        #endregion

        /// <summary>
        /// The base constructor runs first, so InitMyProfiles can register its option objects with
        /// _Options.
        /// </summary>
        public MyProgramOptions(string GPath, string ToolName)
            : base (GPath, ToolName)
        {
            InitMyProfiles();
        }

        #region public propeties
        /// <summary>
        /// Get Model specific options (Private).
        /// </summary>
        internal ToolPrivateOptions PrivateConfig
        {
            get
            {
                return this._PrivateConfig;
            }
            set
            {
                // The previous object is kept so it can be unregistered before the new one is
                // added.
                ToolPrivateOptions oldConfig = this._PrivateConfig;
                this._PrivateConfig = value;
                if (this._Options != null && this._PrivateConfig != null)
                {
                    this._Options.RemovePrivateOption(oldConfig);
                }
                this._Options.AddPrivateOption(this._PrivateConfig);
            }
        }

        /// <summary>
        /// Get the Model dependent settings or options.
        /// </summary>
        internal ModelOptions ModelConfig
        {
            get
            {
                return this._ModelConfig;
            }
        }

        /// <summary>
        /// Get the Model Generator Object after selection of model.
        /// </summary>
        internal CamModelGenerator ModelGenerator
        {
            get
            {
                return _ModelGenerator;
            }
        }

        /// <summary>
        /// Get the global settings or options.
        /// </summary>
        internal ToolGlobalOptions GlobalConfig
        {
            get
            {
                return this._GlobalOptions;
            }
        }
        #endregion

        internal void SetupModelGenerator(NLS ToolNls, string PartFileName)
        {
            // Each call replaces the earlier generator, which gets the ModelConfig object as it is
            // at this moment.
            _ModelGenerator = new CamModelGenerator(ModelConfig, PartFileName);
        }


        /// <summary>
        /// Programm options implementation and initialization
        /// private config - model specific. Changed every time when
        /// a new model is loaded
        /// global config - to be saved always - once changed
        /// </summary>
        private void InitMyProfiles()
        {
            // Initialize Private profile
            this._PrivateConfig = new ToolPrivateOptions();
            // Initialize Model profile
            this._ModelConfig = new ModelOptions();

            // Add Options to the option manager
            this._Options.AddPrivateOption(this._PrivateConfig);
            // Both private objects are registered before InitializePrivate so that one call loads
            // them together.
            this._Options.AddPrivateOption(this._ModelConfig);
            this._Options.InitializePrivate();

            // Global options are only set up when there is an options file name. Without one,
            // _GlobalOptions stays null and GlobalConfig returns null.
            if (OptionsFilename != "")
            {
                // Initialize Global profile
                this._GlobalOptions = new ToolGlobalOptions();
                // Add it to the option manager
                this._Options.AddGlobalOption(this._GlobalOptions);

                // Initialize Global profile
                this._GlobalPrefError = !this._Options.InitializeGlobal(false);
                // InitializeGlobal returns false on failure, which sets _GlobalPrefError and skips
                // the upgrade. An upgrade runs when the file version differs from
                // ToolPrefsVersion, e.g. file 0 and tool 1.
                if (!this._GlobalPrefError && _GlobalOptions.FilePrefsVersion != _GlobalOptions.ToolPrefsVersion)
                {
                    // The file version differs from the tool version, so the options are upgraded
                    this._Options.RemoveGlobalOption(this._GlobalOptions);

                    // The old object was removed first because UpgradeGlobalPrefs adds the
                    // upgraded one. The reference is then read back from the manager so it points
                    // at the registered object.
                    if (UpgradeGlobalPrefs(_GlobalOptions.FilePrefsVersion, _GlobalOptions.ToolPrefsVersion))
                    {
                        this._GlobalOptions = this._Options.GetGlobalOptionByType(typeof(ToolGlobalOptions)) as ToolGlobalOptions;
                    }
                    else
                    {
                        // Nothing was upgraded, so the options read from the file are registered again.
                        this._Options.AddGlobalOption(this._GlobalOptions);
                    }
                }
            }
        }

        #region private methods



        /// <summary>
        /// Implement the upgrading of options to a new version.
        /// </summary>
        /// <param name="FromVersion">Upgrade from file version.</param>
        /// <param name="ToVersion">Upgrade to tool version.</param>
        private bool UpgradeGlobalPrefs(int FromVersion, int ToVersion)
        {
            // Upgraded files go to
            // ApplicationData\PrivateConfigFileSubPath\Upgrade\OptionsFilename. This path is also
            // shown in the message at the end.
            string appDataPath = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            string oldOptionsFile = "";
            ToolGlobalOptions oNew = null;

            appDataPath = Path.Combine(appDataPath, base.PrivateConfigFileSubPath);
            appDataPath = Path.Combine(appDataPath, "Upgrade");
            if (!Directory.Exists(appDataPath))
            {
                try
                {
                    Directory.CreateDirectory(appDataPath);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, VALRETIATool.ToolNls.TranslateAssembly("CAM Modeler"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // If the Upgrade folder cannot be created, this returns false and nothing is
                    // upgraded.
                    return false;
                }
            }
            appDataPath = Path.Combine(appDataPath, base.OptionsFilename);
            // The old file name is taken before any step, because each step reads the old version
            // from it.
            oldOptionsFile = this._Options.GlobalFileName;          // backup the old File name and path is read
            // Steps one version at a time, case i upgrading from i to i + 1. From 0 to 1, only
            // case 0 runs.
            for (int i = FromVersion; i < ToVersion; i++)
            {
                switch (i)
                {
                    case 0:
                        // upgrade from option version 0 to option version 1
                        {
                            ToolGlobalOptions0 _ConfigOld = new ToolGlobalOptions0();
                            oNew = new ToolGlobalOptions();
                            if (UpgradeGlobalFromPreviousVersion(_ConfigOld, oldOptionsFile, ref oNew))
                            {
                                // The result is saved under version i + 1 in the Upgrade folder.
                                this.SaveToUserUpgradePath(oNew, i + 1);
                            }
                        }
                        break;
                    case 1:
                        // Version 1 is the current ToolPrefsVersion, so a step from 1 upward has
                        // no target defined.
                        throw new NotImplementedException("No Options Version 2 defined");
                    default:
                        throw new NotImplementedException("Unknown Options Version");
                }
            }
            // Registers the last upgraded object so that GetGlobalOptionByType finds it
            // afterwards. A file newer than the tool runs no step, so nothing was upgraded.
            if (oNew != null)
            {
                this._Options.AddGlobalOption(oNew);
            }
            else
            {
                return false;
            }

            int localeID = 0;

            // Names both the upgrade file path and the folder of the old file.
            MessageBox.Show(VALRETIATool.ToolNls.GetNLString("MessageText.WrongPreferenceVersion", ref localeID, appDataPath, System.IO.Path.GetDirectoryName(oldOptionsFile)),
                VALRETIATool.ToolNls.TranslateAssembly("CAM Modeler"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return true;
        }

        /// <summary>
        /// Implement the upgrading of options to a new version.
        /// </summary>
        /// <param name="OldOpt">Old option file version.</param>
        /// <param name="OldOptFile">Old file name of option.</param>
        /// <param name="NewOpt">New option version to be upgraded.</param>
        /// <returns>True if upgrading is successful.</returns>
        private bool UpgradeGlobalFromPreviousVersion(ToolGlobalOptions0 OldOpt, string OldOptFile, ref ToolGlobalOptions NewOpt)
        {
            // A separate manager of type FileDefault reads the old file as ToolGlobalOptions0
            // without touching _Options.
            ProgramOptions _oldOptionManager;         // will be used temporarily to load the old file

            _oldOptionManager = new ProgramOptions("CamMod")
            {
                GlobalOptType = ProgramOptions.OptTypeGlobal.FileDefault,
                GlobalFileName = OldOptFile
            };
            _oldOptionManager.AddGlobalOption(OldOpt);
            _oldOptionManager.InitializeGlobal(false);
            // GlobalInitialized is false when the old file could not be read. NewOpt is then left
            // unchanged.
            if (_oldOptionManager.GlobalInitialized)
            {
                NewOpt.UpgradeFromPreviousVersion(OldOpt);
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion
    }

}
