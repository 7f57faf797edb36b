/*
 * Drives CamModelGenerator against part files that TestSupport writes and opens in the host
 * application, then reopens the results to check what reached disk. Most tests start from the
 * block part through OpenBlock, which fills the shared fields. A test that changes Options builds
 * a new generator and calls FillActions again before creating anything, because the generator
 * takes the options at construction. Tests cover writing a separate CAM file, in-place changes
 * with restore, stored calculation attributes, target file naming and reading options back from a
 * CAM part. Message boxes the generator shows are answered through TestSupport.AnswerMessages.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SolidEdgeFrameworkSupport_VALRETIA;
using SolidEdgePart_VALRETIA;
using Xunit;
using EFileSuffix = VALRETIA.SETool_CamModeler.ToolGlobalOptions.EFileSuffix;
using EFileType = VALRETIA.SETool_CamModeler.ToolGlobalOptions.EFileType;

namespace VALRETIA.SETool_CamModeler.Tests
{
	/// <summary>
	/// The CAM model operations of CamModelGenerator on part files made for them.
	/// </summary>
	public class OperationsTests
	{
		/// <summary>
		/// State shared by the steps of one test; xUnit builds a new instance for each test, so
		/// OpenBlock or the test itself sets these afresh every time.
		/// </summary>
		string Folder;
		PartDocument Part;
		ModelOptions Options;
		DimDictionary Dims;
		CamModelGenerator Generator;

		/// <summary>
		/// Opens the block part and reads it; the driven dimension is not selected.
		/// </summary>
		void OpenBlock()
		{
			Folder = TestSupport.NewFolder();
			Part = TestSupport.Open(TestSupport.WriteBlock(Folder));
			Options = TestSupport.NewModelOptions();
			Dims = TestSupport.Read(Part, Options);
			// V104 is the Diagonal dimension, which the block writes as driven; left selected, it
			// makes ApplyCamDimensions fail, as DrivenDimensionIsReportedAndFails shows, so the
			// default run deselects it before FillActions.
			Dims["V104"].IsSelected = false;
			Generator = new CamModelGenerator(Options, Part.FullName);
			Generator.FillActions(Dims);
		}

		/// <summary>
		/// Looks a dimension up by its name through the part's variables collection.
		/// </summary>
		static Dimension Dim(PartDocument part, string name)
		{
			return (Dimension)((SolidEdgeFramework_VALRETIA.Variables)part.Variables).Translate(name);
		}

		/// <summary>
		/// Reads one attribute of the first model from the PBUCAMAction attribute set, where the
		/// generator keeps its CAM markers.
		/// </summary>
		static string ModelAttribute(PartDocument part, string name)
		{
			return new VALRETIA.SolidEdge.Model.SEAttributes() { AttributeListName = "PBUCAMAction" }.GetAttributeByName(part.Models.Item(1), name);
		}

		[Fact]
		public void NewCamModelFileIsWritten()
		{
			OpenBlock();
			Options.Comment = "for milling";
			Options.UserDefinedPath = true;
			// The output folder is created first, since the save needs it to exist;
			// FailedSaveClosesTheTempCopy covers a folder that does not exist.
			Options.OutFilePath = Directory.CreateDirectory(Path.Combine(Folder, "out")).FullName;
			Options.GenerateMode = CamModelGenerator.EModelGenerateMode.GenerateNewModelFile;
			Generator = new CamModelGenerator(Options, Part.FullName);
			Generator.FillActions(Dims);

			Assert.True(Generator.CreateCAMModel(Part.Application));

			// The CAM copy must be closed again: the original stays active, it is the only open
			// document and the temporary file is gone.
			Assert.Same(Part, Part.Application.ActiveDocument);
			Assert.Equal(1, Part.Application.Documents.Count);
			Assert.False(File.Exists(Generator.CamFileHandler.BuildTempFileName("", "")));
			// Reopening the original from disk shows its tolerances were not touched.
			Assert.Equal("+0.2", Dim(TestSupport.Open(Part.FullName), "Length").PrimaryUpperTolerance);
			// The target name is the part name followed by _CAM and the suffix of the mean
			// calculation.
			PartDocument cam = TestSupport.Open(Path.Combine(Folder, "out", "Block_CAM_mean.par"));
			Dimension length = Dim(cam, "Length");
			// Length 25 mm +0.2/-0.1 gives the mean 25 + (0.2 - 0.1) / 2 = 25.05 mm, held in
			// metres as 0.02505; Bore 20 H7 gives 20.0105 mm, and the hole 10 +0.1/0 gives 10.05
			// mm.
			Assert.Equal(0.02505, length.Value, 9);
			Assert.Equal("CAM Modeler: set to meanCalc", length.Comment);
			Assert.Equal(0.0200105, Dim(cam, "Bore").Value, 9);
			Assert.Equal(0.01005, cam.Models.Item(1).Holes.Item("Hole 1").HoleData.HoleDiameter, 9);
			// Every dimension of the CAM part must have lost its tolerances, its limit-and-fit
			// class and its formula.
			Assert.DoesNotContain(cam.Variables.Query("*", null, SolidEdgeConstants_VALRETIA.VariableVarType.igDimension, false) is SolidEdgeFramework_VALRETIA.VariableList list ? list.Cast<Dimension>() : null,
				d => d.PrimaryUpperTolerance != "" || d.PrimaryLowerTolerance != "" || d.UseStandardLimitAndFitTolerance || d.Formula != "");
			Assert.Equal("for milling", cam.Properties.Item("Custom")[CamModelGenerator.PROP_COMMENT]);
			// The marker comes first, then the generate mode, calculation and filter stored as
			// numbers, then the synchronous flag; the numbers are those of the options used here.
			Assert.Equal(new[] { "True", "1", "2", "3", "False" }, new[] { "IsCamModel", "CAMGenerateMode", "Calculation", "DimensionFilter", "UseSynchDimensions" }.Select(a => ModelAttribute(cam, a)));
			Assert.True(DateTime.TryParse(ModelAttribute(cam, "CamModelGenerateDate"), out _));
			// The reference planes of the CAM part are all hidden.
			Assert.DoesNotContain(cam.RefPlanes, p => p.Visible);
		}

		[Fact]
		public void EachCreateWritesTheCamValues()
		{
			OpenBlock();
			// The first create writes Block_CAM_mean.par; the second meets that file as an
			// existing target, and the Yes answer lets it be overwritten.
			Assert.True(Generator.CreateCAMModel(Part.Application));
			Generator = new CamModelGenerator(Options, Part.FullName);
			Generator.FillActions(Dims);
			bool created = false;

			TestSupport.AnswerMessages(DialogResult.Yes, () => created = Generator.CreateCAMModel(Part.Application));

			Assert.True(created);
			Assert.Equal(0.02505, Dim(TestSupport.Open(Path.Combine(Folder, "Block_CAM_mean.par")), "Length").Value, 9);
		}

		[Fact]
		public void CamPartHoldsTheRoundedValues()
		{
			Folder = TestSupport.NewFolder();
			Part = TestSupport.Open(TestSupport.WritePart(Folder, "Round.par",
				"Name=\"Bore\" SystemName=\"V102\" Value=\"0.02\" Class=\"H7\"",
				"Name=\"HoleDia\" SystemName=\"V105\" Value=\"0.01\" Upper=\"+0.123\" Lower=\"0\" Hole=\"Hole 1\"",
				"<Hole Name=\"Hole 1\" Diameter=\"0.01\"/>"));
			Options = TestSupport.NewModelOptions();
			Options.DefaultCalculationType = ToolGlobalOptions.ETypeOfCalculation.maxCalc;
			// Bore 20 H7 at its maximum is 20.021 mm and the hole dimension 10 +0.123/0 is 10.123
			// mm; rounding to 2 decimals gives 20.02 and 10.12 mm, checked below as 0.02002 and
			// 0.01012 in metres.
			Options.RoundLinToDecimals = 2;
			Generator = new CamModelGenerator(Options, Part.FullName);
			Generator.FillActions(TestSupport.Read(Part, Options));

			Assert.True(Generator.CreateCAMModel(Part.Application));

			// The suffix follows the maximum calculation set above.
			PartDocument cam = TestSupport.Open(Path.Combine(Folder, "Round_CAM_max.par"));
			Assert.Equal(0.02002, Dim(cam, "Bore").Value, 9);
			Assert.Equal(0.01012, cam.Models.Item(1).Holes.Item("Hole 1").HoleData.HoleDiameter, 9);
		}

		[Fact]
		public void ExistingTargetAnsweredNoIsKept()
		{
			OpenBlock();
			string target = Path.Combine(Folder, "Block_CAM_mean.par");
			// The target name is taken by a file with known text, so any overwrite would show.
			File.WriteAllText(target, "keep");
			bool created = true;

			// Answering No to the overwrite question must end the run with false, leave the file
			// as it was and close the CAM copy.
			var messages = TestSupport.AnswerMessages(DialogResult.No, () => created = Generator.CreateCAMModel(Part.Application));

			Assert.False(created);
			Assert.Contains("exists already", Assert.Single(messages));
			Assert.Equal("keep", File.ReadAllText(target));
			Assert.Equal(1, Part.Application.Documents.Count);
		}

		[Fact]
		public void FailedSaveClosesTheTempCopy()
		{
			OpenBlock();
			Options.UserDefinedPath = true;
			// The missing folder is never created, so saving the CAM file there fails.
			Options.OutFilePath = Path.Combine(Folder, "missing");
			Generator = new CamModelGenerator(Options, Part.FullName);
			Generator.FillActions(Dims);

			bool created = true, again = true;

			// The generator runs twice to show that the first failure closed its temporary copy;
			// the second run fails the same way, and each run shows one message.
			var messages = TestSupport.AnswerMessages(DialogResult.OK, () => { created = Generator.CreateCAMModel(Part.Application); again = Generator.CreateCAMModel(Part.Application); });

			Assert.False(created || again);
			Assert.Equal(2, messages.Count(m => m.StartsWith("The file " + Path.Combine(Folder, "missing", "Block_CAM_mean.par") + " could not be saved")));
			Assert.Same(Part, Part.Application.ActiveDocument);
			Assert.Equal(1, Part.Application.Documents.Count);
			Assert.False(File.Exists(Generator.CamFileHandler.BuildTempFileName("", "")));
		}

		[Fact]
		public void DrivenDimensionIsReportedAndFails()
		{
			OpenBlock();
			// Selecting the driven dimension reaches the generator only through another
			// FillActions call.
			Dims["V104"].IsSelected = true;
			Generator.FillActions(Dims);
			bool applied = true;

			// The driven Diagonal cannot take a CAM value, so it is reported by name and the call
			// returns false; the other selected dimensions still get their values, as Length
			// shows.
			var messages = TestSupport.AnswerMessages(DialogResult.OK, () => applied = Generator.ApplyCamDimensions(Part));

			Assert.False(applied);
			Assert.Equal("The dimension Diagonal could not be changed.", Assert.Single(messages));
			Assert.Equal(0.02505, Dim(Part, "Length").Value, 9);
		}

		[Fact]
		public void InPlaceSetsCamValuesAndMarksTheModel()
		{
			OpenBlock();

			// In place, the part itself takes the CAM values but keeps its tolerance text; the
			// hole feature and its driving dimension both move to 10.05 mm.
			Assert.True(Generator.ApplyCamDimensions(Part));
			Generator.SetCAMModelAttributes(Part, true, Options);

			Assert.Equal(0.02505, Dim(Part, "Length").Value, 9);
			Assert.Equal("+0.2", Dim(Part, "Length").PrimaryUpperTolerance);
			Assert.Equal(0.01005, Part.Models.Item(1).Holes.Item("Hole 1").HoleData.HoleDiameter, 9);
			Assert.Equal(0.01005, Dim(Part, "HoleDia").Value, 9);
			Assert.True(Generator.GetCAMModelAttributes(Part));
		}

		[Fact]
		public void RestorePutsNominalValuesBack()
		{
			OpenBlock();
			Generator.ApplyCamDimensions(Part);
			Generator.SetCAMModelAttributes(Part, true, Options);
			// The dictionary for the restore is read with the CAM flag that GetCAMModelAttributes
			// returns for the marked part.
			DimDictionary camDims = TestSupport.Read(Part, Options, Generator.GetCAMModelAttributes(Part));

			// Restore brings back 25 mm, clears the CAM comment and removes the dimension's
			// attribute sets; deleting the model attributes then unmarks the part.
			Assert.True(Generator.RestoreNominalDimensions(Part, camDims));
			Generator.DeleteCAMModelAttributes(Part);

			Dimension length = Dim(Part, "Length");
			Assert.Equal(0.025, length.Value, 9);
			Assert.Equal("", length.Comment);
			Assert.Empty(length.AttributeSets);
			Assert.Equal(0.01, Part.Models.Item(1).Holes.Item("Hole 1").HoleData.HoleDiameter, 9);
			Assert.False(Generator.GetCAMModelAttributes(Part));
		}

		[Fact]
		public void SetAfterInPlaceKeepsTheNominalForRestore()
		{
			// Runs through the main form: create in place, set the maximum calculation on the only
			// dimension, then restore; the result must be the nominal 25 mm, not a value left over
			// from the in-place create.
			frmMain main = TestSupport.ShowMainForm(TestSupport.WritePart(TestSupport.NewFolder(), "Block.par",
				"Name=\"Length\" SystemName=\"V101\" Value=\"0.025\" Upper=\"+0.2\" Lower=\"-0.1\""), out ToolBase tool);
			main.rbInPlace.Checked = true;
			main.btnCreate.PerformClick();
			main.lvDims.Items[0].Selected = true;
			main.cboCalculation.SelectedIndex = (int)ToolGlobalOptions.ETypeOfCalculation.maxCalc;
			main.btnSetCalculation.PerformClick();

			main.btnRestoreNominal.PerformClick();

			Assert.Equal(0.025, Dim((PartDocument)tool.ActiveCommand.SEApplication.ActiveDocument, "Length").Value, 9);
		}

		[Fact]
		public void StoredCalculationsAreReadBackAndCleared()
		{
			OpenBlock();
			// Length is switched to minimum before the infos are stored; the other selected
			// dimensions keep the default calculation.
			Dims["V101"].SetCalculation(ToolGlobalOptions.ETypeOfCalculation.minCalc);

			Assert.True(Generator.SaveCalculatedDimensionInfos(Part, Dims));
			// Saving and reopening shows the attributes were written to the file.
			Part.Save();
			PartDocument again = TestSupport.Open(Part.FullName);
			DimDictionary stored = TestSupport.Read(again, Options);

			Assert.Equal(ToolGlobalOptions.ETypeOfCalculation.minCalc, stored["V101"].DimCamAction.CalculationOption);
			// Only the selected dimensions get an attribute: Width has no tolerance, and OpenBlock
			// deselected Diagonal.
			Assert.Equal(new[] { "Length", "Bore", "HoleDia" }, stored.Values.Where(d => d.HasCamAttribute).Select(d => d.DimInfo.Name));
			// Storing the infos leaves the dimension values at their nominal.
			Assert.Equal(0.025, Dim(again, "Length").Value, 9);
			Generator.ClearCalculatedInfos(again, stored);
			Assert.DoesNotContain(TestSupport.Read(again, Options).Values, d => d.HasCamAttribute);
		}

		[Theory]
		[InlineData(EFileSuffix.Auto, EFileType.stp, "Block_CAM_min.stp")]
		[InlineData(EFileSuffix.UserDefined, EFileType.jt, "Block_CAM_rough.jt")]
		[InlineData(EFileSuffix.NoSuffix, (EFileType)99, "Block_CAM.par")]
		public void FileNameFollowsSuffixAndType(EFileSuffix suffix, EFileType type, string name)
		{
			// Called only for its side effects, a fresh settings folder and a loaded language
			// file; the folder itself is not used.
			TestSupport.NewFolder();
			ModelOptions options = TestSupport.NewModelOptions();
			options.DefaultCalculationType = ToolGlobalOptions.ETypeOfCalculation.minCalc;
			options.SuffixMethod = suffix;
			options.SuffixText = "rough";
			options.OutFileType = type;

			// Auto takes the calculation name, UserDefined takes the suffix text and NoSuffix adds
			// none; the undefined type value 99 gives the .par extension. The source path need not
			// exist to build the name.
			Assert.Equal(name, new CamModelGenerator(options, "/parts/Block.par").CamFileHandler.TargetFileName);
		}

		[Fact]
		public void CamModelPartRestoresItsOptions()
		{
			string folder = TestSupport.NewFolder();
			// The part is already marked as a CAM model: the stored mode 2, calculation 1 and
			// filter 1 must come back as in-place, maximum and selection by class.
			PartDocument part = TestSupport.Open(TestSupport.WritePart(folder, "Cam.par",
				"Name=\"Length\" SystemName=\"V101\" Value=\"0.02505\"",
				"<Model><AttributeSet Name=\"PBUCAMAction\"><Attribute Name=\"IsCamModel\" Value=\"True\"/><Attribute Name=\"CAMGenerateMode\" Value=\"2\"/>"
				+ "<Attribute Name=\"Calculation\" Value=\"1\"/><Attribute Name=\"DimensionFilter\" Value=\"1\"/><Attribute Name=\"UseSynchDimensions\" Value=\"True\"/></AttributeSet></Model>"));
			ModelOptions options = TestSupport.NewModelOptions();

			bool isCam = new CamModelGenerator(options, part.FullName).GetCAMModelAttributes(part);

			Assert.True(isCam && TestSupport.Read(part, options, isCam).IsCAMModel);
			Assert.Equal(CamModelGenerator.EModelGenerateMode.GenerateInPlace, options.GenerateMode);
			Assert.Equal(ToolGlobalOptions.ETypeOfCalculation.maxCalc, options.DefaultCalculationType);
			Assert.Equal(ToolGlobalOptions.EDimSelectOption.SelectDimsWithClass, options.DimensionSelectOption);
			Assert.True(options.ProcessSynchDimensions);
		}
	}
}
