/*
 * Runs a set of time series diagnostic tests through R and collects the CSV result of each
 * selected test into one hierarchical output record. The constructor reserves a temporary input
 * CSV and one temporary result CSV per test. EndOfInput validates the selected tests against the
 * record count and passes every result path to the R executor. AssignOutput then reads back only
 * the files of tests marked Perform, in a fixed order, and places each file's rows under
 * successive children of the first referenced output meta. Field values are checked for being
 * numeric in PostProcessing, and the temporary files are deleted after output.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
    internal class TimeSeriesDiagnosticsTransformationProcessor : RScriptProcessor
    {
        private readonly string AugmentedDickyFullerTestFilePath;
        private readonly string BreuschGodfreyTestFilePath;
        private readonly string ChowTestFilePath;
        private readonly string DurbinWatsonTestFilePath;
        private readonly string GrangerCausalityTestFilePath;

        private readonly string LagrangeMultiplierTestFilePath;
        private readonly string LagSelectionFilePath;
        private readonly string PhillipsPerronTestFilePath;
        private readonly string PortmanteauTestFilePath;
        private readonly string ShapiroWilkTestFilePath;
        private readonly string TheilUStatisticFilePath;
        private readonly DataflowItemDataTimeSeriesDiagnostics TimeSeriesDiagnosticsModel;

        public TimeSeriesDiagnosticsTransformationProcessor(DataflowRuntimeContext context,
            DataflowItemDataTimeSeriesDiagnostics timeSeriesDiagnosticsModel)
            : base(context, timeSeriesDiagnosticsModel, TempFileManager.GetTempFileName("Input", "csv"))
        {
            RExecuter = new TimeSeriesDiagnosticsRExecutor();
            TimeSeriesDiagnosticsModel = timeSeriesDiagnosticsModel;
            Context = context;

            // One temporary CSV per test is reserved up front, even for tests that won't run, so
            // every path can be handed to R and every existing file deleted later.
            ShapiroWilkTestFilePath = TempFileManager.GetTempFileName("Shapiro_Wilk", "csv");
            AugmentedDickyFullerTestFilePath = TempFileManager.GetTempFileName("Augmented_Dickey_Fuller", "csv");
            PhillipsPerronTestFilePath = TempFileManager.GetTempFileName("Phillips_Perron", "csv");
            PortmanteauTestFilePath = TempFileManager.GetTempFileName("Portmanteau", "csv");
            LagrangeMultiplierTestFilePath = TempFileManager.GetTempFileName("Lagrange_Multiplier", "csv");
            DurbinWatsonTestFilePath = TempFileManager.GetTempFileName("Durbin_Watson", "csv");
            ChowTestFilePath = TempFileManager.GetTempFileName("Chow", "csv");
            GrangerCausalityTestFilePath = TempFileManager.GetTempFileName("Granger_Causality", "csv");
            BreuschGodfreyTestFilePath = TempFileManager.GetTempFileName("Breusch_Godfrey", "csv");
            LagSelectionFilePath = TempFileManager.GetTempFileName("Lag_Selection", "csv");
            TheilUStatisticFilePath = TempFileManager.GetTempFileName("Theil_U_Statistic", "csv");
        }

        /// <summary>
        /// Returns the record unchanged and only throws when a checked field can't be parsed as a
        /// double. For example, with PostEstimation, Tindex 2 and a four-field record, fields 0, 1
        /// and 3 are parsed and null fields pass.
        /// </summary>
        protected override RecordObject PostProcessing(object[] obj, RecordObject processed)
        {
            // PostEstimation requires every field except the time field to be numeric. Any other type
            // checks only field 0.
            if (TimeSeriesDiagnosticsModel.DiagnosticsType == DiagnosticsType.PostEstimation)
            {
                // Estimation Diagnostics or Both Over time diagnostics
                for (var i = 0; i < obj.Length; i++)
                {
                    // Excluding the time field, the rest of the fields should be numeric for the user to run Over time Diagnostics
                    if (i != TimeSeriesDiagnosticsModel.Tindex)
                        ValidateDataType(obj, i);
                }
            }
            else
            {
                // Post estimation Diagnostics
                ValidateDataType(obj, 0);
            }

            return processed;
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // Test validation uses RecordCount, so it runs only when ProcessInvoked is set. A test
            // takes part when Perform is set and its estimation type equals the model's
            // diagnostics type or is Both.
            if (ProcessInvoked)
            {
                TimeSeriesDiagnosticsModel.SupportedTests
                    .Where(x => x.Perform && (x.TestEstimationType == TimeSeriesDiagnosticsModel.DiagnosticsType ||
                                              x.TestEstimationType == DiagnosticsType.Both))
                    .ForEach(prop => prop.Validation(TimeSeriesDiagnosticsModel, RecordCount));
            }

            // Every result path is passed to R whichever tests were selected; only the selected
            // ones are read back in AssignOutput.
            var RArguments = new TimeSeriesDiagnosticsRArguments
            {
                SourceFilePath = SourceFilePath,
                ShapiroWilkTestFilePath = ShapiroWilkTestFilePath,
                AugmentedDickyFullerTestFilePath = AugmentedDickyFullerTestFilePath,
                PhillipsPerronTestFilePath = PhillipsPerronTestFilePath,
                PortmanteauTestFilePath = PortmanteauTestFilePath,
                LagrangeMultiplierTestFilePath = LagrangeMultiplierTestFilePath,
                DurbinWatsonTestFilePath = DurbinWatsonTestFilePath,
                ChowTestFilePath = ChowTestFilePath,
                GrangerCausalityTestFilePath = GrangerCausalityTestFilePath,
                BreuschGodfreyTestFilePath = BreuschGodfreyTestFilePath,
                LagSelectionFilePath = LagSelectionFilePath,
                TheilUStatisticFilePath = TheilUStatisticFilePath
            };
            EndOfInput(RArguments);
        }

        protected override void AssignOutput()
        {
            var outputMeta = TimeSeriesDiagnosticsModel.OutboundMeta;
            var referencedOutputMeta = outputMeta.GetReferencedAt(0);
            // childId counts tables, not test types: each table in the list takes the next child
            // slot of the referenced meta. For example, outside PostEstimation with only
            // Durbin-Watson and Portmanteau selected, Durbin-Watson rows fill child 0 and
            // Portmanteau rows fill child 1, so the meta's children must follow this same order of
            // selected tests.
            var childId = 0;
            var outputRO = Context.GetFromCacheOrCreate(outputMeta);
            var outputRefRO = new CDataObject(outputMeta.GetReferencedAt(0));

            var dataTables = new List<DataTable>();

            // PostEstimation reads the Shapiro-Wilk and Theil U results, while any other
            // diagnostics type reads the tests in the else branch. The order of these checks sets
            // the child order in the output.
            if (TimeSeriesDiagnosticsModel.DiagnosticsType == DiagnosticsType.PostEstimation)
            {
                if (TimeSeriesDiagnosticsModel.GetProperty(TimeSeriesDiagnosticsTestType.ShapiroWilkTest).Perform)
                    dataTables.Add(ShapiroWilkTestFilePath.ConvertCSVtoDataTable());
                if (TimeSeriesDiagnosticsModel.GetProperty(TimeSeriesDiagnosticsTestType.TheilUStatistic).Perform)
                    dataTables.Add(TheilUStatisticFilePath.ConvertCSVtoDataTable());
            }
            else
            {
                if (TimeSeriesDiagnosticsModel.GetProperty(TimeSeriesDiagnosticsTestType.AugmentedDickeyFullerTest)
                    .Perform)
                    dataTables.Add(AugmentedDickyFullerTestFilePath.ConvertCSVtoDataTable());
                if (TimeSeriesDiagnosticsModel.GetProperty(TimeSeriesDiagnosticsTestType.PhillipsPerronTest).Perform)
                    dataTables.Add(PhillipsPerronTestFilePath.ConvertCSVtoDataTable());
                if (TimeSeriesDiagnosticsModel.GetProperty(TimeSeriesDiagnosticsTestType.LagrangeMultiplierTest)
                    .Perform)
                    dataTables.Add(LagrangeMultiplierTestFilePath.ConvertCSVtoDataTable());
                if (TimeSeriesDiagnosticsModel.GetProperty(TimeSeriesDiagnosticsTestType.DurbinWatsonTest).Perform)
                    dataTables.Add(DurbinWatsonTestFilePath.ConvertCSVtoDataTable());
                if (TimeSeriesDiagnosticsModel.GetProperty(TimeSeriesDiagnosticsTestType.ChowTest).Perform)
                    dataTables.Add(ChowTestFilePath.ConvertCSVtoDataTable());
                if (TimeSeriesDiagnosticsModel.GetProperty(TimeSeriesDiagnosticsTestType.GrangerCausalityTest).Perform)
                    dataTables.Add(GrangerCausalityTestFilePath.ConvertCSVtoDataTable());
                if (TimeSeriesDiagnosticsModel.GetProperty(TimeSeriesDiagnosticsTestType.BreuschGodfreyTest).Perform)
                    dataTables.Add(BreuschGodfreyTestFilePath.ConvertCSVtoDataTable());
                if (TimeSeriesDiagnosticsModel.GetProperty(TimeSeriesDiagnosticsTestType.LagSelectionStatistic)
                    .Perform)
                    dataTables.Add(LagSelectionFilePath.ConvertCSVtoDataTable());
            }

            // Portmanteau results are read for every diagnostics type and always come last.
            if (TimeSeriesDiagnosticsModel.GetProperty(TimeSeriesDiagnosticsTestType.PortmanteauTest).Perform)
                dataTables.Add(PortmanteauTestFilePath.ConvertCSVtoDataTable());

            foreach (var dataTable in dataTables)
            {
                for (var i = 0; i < dataTable.Rows.Count; i++)
                {
                    // Each CSV row becomes one child entry. The first column is dropped by taking
                    // Columns.Count - 1 values from index 1, and the model rounds the rest before
                    // they are set; a table of three rows and four columns adds three entries of
                    // three values each.
                    var childData = new CDataObject(referencedOutputMeta.GetChildAt(childId));
                    childData.SetValues(TimeSeriesDiagnosticsModel.RoundToDecimals(dataTable.Rows[i].ItemArray
                        .SubArray(1, dataTable.Columns.Count - 1)));

                    outputRefRO.Children[childId].Add(childData);
                }

                // The same referenced record is set again after each table, and a single completed
                // record is raised once all tables are filled.
                outputRO.SetReferenced(outputRefRO);
                childId++;
            }

            RaiseTaskCompleted(outputRO, false);
            DeleteFiles();
        }

        /// <summary>
        /// Null values are skipped, and any other value is turned to text and parsed as a double. A
        /// failure is rethrown as a localized message naming the layout field at the same index, so
        /// the positions in obj are taken to match Layout.Fields.
        /// </summary>
        private void ValidateDataType(object[] obj, int index)
        {
            if (obj[index] != null)
                try
                {
                    double.Parse(obj[index].ToString());
                }
                catch (Exception e)
                {
                    var fieldName = TimeSeriesDiagnosticsModel.Layout.Fields[index].Name;
                    throw new Exception(
                        string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, fieldName),
                        e.InnerException);
                }
        }

        /// <summary>
        /// Deletes each per-test result file that exists, then lets the base class run its own
        /// cleanup.
        /// </summary>
        protected override void DeleteFiles()
        {
            if (File.Exists(TheilUStatisticFilePath)) FilePath.DeleteFile(TheilUStatisticFilePath);

            if (File.Exists(LagSelectionFilePath)) FilePath.DeleteFile(LagSelectionFilePath);

            if (File.Exists(BreuschGodfreyTestFilePath)) FilePath.DeleteFile(BreuschGodfreyTestFilePath);

            if (File.Exists(GrangerCausalityTestFilePath)) FilePath.DeleteFile(GrangerCausalityTestFilePath);

            if (File.Exists(ChowTestFilePath)) FilePath.DeleteFile(ChowTestFilePath);

            if (File.Exists(DurbinWatsonTestFilePath)) FilePath.DeleteFile(DurbinWatsonTestFilePath);

            if (File.Exists(LagrangeMultiplierTestFilePath)) FilePath.DeleteFile(LagrangeMultiplierTestFilePath);

            if (File.Exists(PortmanteauTestFilePath)) FilePath.DeleteFile(PortmanteauTestFilePath);

            if (File.Exists(PhillipsPerronTestFilePath)) FilePath.DeleteFile(PhillipsPerronTestFilePath);

            if (File.Exists(AugmentedDickyFullerTestFilePath)) FilePath.DeleteFile(AugmentedDickyFullerTestFilePath);

            if (File.Exists(ShapiroWilkTestFilePath)) FilePath.DeleteFile(ShapiroWilkTestFilePath);

            base.DeleteFiles();
        }
    }
}
