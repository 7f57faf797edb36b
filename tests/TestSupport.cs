using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VALRETIA.Framework.Text;

// The code under test keeps static state (language file, display settings): one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace VALRETIA.SETool_CamModeler.Tests
{
	/// <summary>
	/// Part files, a fresh user folder and message box answers for the tests.
	/// </summary>
	static class TestSupport
	{
		internal static readonly string ToolPath = Path.GetDirectoryName(typeof(ToolBase).Assembly.Location);

		/// <summary>
		/// A new empty folder; the user's application data goes below it, and the language file is loaded.
		/// </summary>
		internal static string NewFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), "CamModTests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(folder, "config"));
			VALRETIATool.ToolNls = new NLS(Path.Combine(ToolPath, "CamMod.nls"));
			return folder;
		}

		/// <summary>
		/// Writes a part file with the given dimension attributes and any further XML lines.
		/// </summary>
		internal static string WritePart(string folder, string name, params string[] lines)
		{
			string path = Path.Combine(folder, name);
			File.WriteAllText(path, "<Part Type=\"Part\">" + string.Join("\n", lines.Select(l => l.StartsWith("<") ? l : "<Dimension " + l + "/>")) + "</Part>");
			return path;
		}

		/// <summary>
		/// Part with a plus/minus and a class dimension, one without tolerance, a driven one and a hole.
		/// </summary>
		internal static string WriteBlock(string folder)
		{
			return WritePart(folder, "Block.par",
				"Name=\"Length\" SystemName=\"V101\" Value=\"0.025\" Upper=\"+0.2\" Lower=\"-0.1\"",
				"Name=\"Bore\" SystemName=\"V102\" Value=\"0.02\" Class=\"H7\"",
				"Name=\"Width\" SystemName=\"V103\" Value=\"0.04\" Formula=\"Length*2\"",
				"Name=\"Diagonal\" SystemName=\"V104\" Value=\"0.05\" Upper=\"+0.1\" Lower=\"-0.1\" Driving=\"false\"",
				"Name=\"HoleDia\" SystemName=\"V105\" Value=\"0.01\" Upper=\"+0.1\" Lower=\"0\" Hole=\"Hole 1\"",
				"<Hole Name=\"Hole 1\" Diameter=\"0.01\"/>",
				"<RefPlane Name=\"Top\"/>");
		}

		internal static ModelOptions NewModelOptions()
		{
			ModelOptions options = new ModelOptions();
			options.InitFromGlobal(new ToolGlobalOptions());
			options.InitLocalizedArrays(VALRETIATool.ToolNls);
			return options;
		}

		/// <summary>
		/// Reads the active part as the command does.
		/// </summary>
		internal static DimDictionary Read(SolidEdgePart_VALRETIA.PartDocument part, ModelOptions options, bool isCAMModel = false)
		{
			DimDictionary dims = new DimDictionary(new ToolPrivateOptions(), options);
			dims.ReadPartDims(part, isCAMModel);
			return dims;
		}

		internal static SolidEdgePart_VALRETIA.PartDocument Open(string path)
		{
			return (SolidEdgePart_VALRETIA.PartDocument)new SolidEdgeFramework_VALRETIA.Application().Documents.Open(path);
		}

		internal static ToolBase Connect(SolidEdgeFramework_VALRETIA.Application app, out SolidEdgeFramework_VALRETIA.AddIn addIn)
		{
			addIn = new SolidEdgeFramework_VALRETIA.AddIn(app);
			ToolBase tool = new ToolBase();
			tool.OnConnection(app, SolidEdgeFramework_VALRETIA.SeConnectMode.seConnectAtStartup, addIn);
			return tool;
		}

		/// <summary>
		/// Opens the part in a new host, starts the command with the info form and goes on to the
		/// dimension list.
		/// </summary>
		internal static frmMain ShowMainForm(string path, out ToolBase tool)
		{
			var app = new SolidEdgeFramework_VALRETIA.Application();
			app.Documents.Open(path);
			tool = Connect(app, out var addIn);
			tool.ToolOptions.GlobalConfig.ShowInfoForm = true;
			addIn.AddInEvents.RaiseCommand(0);
			((InfoDialog)tool.ActiveCommand.Dialogs[1].Dialog).btnShowList.PerformClick();
			return (frmMain)tool.ActiveCommand.Dialogs[0].Dialog;
		}

		/// <summary>
		/// Runs the action, answers each message box it shows and returns the messages' texts.
		/// </summary>
		internal static List<string> AnswerMessages(DialogResult answer, Action action)
		{
			List<string> texts = new List<string>();
			Timer timer = new Timer() { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
				{
					texts.Add((string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(box));
					box.DialogResult = answer;
				}
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Stop();
				timer.Dispose();
			}
			return texts;
		}
	}
}
