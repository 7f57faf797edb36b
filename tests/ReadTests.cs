/*
 * Reads the block part and other written parts into a DimDictionary. Checks the counts, tolerance
 * text, computed CAM values, preselection by filter option, stored calculations, error texts and
 * hole links.
 */
using System.Linq;
using Xunit;

namespace VALRETIA.SETool_CamModeler.Tests
{
	/// <summary>
	/// Reading the part's dimensions into the dictionary.
	/// </summary>
	public class ReadTests
	{
		[Fact]
		public void PartReadsIntoEntriesWithCamValues()
		{
			var part = TestSupport.Open(TestSupport.WriteBlock(TestSupport.NewFolder()));
			DimDictionary dims = TestSupport.Read(part, TestSupport.NewModelOptions());

			// All five block dimensions are read; Width is the one driven by a formula.
			Assert.Equal(5, dims.Count);
			Assert.Equal(1, dims.DimsDrivingWithFormulaCount);
			Assert.False(dims.IsCAMModel || dims.DimensionErrorsFound);
			SEComputedDimTolInfo length = dims["V101"], bore = dims["V102"];
			Assert.Equal(25.0, length.DimInfo.Value, 6);
			Assert.Equal("+0.20/-0.10", length.DimInfo.ToleranceString);
			Assert.Equal("H7", bore.DimInfo.ToleranceString);
			// Values in metres times 1000 give millimetres: Length 25 +0.2/-0.1 gives max 25.2,
			// mean 25.05 and min 24.9, and Bore 20 H7 gives 20.021, 20.0105 and 20.0.
			// SetCalculation changes the entry in place, so each value is read right after its own
			// call.
			Assert.Equal(new[] { 25.2, 25.05, 24.9, 20.021, 20.0105, 20.0 }, new[] { length, bore }.SelectMany(d => new[]
			{
				ToolGlobalOptions.ETypeOfCalculation.maxCalc, ToolGlobalOptions.ETypeOfCalculation.meanCalc, ToolGlobalOptions.ETypeOfCalculation.minCalc
			}.Select(c => { d.SetCalculation(c); return System.Math.Round(d.DimCamAction.CalcRoundedValue * 1000, 6); })));
			Assert.True(length.IsCAMEnabled && length.IsSelected && dims.IsAnyDimensionSelected());
			// Width has no tolerance, so it is neither enabled nor selected.
			Assert.False(dims["V103"].IsCAMEnabled || dims["V103"].IsSelected);
		}

		[Theory]
		[InlineData(ToolGlobalOptions.EDimSelectOption.UserDefined, "")]
		[InlineData(ToolGlobalOptions.EDimSelectOption.SelectDimsWithClass, "Bore")]
		[InlineData(ToolGlobalOptions.EDimSelectOption.SelectDimsWithTolerance, "Length Diagonal HoleDia")]
		[InlineData(ToolGlobalOptions.EDimSelectOption.SelectDimsWithClassAndTol, "Length Bore Diagonal HoleDia")]
		public void FilterOptionPreselects(ToolGlobalOptions.EDimSelectOption option, string selected)
		{
			var part = TestSupport.Open(TestSupport.WriteBlock(TestSupport.NewFolder()));
			ModelOptions options = TestSupport.NewModelOptions();
			options.DimensionSelectOption = option;

			DimDictionary dims = TestSupport.Read(part, options);

			// Names of the selected entries in read order; UserDefined selects none.
			Assert.Equal(selected, string.Join(" ", dims.Values.Where(d => d.IsSelected).Select(d => d.DimInfo.Name)));
		}

		[Fact]
		public void StoredCalculationWinsOverFilter()
		{
			// The dimension carries stored calculation 3, which reads back as minimum and selects
			// it although the filter selects nothing; 25 - 0.1 gives 24.9 mm, checked as 0.0249 m.
			var part = TestSupport.Open(TestSupport.WritePart(TestSupport.NewFolder(), "Stored.par",
				"<Dimension Name=\"Length\" SystemName=\"V101\" Value=\"0.025\" Upper=\"+0.2\" Lower=\"-0.1\"><AttributeSet Name=\"PBUCAMAction\">"
				+ "<Attribute Name=\"HasNominalValue\" Value=\"True\"/><Attribute Name=\"Calculation\" Value=\"3\"/></AttributeSet></Dimension>"));
			ModelOptions options = TestSupport.NewModelOptions();
			options.DimensionSelectOption = ToolGlobalOptions.EDimSelectOption.UserDefined;

			SEComputedDimTolInfo length = TestSupport.Read(part, options)["V101"];

			Assert.True(length.IsSelected && length.HasCamAttribute);
			Assert.Equal(ToolGlobalOptions.ETypeOfCalculation.minCalc, length.DimCamAction.CalculationOption);
			Assert.Equal(0.0249, length.DimCamAction.CalculatedValue, 9);
		}

		[Fact]
		public void UnusableDimensionsAreNotEnabledAndSayWhy()
		{
			// One case per dimension: detached, an unreadable upper tolerance, an H7 class on a
			// 0.2 m value that is also reported unreadable, a missing hole feature, and a PMI
			// dimension that is not enabled but has no error text.
			var part = TestSupport.Open(TestSupport.WritePart(TestSupport.NewFolder(), "Errors.par",
				"Name=\"Detached\" SystemName=\"V101\" Value=\"0.025\" Upper=\"+0.2\" Lower=\"-0.1\" Status=\"igDimValidDetached\"",
				"Name=\"BadTol\" SystemName=\"V102\" Value=\"0.025\" Upper=\"+x\" Lower=\"-0.1\"",
				"Name=\"NoClass\" SystemName=\"V103\" Value=\"0.2\" Class=\"H7\"",
				"Name=\"NoHole\" SystemName=\"V104\" Value=\"0.01\" Upper=\"+0.1\" Lower=\"0\" Hole=\"Hole 9\"",
				"Name=\"Pmi\" SystemName=\"V105\" Value=\"0.01\" Upper=\"+0.1\" Lower=\"0\" PMI=\"true\""));

			DimDictionary dims = TestSupport.Read(part, TestSupport.NewModelOptions());

			Assert.True(dims.DimensionErrorsFound);
			Assert.DoesNotContain(dims.Values, d => d.IsCAMEnabled || d.IsSelected);
			Assert.Equal(new[] { "Dimension detached", "Tolerance not readable", "Tolerance not readable", "Hole feature Hole 9 not found", "" },
				dims.Values.Select(d => d.ErrorText));
		}

		[Fact]
		public void HoleDimensionKnowsItsFeature()
		{
			var part = TestSupport.Open(TestSupport.WriteBlock(TestSupport.NewFolder()));

			// V105 is the hole diameter dimension; the read links it to the hole feature named in
			// the part.
			CamDimAction hole = TestSupport.Read(part, TestSupport.NewModelOptions())["V105"].DimCamAction;

			Assert.True(hole.IsHoleDim);
			Assert.Equal("Hole 1", hole.HoleFeatureName);
		}
	}
}
