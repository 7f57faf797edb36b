/*
 * Builds MyProgramOptions from a global options file written into a fresh folder and checks the
 * defaults, the correction of bad values, version upgrades and the private options that a command
 * run saves. The last test removes one key from a copy of the language file to see the missing key
 * reported when the commands are built.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VALRETIA.Framework.Text;
using Xunit;

namespace VALRETIA.SETool_CamModeler.Tests
{
	/// <summary>
	/// The global and private options files and the language file.
	/// </summary>
	public class OptionsTests
	{
		/// <summary>
		/// The tool folder of each user below application data; upgraded global files go into its
		/// Upgrade subfolder.
		/// </summary>
		static string UserToolFolder
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "VALRETIA", "VALRETIA_Tools"); }
		}

		/// <summary>
		/// Writes the global file as CamMod_global.xml with the given elements inside
		/// ToolProperties1, and returns the folder to pass to MyProgramOptions.
		/// </summary>
		static string WriteGlobal(string folder, string properties)
		{
			File.WriteAllText(Path.Combine(folder, "CamMod_global.xml"), "<CamMod><ToolProperties1>" + properties + "</ToolProperties1></CamMod>");
			return folder;
		}

		[Fact]
		public void FreshUserGetsDefaultsAndGlobalFileWritten()
		{
			string folder = TestSupport.NewFolder();

			// No global file exists yet, so the defaults are used and a version 1 file is written
			// into the folder.
			MyProgramOptions options = new MyProgramOptions(folder, "CamMod");

			Assert.False(options.GlobalConfig.ShowInfoForm);
			Assert.Equal(ToolGlobalOptions.ETypeOfCalculation.meanCalc, options.GlobalConfig.DefaultCalculationType);
			Assert.Contains("<FilePrefsVersion>1</FilePrefsVersion>", File.ReadAllText(Path.Combine(folder, "CamMod_global.xml")));
		}

		[Fact]
		public void GlobalFileReachesModelOptionsWithBadValuesCorrected()
		{
			string folder = WriteGlobal(TestSupport.NewFolder(), "<FilePrefsVersion>1</FilePrefsVersion><ShowInfoForm>true</ShowInfoForm><OutFilePath>/cam/out</OutFilePath>"
				+ "<UserDefinedPath>true</UserDefinedPath><OutFileType>stp</OutFileType><RoundLinearToDecimals>9</RoundLinearToDecimals><RoundAngularToDecimals>5</RoundAngularToDecimals>");

			MyProgramOptions options = new MyProgramOptions(folder, "CamMod");
			// The model options take the global values only through InitFromGlobal.
			options.ModelConfig.InitFromGlobal(options.GlobalConfig);

			Assert.True(options.GlobalConfig.ShowInfoForm);
			Assert.Equal("/cam/out", options.ModelConfig.OutFilePath);
			Assert.True(options.ModelConfig.UserDefinedPath);
			Assert.Equal(ToolGlobalOptions.EFileType.stp, options.ModelConfig.OutFileType);
			// RoundLinearToDecimals 9 comes back as 4, and RoundAngularToDecimals 5 comes back as
			// 2.
			Assert.Equal(4, options.ModelConfig.RoundLinToDecimals);
			Assert.Equal(2, options.ModelConfig.RoundAngToDecimals);
		}

		[Fact]
		public void OldVersionFileIsUpgradedIntoTheUserFolder()
		{
			string folder = WriteGlobal(TestSupport.NewFolder(), "<FilePrefsVersion>0</FilePrefsVersion><ShowInfoForm>true</ShowInfoForm>");
			MyProgramOptions options = null;

			// A version 0 file is converted: one message names the upgraded copy in the user
			// folder, which holds version 1, while the file in the folder keeps version 0.
			var messages = TestSupport.AnswerMessages(DialogResult.OK, () => options = new MyProgramOptions(folder, "CamMod"));

			string upgraded = Path.Combine(UserToolFolder, "Upgrade", "CamMod_global.xml");
			Assert.Contains(upgraded, Assert.Single(messages));
			Assert.Contains("<FilePrefsVersion>1</FilePrefsVersion>", File.ReadAllText(upgraded));
			Assert.Equal(1, options.GlobalConfig.FilePrefsVersion);
			Assert.Contains("<FilePrefsVersion>0</FilePrefsVersion>", File.ReadAllText(Path.Combine(folder, "CamMod_global.xml")));
			// The version 0 class must still read its own root element.
			Assert.NotNull(new ToolGlobalOptions0().FromXmlString("<ToolProperties0/>"));
		}

		[Fact]
		public void NewerVersionFileIsKeptWithoutUpgrade()
		{
			// Version 2 is newer than the current version 1, so the file is read as it is and no
			// message appears.
			string folder = WriteGlobal(TestSupport.NewFolder(), "<FilePrefsVersion>2</FilePrefsVersion><ShowInfoForm>true</ShowInfoForm>");
			MyProgramOptions options = null;

			var messages = TestSupport.AnswerMessages(DialogResult.OK, () => options = new MyProgramOptions(folder, "CamMod"));

			Assert.Empty(messages);
			Assert.True(options.GlobalConfig.ShowInfoForm);
		}

		[Fact]
		public void PrivateOptionsOfACommandLastToTheNextStart()
		{
			string folder = TestSupport.NewFolder();
			var app = new SolidEdgeFramework_VALRETIA.Application();
			app.Documents.Open(TestSupport.WriteBlock(folder));
			ToolBase tool = TestSupport.Connect(app, out var addIn);
			// Both changes are made on the running tool; the command run saves them, and a new
			// MyProgramOptions from the same folder reads them back, with the other widths at
			// their defaults.
			tool.ToolOptions.PrivateConfig.ListColumnWidth[0] = 77;
			tool.ToolOptions.ModelConfig.SuffixText = "rough";

			addIn.AddInEvents.RaiseCommand((int)ToolBase.ECommandId.CAMCOMMAND);
			MyProgramOptions next = new MyProgramOptions(folder, "CamMod");

			Assert.Equal(new[] { 77, 70, 104, 57, 91, 91, 91, 91 }, next.PrivateConfig.ListColumnWidth);
			Assert.Equal("rough", next.ModelConfig.SuffixText);
		}

		[Fact]
		public void MissingLanguageKeyIsReported()
		{
			string folder = TestSupport.NewFolder();
			string nls = Path.Combine(folder, "CamMod.nls");
			// Copies the language file without its CmdToolTip line.
			File.WriteAllLines(nls, File.ReadAllLines(Path.Combine(TestSupport.ToolPath, "CamMod.nls")).Where(l => !l.StartsWith("CmdToolTip=")));
			VALRETIATool.ToolNls = new NLS(nls);

			var messages = TestSupport.AnswerMessages(DialogResult.OK, () => new ToolCommands());

			Assert.Equal("Key: Command0.CmdToolTip not found", Assert.Single(messages));
		}
	}
}
