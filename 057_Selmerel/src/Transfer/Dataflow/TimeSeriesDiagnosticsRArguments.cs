/*
 * Prepares arguments for TimeSeriesDiagnostics.R. CreateArguments reads either the pre-estimation
 * test settings or the Shapiro-Wilk and Theil U settings, always adds the portmanteau settings,
 * then lets the base copy the script. FilesToCheck lists output paths only for enabled tests.
 * ToString emits the argument list for the same DiagnosticsType branch. Flags the chosen branch
 * does not touch keep their earlier values, which are false on a new instance.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow;

internal class TimeSeriesDiagnosticsRArguments : RArgumentsBase
{
    /// <summary>
    /// Selects the branch CreateArguments and ToString take: PreEstimation, or any other value.
    /// </summary>
    public DiagnosticsType DiagnosticsType;
    public AlternateHypothesisType Alternate_ADFtest;
    public AlternateHypothesisType Alternate_PPtest;
    /// <summary>
    /// Output path fields like this one are listed by FilesToCheck only when the matching Perform
    /// flag is true. CreateArguments does not assign them.
    /// </summary>
    public string AugmentedDickyFullerTestFilePath;
    public DurbinWatsonTestBootstrapType BootstrapMethod_DWtest;
    public string BreuschGodfreyTestFilePath;
    public string ChowTestFilePath;
    public string DurbinWatsonTestFilePath;
    public string GrangerCausalityTestFilePath;
    public int LagOrder_ADFtest;
    public int LagOrder_GCtest;
    public string LagrangeMultiplierTestFilePath;
    public LagSelectionCriteria LagSelectionCriteria;
    public string LagSelectionFilePath;
    public int MaximumLags_DWtest;
    public int MaximumLags_LMtest;
    public int MaximumLags_LS;
    public int MaximumLags_Portest;
    public int MaxOrder_BGtest;
    public bool PerformAugmentedDickeyFullerTest;
    public bool PerformBreuschGodfreyTest;
    public bool PerformChowTest;
    public bool PerformDurbinWatsonTest;
    public bool PerformGrangerCausalityTest;
    public bool PerformLagrangeMultiplierTest;
    public bool PerformLagSelection;
    public bool PerformPhillipsPerronTest;
    public bool PerformPortmanteauTest;
    public bool PerformShapiroWilkTest;
    public bool PerformTheilUStatistic;

    public string PhillipsPerronTestFilePath;

    public string PortmanteauTestFilePath;
    public int ResponseVariableIndex;
    public string ShapiroWilkTestFilePath;
    public bool ShortTermLag_PPtest;
    public double SignificanceLevel_LMtest;
    public bool SimulateBootstrapping_DWtest;
    public BreuschGodfreyTestType TestType_BGtest;
    /// <summary>
    /// Holds the text EnumProcessor.GetDescription gives for the chosen PortmanteauTestType.
    /// </summary>
    public string TestType_Portest;
    /// <summary>
    /// Already translated to Z(alpha) or Z(t_alpha) by GetPhillipsPerronTestType.
    /// </summary>
    public string TestType_PPtest;
    /// <summary>
    /// Always 1 or 2, as GetTheilUStatisticType returns.
    /// </summary>
    public int TestType_TUStatistic;
    public string TheilUStatisticFilePath;
    /// <summary>
    /// Periods per year from GetTimeFrequency. It is computed only in the PreEstimation branch but
    /// emitted by both ToString forms.
    /// </summary>
    public int TimeFrequency;
    public int Tindex;

    public override string[] FilesToCheck => GetDependentFiles();

    /// <summary>
    /// Adds paths in a fixed order, whatever order the settings were made in. With Shapiro-Wilk and
    /// Portmanteau enabled, the result is [ShapiroWilkTestFilePath, PortmanteauTestFilePath]. With
    /// nothing enabled, it is an empty array.
    /// </summary>
    private string[] GetDependentFiles()
    {
        var files = new List<string>();
        if (PerformShapiroWilkTest)
        {
            files.Add(ShapiroWilkTestFilePath);
        }
        if (PerformAugmentedDickeyFullerTest)
        {
            files.Add(AugmentedDickyFullerTestFilePath);
        }
        if (PerformPhillipsPerronTest)
        {
            files.Add(PhillipsPerronTestFilePath);
        }
        if (PerformPortmanteauTest)
        {
            files.Add(PortmanteauTestFilePath);
        }
        if (PerformLagrangeMultiplierTest)
        {
            files.Add(LagrangeMultiplierTestFilePath);
        }
        if (PerformDurbinWatsonTest)
        {
            files.Add(DurbinWatsonTestFilePath);
        }
        if (PerformChowTest)
        {
            files.Add(ChowTestFilePath);
        }
        if (PerformGrangerCausalityTest)
        {
            files.Add(GrangerCausalityTestFilePath);
        }
        if (PerformBreuschGodfreyTest)
        {
            files.Add(BreuschGodfreyTestFilePath);
        }
        if (PerformLagSelection)
        {
            files.Add(LagSelectionFilePath);
        }
        if (PerformTheilUStatistic)
        {
            files.Add(TheilUStatisticFilePath);
        }

        return files.ToArray();
    }
    
    /// <summary>
    /// The cast requires DataflowItemDataTimeSeriesDiagnostics. Each GetProperty result is cast to
    /// its specific properties class, so a property object of another class throws
    /// InvalidCastException. RScriptResourceName is set just before base.CreateArguments because
    /// the base copies the script it names.
    /// </summary>
    public override void CreateArguments(
      DataflowItemDataMultiGroupTransformation itemdata)
    {
      var data = (DataflowItemDataTimeSeriesDiagnostics)itemdata;
      DiagnosticsType = data.DiagnosticsType;
      // Tindex and ResponseVariableIndex are passed through unchanged, unlike the layout
      // adjustment GetYIndex would apply.
      Tindex = data.Tindex;
      ResponseVariableIndex = data.ResponseVariableIndex;

      // The time frequency is only worked out for PreEstimation, so an unknown frequency only throws in
      // that branch.
      if (DiagnosticsType == DiagnosticsType.PreEstimation)
      {
        // Runs first in this branch, so an unidentifiable frequency throws CPException before any
        // test setting is read.
        TimeFrequency = GetTimeFrequency(data.TimeFrequencyType, data.Name);
        PerformAugmentedDickeyFullerTest = data.GetProperty(TimeSeriesDiagnosticsTestType.AugmentedDickeyFullerTest).Perform;
        LagOrder_ADFtest = ((AugmentedDickeyFullerTestProperties)data.GetProperty(TimeSeriesDiagnosticsTestType.AugmentedDickeyFullerTest)).LagOrder;
        Alternate_ADFtest = ((AugmentedDickeyFullerTestProperties)data.GetProperty(TimeSeriesDiagnosticsTestType.AugmentedDickeyFullerTest)).AlternateHypothesis;
        PerformPhillipsPerronTest = data.GetProperty(TimeSeriesDiagnosticsTestType.PhillipsPerronTest).Perform;
        Alternate_PPtest = ((PhillipsPerronTestProperties)data.GetProperty(TimeSeriesDiagnosticsTestType.PhillipsPerronTest)).AlternateHypothesis;
        ShortTermLag_PPtest = ((PhillipsPerronTestProperties)data.GetProperty(TimeSeriesDiagnosticsTestType.PhillipsPerronTest)).ShortTermLag;
        // The enum becomes a label string here, so ToString sends Z(alpha) or Z(t_alpha) rather
        // than the enum name.
        TestType_PPtest = GetPhillipsPerronTestType(((PhillipsPerronTestProperties)data.GetProperty(TimeSeriesDiagnosticsTestType.PhillipsPerronTest)).TestType);
        PerformLagrangeMultiplierTest = data.GetProperty(TimeSeriesDiagnosticsTestType.LagrangeMultiplierTest).Perform;
        SignificanceLevel_LMtest = ((LagrangeMultiplierTestProperties)data.GetProperty(TimeSeriesDiagnosticsTestType.LagrangeMultiplierTest)).SignificanceLevel;
        MaximumLags_LMtest = ((LagrangeMultiplierTestProperties)data.GetProperty(TimeSeriesDiagnosticsTestType.LagrangeMultiplierTest)).MaximumLags;
        PerformDurbinWatsonTest = data.GetProperty(TimeSeriesDiagnosticsTestType.DurbinWatsonTest).Perform;
        MaximumLags_DWtest = ((DurbinWatsonTestProperties)data.GetProperty(TimeSeriesDiagnosticsTestType.DurbinWatsonTest)).MaximumLags;
        SimulateBootstrapping_DWtest = ((DurbinWatsonTestProperties)data.GetProperty(TimeSeriesDiagnosticsTestType.DurbinWatsonTest)).SimulateBootstrapping;
        BootstrapMethod_DWtest = ((DurbinWatsonTestProperties)data.GetProperty(TimeSeriesDiagnosticsTestType.DurbinWatsonTest)).BootstrapMethod;
        PerformChowTest = data.GetProperty(TimeSeriesDiagnosticsTestType.ChowTest).Perform;
        PerformGrangerCausalityTest = data.GetProperty(TimeSeriesDiagnosticsTestType.GrangerCausalityTest).Perform;
        LagOrder_GCtest = ((GrangerCausalityTestProperties)data.GetProperty(TimeSeriesDiagnosticsTestType.GrangerCausalityTest)).LagOrder;
        PerformBreuschGodfreyTest = data.GetProperty(TimeSeriesDiagnosticsTestType.BreuschGodfreyTest).Perform;
        MaxOrder_BGtest = ((BreuschGodfreyTestProperties)data.GetProperty(TimeSeriesDiagnosticsTestType.BreuschGodfreyTest)).MaxOrder;
        TestType_BGtest = ((BreuschGodfreyTestProperties)data.GetProperty(TimeSeriesDiagnosticsTestType.BreuschGodfreyTest)).TestType;
        PerformLagSelection = data.GetProperty(TimeSeriesDiagnosticsTestType.LagSelectionStatistic).Perform;
        LagSelectionCriteria = ((LagSelectionStatisticProperties)data.GetProperty(TimeSeriesDiagnosticsTestType.LagSelectionStatistic)).Criteria;
        MaximumLags_LS = ((LagSelectionStatisticProperties)data.GetProperty(TimeSeriesDiagnosticsTestType.LagSelectionStatistic)).MaximumLags;
      }
      else
      {
        // TimeFrequency is not computed in this branch and keeps its current value, which is 0 on
        // a new instance.
        PerformShapiroWilkTest = data.GetProperty(TimeSeriesDiagnosticsTestType.ShapiroWilkTest).Perform;
        PerformTheilUStatistic = data.GetProperty(TimeSeriesDiagnosticsTestType.TheilUStatistic).Perform;
        TestType_TUStatistic = GetTheilUStatisticType(((TheilUStatisticProperties)data.GetProperty(TimeSeriesDiagnosticsTestType.TheilUStatistic)).TestType);
      }
      // The portmanteau settings are read for both diagnostics types, which is why both ToString
      // forms include them.
      PerformPortmanteauTest = data.GetProperty(TimeSeriesDiagnosticsTestType.PortmanteauTest).Perform;
      MaximumLags_Portest = ((PortmanteauTestProperties)data.GetProperty(TimeSeriesDiagnosticsTestType.PortmanteauTest)).MaximumLags;
      TestType_Portest = EnumProcessor.GetDescription(typeof(PortmanteauTestType), ((PortmanteauTestProperties)data.GetProperty(TimeSeriesDiagnosticsTestType.PortmanteauTest)).TestType);
      RScriptResourceName = "TimeSeriesDiagnostics.R";
      base.CreateArguments(itemdata);
    }

    /// <summary>
    /// U_1 maps to 1 and U_2 maps to 2; any other value falls back to 1.
    /// </summary>
    private int GetTheilUStatisticType(TheilUStatisticType testType)
    {
      return testType switch
      {
        TheilUStatisticType.U_1 => 1,
        TheilUStatisticType.U_2 => 2,
        _ => 1
      };
    }

    /// <summary>
    /// pstatistic maps to Z(alpha) and tstatistic maps to Z(t_alpha); any other value falls back to
    /// Z(alpha).
    /// </summary>
    private string GetPhillipsPerronTestType(
      PhillipsPerronTestType testType)
    {
      return testType switch
      {
        PhillipsPerronTestType.pstatistic => "Z(alpha)",
        PhillipsPerronTestType.tstatistic => "Z(t_alpha)",
        _ => "Z(alpha)",
      };
    }

    /// <summary>
    /// Renders the script path plus one quoted, comma-separated list of 'Name'= value pairs. Enums
    /// appear by name and bools as True or False. Keys drop the underscores of the field names; for
    /// example, LagOrder_ADFtest is sent as LagOrderADFtest. The significance level uses invariant
    /// culture, so 0.05 is never written as 0,05, which would clash with the comma separators.
    /// </summary>
    public override string ToString()
    {
      if (DiagnosticsType == DiagnosticsType.PreEstimation)
      {
        return $"{RScriptPath}" + " \"" +
            $"'Tindex'= {Tindex}," +
            $"'ResponseVariableIndex'= {ResponseVariableIndex}," +
            $"'SourceFilePath'= {SourceFilePath}," +
            $"'DiagnosticsType'= {DiagnosticsType}," +
            $"'TimeFrequency'= {TimeFrequency}," +
            $"'AugmentedDickyFullerTestFilePath'= {AugmentedDickyFullerTestFilePath}," +
            $"'PerformAugmentedDickeyFullerTest'= {PerformAugmentedDickeyFullerTest}," +
            $"'LagOrderADFtest'= {LagOrder_ADFtest}," +
            $"'AlternateADFtest'= {Alternate_ADFtest}," +
            $"'PhillipsPerronTestFilePath'= {PhillipsPerronTestFilePath}," +
            $"'PerformPhillipsPerronTest'= {PerformPhillipsPerronTest}," +
            $"'AlternatePPtest'= {Alternate_PPtest}," +
            $"'ShortTermLagPPtest'= {ShortTermLag_PPtest}," +
            $"'TestTypePPtest'= {TestType_PPtest}," +
            $"'PortmanteauTestFilePath'= {PortmanteauTestFilePath}," +
            $"'PerformPortmanteauTest'= {PerformPortmanteauTest}," +
            $"'TestTypePortest'= {TestType_Portest}," +
            $"'MaximumLagsPortest'= {MaximumLags_Portest}," +
            $"'LagrangeMultiplierTestFilePath'= {LagrangeMultiplierTestFilePath}," +
            $"'PerformLagrangeMultiplierTest'= {PerformLagrangeMultiplierTest}," +
            $"'SignificanceLevelLMtest'= {SignificanceLevel_LMtest.ToString(CultureInfo.InvariantCulture)}," +
            $"'MaximumLagsLMtest'= {MaximumLags_LMtest}," +
            $"'DurbinWatsonTestFilePath'= {DurbinWatsonTestFilePath}," +
            $"'PerformDurbinWatsonTest'= {PerformDurbinWatsonTest}," +
            $"'MaximumLagsDWtest'= {MaximumLags_DWtest}," +
            $"'SimulateBootstrappingDWtest'= {SimulateBootstrapping_DWtest}," +
            $"'BootstrapMethodDWtest'= {BootstrapMethod_DWtest}," +
            $"'ChowTestFilePath'= {ChowTestFilePath}," +
            $"'PerformChowTest'= {PerformChowTest}," +
            $"'GrangerCausalityTestFilePath'= {GrangerCausalityTestFilePath}," +
            $"'PerformGrangerCausalityTest'= {PerformGrangerCausalityTest}," +
            $"'LagOrderGCtest'= {LagOrder_GCtest}," +
            $"'BreuschGodfreyTestFilePath'= {BreuschGodfreyTestFilePath}," +
            $"'PerformBreuschGodfreyTest'= {PerformBreuschGodfreyTest}," +
            $"'TestTypeBGtest'= {TestType_BGtest}," +
            $"'MaxOrderBGtest'= {MaxOrder_BGtest}," +
            $"'LagSelectionFilePath'= {LagSelectionFilePath}," +
            $"'PerformLagSelection'= {PerformLagSelection}," +
            $"'LagSelectionCriteria'= {LagSelectionCriteria}," +
            $"'MaximumLagsLS'= {MaximumLags_LS}" +
            "\"";
      }
      // The non-PreEstimation form: after the shared leading pairs come only the Shapiro-Wilk,
      // Theil U and portmanteau settings.
      return $"{RScriptPath}" + " \"" +
            $"'Tindex'= {Tindex}," +
            $"'ResponseVariableIndex'= {ResponseVariableIndex}," +
            $"'SourceFilePath'= {SourceFilePath}," +
            $"'DiagnosticsType'= {DiagnosticsType}," +
            $"'TimeFrequency'= {TimeFrequency}," +
            $"'ShapiroWilkTestFilePath'= {ShapiroWilkTestFilePath}," +
            $"'PerformShapiroWilkTest'= {PerformShapiroWilkTest}," +
            $"'TheilUStatisticFilePath'= {TheilUStatisticFilePath}," +
            $"'PerformTheilUStatistic'= {PerformTheilUStatistic}," +
            $"'TestTypeTUStatistic'= {TestType_TUStatistic}," +
            $"'PortmanteauTestFilePath'= {PortmanteauTestFilePath}," +
            $"'PerformPortmanteauTest'= {PerformPortmanteauTest}," +
            $"'TestTypePortest'= {TestType_Portest}," +
            $"'MaximumLagsPortest'= {MaximumLags_Portest}" +
            "\"";
    }
}
