using System;
using System.Linq;
using System.IO;
using PBU;
using PBU.SolidEdge;
using PBU.Framework;
using PBU.Framework.Config;

namespace PBU_Tool_CamModeler
{
    class CustomOptions // main Options
    {
        /// <summary>
        /// Name of the seccion in the options file
        /// </summary>
        const string MY_NAME = "CamMod";

        const string CONFVAL_GLOBAL_CONFIG_FILE = "GlobalOptionsFile";

        const string GLOBAL_CONFIG_FILE_Name = "CamMod_global.xml";

        const string PRIVATE_CONFIG_FILE_SUB_PATH = "PBU\\PBU_Tools";
        const string PRIVATE_CONFIG_FILE_NAME = "CamMod.xml";

        /// <summary>
        /// MY_NAME also names the section in the options file.
        /// </summary>
        private PBU.Framework.Config.ProgramOptions progOptions = new PBU.Framework.Config.ProgramOptions(MY_NAME);	// must be the same as the tag see above

        //-------------------------------------------------------------------------------------------
        // handle Options by sub-tool
        //-------------------------------------------------------------------------------------------
        private UserFormOptions FormConfig;
        private UserModelOptions ModelConfig;

        // Sub Tool Form options
        internal UserFormOptions FormOptions
        {
            get
            {
                return FormConfig;
            }
            set
            {
                // The old value is kept so it can be unregistered before the new one is added. A
                // null value is stored but skips this, leaving the previous option registered.
                UserFormOptions oldValue = FormConfig;
                FormConfig = value;
                if (progOptions != null && FormConfig != null)
                {
                    progOptions.RemovePrivateOption(oldValue);
                    progOptions.AddPrivateOption(FormConfig);
                }
            }
        }

        // Sub Tool Model Options
        internal UserModelOptions ModelOptions
        {
            get
            {
                return ModelConfig;
            }
            set
            {
                // The old value is kept so it can be unregistered before the new one is added. A
                // null value is stored but skips this, leaving the previous option registered.
                UserModelOptions oldValue = ModelConfig;
                ModelConfig = value;
                if (progOptions != null && ModelConfig != null)
                {
                    progOptions.RemovePrivateOption(oldValue);
                    progOptions.AddPrivateOption(ModelConfig);
                }
            }
        }

        // Constructor
        public CustomOptions()
        {
            // set OptionsType to local PC (not network stuff) and user specific
            progOptions.GlobalOptType = ProgramOptions.OptTypeGlobal.CurUser;
            progOptions.PrivateOptType = ProgramOptions.OptTypePrivate.MyUser;  // Private
            InitProfiles(); // Don't open config file, We want empty profiles
        }

        private void InitProfiles()
        {
            // Both sub-tool options are registered before InitializePrivate, so private
            // initialization sees them.
            FormOptions = new UserFormOptions();
            ModelOptions = new UserModelOptions();

            // The private file lives per user under the roaming ApplicationData folder, in
            // PBU\PBU_Tools.
            progOptions.PrivatePath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + PRIVATE_CONFIG_FILE_SUB_PATH;
            progOptions.InitializePrivate();
        }

        // open profiles from user config file (not the user profiles) /
        // must change the optionstype before, also Tag and location is saved in file
        public void ReadMyUserChanges()
        {
            progOptions.ReadUserChanges();
            if (!progOptions.PrivateInitialized)
            {
                // When reading leaves the private options uninitialized, the private file is
                // deleted and recreated, then read once more. A second failure is not retried.
                File.Delete(progOptions.PrivateFileName);	// Remove old private file
                progOptions.InitializePrivate();
                progOptions.ReadUserChanges();
            }
        }

        // send Profile values to Config file  / the name is set by OptionType (GlobalOptType / PrivateOptType)
        public void SaveMyUserChanges()
        {
            progOptions.SaveUserChanges();
        }
    }
}
