/*
 * Runs an AutoML Python script over the flow's input and turns its CSV and PNG results into
 * dataflow output. OnInitialize sets five temp result paths in OutputFiles, and EndOfInput passes
 * them to the script. AssignOutput then branches on the preview type. Output copies the Summary
 * rows into the outbound record. Visualize reads the Summary and Feature_Importance files back
 * through new plot helpers, adds an ROC image for classification, and then lets the model-info
 * helpers render. Every graph those helpers report goes to AssignGraphs, which files it under the
 * slot held in GraphMetaAccessor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    internal class AutoMLTransformationProcessor : PyScriptProcessor
    {
        /// <summary>
        /// Model settings shared with the executer, the argument builder and every plot helper;
        /// PlotProperties, ROCPngPath and NoofObservation on it are overwritten during a run.
        /// </summary>
        private readonly DataflowItemDataAutoML AutoMLModel;

        /// <summary>
        /// Only created for Visualize previews and null otherwise, which is why later calls on it
        /// use the null-conditional operator.
        /// </summary>
        private readonly List<IModelInfoProcessor> ModelInfoProcessors;

        /// <summary>
        /// Holds only the most recently built plot helper; each Plot method replaces it with a new
        /// instance and subscribes to that instance's events.
        /// </summary>
        private AutoMLPlotsTransformationProcessor AutoMLPlots;

        public AutoMLTransformationProcessor(DataflowRuntimeContext context, DataflowItemDataAutoML autoML) : base(
            context, autoML,
            TempFileManager.GetTempFileName("Input", "csv"))
        {
            PyExecuter = new AutoMLPyExecuter(autoML);

            AutoMLModel = autoML;

            Context = context;

            // Model-info helpers are built only for Visualize previews; both are handed
            // OutputFiles, whose entries OnInitialize fills in later.
            if (AutoMLModel.previewType == StatsPreviewType.Visualize)
            {
                ModelInfoProcessors = new List<IModelInfoProcessor>();
                AddProcessor(new AutoMLModelInfoSummaryProcessor((DataflowRuntimeContext)Context, AutoMLModel, OutputFiles));
                AddProcessor(new AutoMLModelInfoModelDetailsProcessor((DataflowRuntimeContext)Context, AutoMLModel, OutputFiles));
            }

            // Routes a helper's graph events through the same slot logic as the plot helpers and
            // re-raises its exceptions from this processor; it calls Add without a null check, so
            // it may only run after the list above exists.
            void AddProcessor(IModelInfoProcessor processor)
            {
                processor.OnGraphAssigned += AutoMLProcessorOnGraphAssigned;
                processor.UnhandledException += (_, info) => RaiseUnhandledException(info);

                ModelInfoProcessors.Add(processor);
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Reset so that the first graphs of each run go back to slot 0.
            GraphMetaAccessor = 0;

            // Clearing first keeps a repeated initialization from adding the same keys twice, and
            // each run gets new temp paths.
            OutputFiles.Clear();
            
            OutputFiles.Add("Summary", TempFileManager.GetTempFileName("Summary", "csv"));
            OutputFiles.Add("Advance_Diagnostics", TempFileManager.GetTempFileName("Advance_Diagnostics", "csv"));
            OutputFiles.Add("Cross_Validation", TempFileManager.GetTempFileName("Cross_Validation", "csv"));
            OutputFiles.Add("Feature_Importance", TempFileManager.GetTempFileName("Feature_Importance", "csv"));
            OutputFiles.Add("ROC", TempFileManager.GetTempFileName("ROC", "png"));

            // Runs last, after OutputFiles holds this run's paths.
            ModelInfoProcessors?.ForEach(x => x.Initialize());
        }

        private void AutoMLProcessorOnGraphAssigned(object sender, string e)
        {
            // Passes the slot value current when the event fires, not the value at the time the
            // helper was created.
            AssignGraphs(GraphMetaAccessor, e);
        }

        private int GraphMetaAccessor { get; set; }

        protected override IEnumerable<string> FilesToDelete =>
            new[] { OutputFiles["Summary"], OutputFiles["Advance_Diagnostics"] };

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // The keys read here must match those added in OnInitialize, because each result path
            // is looked up by name.
            var args = new AutoMLPyArguments()
            {
                SourceFilePath = SourceFilePath,
                SummaryFilePath = OutputFiles["Summary"],
                AdvancedDiagnosticsFilePath = OutputFiles["Advance_Diagnostics"],
                CrossValidationFilePath = OutputFiles["Cross_Validation"],
                FeatureImportanceFile = OutputFiles["Feature_Importance"],
                ROCCurvePNGFile = OutputFiles["ROC"],
            };
            // The ROC path and RecordCount are written to the shared model before it is handed to
            // CreateArguments.
            AutoMLModel.ROCPngPath = OutputFiles["ROC"];
            AutoMLModel.NoofObservation = RecordCount;

            args.CreateArguments(AutoMLModel);

            EndOfInput(args);

            // Output is assigned only when the base reports through ProcessInvoked that the script
            // was invoked.
            if (ProcessInvoked)
            {
                AssignOutput(completedPrecedingActions, endOfInputComplete);
            }
        }

        protected override void AssignOutput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            if (AutoMLModel.previewType == StatsPreviewType.Output)
            {
                AssignValuesToOutput();
            }

            else if (AutoMLModel.previewType == StatsPreviewType.Visualize)
            {
                // The plots run one after another, and each overwrites AutoMLModel.PlotProperties
                // and AutoMLPlots, so each calls its helper's EndOfInput before the next plot
                // starts.
                PlotBarGraph(completedPrecedingActions, endOfInputComplete);
                PlotFeatureImportanceGraph(completedPrecedingActions, endOfInputComplete);

                if (AutoMLModel.algorithmType == AutoMLAlgorithmType.Classification)
                    PlotROCCurve(completedPrecedingActions, endOfInputComplete);

                // Graphs reported before this line are filed in slot 0 and those reported by the
                // model-info helpers after it go to slot 1, since OnInitialize started the counter
                // at 0.
                GraphMetaAccessor += 1;

                ModelInfoProcessors?.ForEach(x => x.Render(completedPrecedingActions, endOfInputComplete));
            }
        }

        private void PlotBarGraph(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // Properties are filled in before the helper is built because PlotHandlerBar receives
            // this PlotProperties object. The X axis shows the ranking metric's name, for example
            // accuracy when classification models are ranked by accuracy.
            AutoMLModel.PlotProperties = new BarProperties();
            AutoMLModel.PlotProperties.Title = string.Empty;
            ((BarProperties)AutoMLModel.PlotProperties).HorizontalBars = true;
            ((BarProperties)AutoMLModel.PlotProperties).IsGraphForAutoML = true;
            ((BarProperties)AutoMLModel.PlotProperties).AggregateType = AggregateType.Frequency;
            ((BarProperties)AutoMLModel.PlotProperties).XAxisLabel = AutoMLModel.algorithmType == AutoMLAlgorithmType.Classification ? AutoMLModel.modelClassificationMetric.ToString() : AutoMLModel.modelRankingRegressionMetric.ToString();
            ((BarProperties)AutoMLModel.PlotProperties).YAxisLabel = "Model";
            ((BarProperties)AutoMLModel.PlotProperties).ShowLabelsInside = true;

            // For the Summary path this yields the classification or regression header list, whose
            // column order GetMetricIndex relies on.
            var layoutOfSummaryFile = GetOutputLayoutHeadersForPlots(OutputFiles["Summary"]);

            AutoMLPlots = new AutoMLPlotsTransformationProcessor(
                (DataflowRuntimeContext)Context,
                AutoMLModel,
                layoutOfSummaryFile.Meta);

            AutoMLPlots.OnGraphAssigned += AutoMLProcessorOnGraphAssigned;
            AutoMLPlots.UnhandledException += (_, info) => RaiseUnhandledException(info);

            AutoMLPlots.plotHandler = new PlotHandlerBar(AutoMLModel.PlotProperties, AutoMLPlots.HTMLWriter);

            // Feeds every Summary row to the helper with the chosen metric's column, then
            // EndOfInput closes off the plot.
            RunPlotsProcessor(OutputFiles["Summary"], layoutOfSummaryFile);

            AutoMLPlots?.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        private void PlotROCCurve(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // The ROC plot reads no CSV, so it gets a null meta and is invoked directly instead of
            // being fed records.
            AutoMLModel.PlotProperties = new ImageFileProperties();

            AutoMLPlots = new AutoMLPlotsTransformationProcessor(
                (DataflowRuntimeContext)Context,
                AutoMLModel,
                null);

            AutoMLPlots.OnGraphAssigned += AutoMLProcessorOnGraphAssigned;
            AutoMLPlots.UnhandledException += (_, info) => RaiseUnhandledException(info);

            RunImageProcessor();

            AutoMLPlots?.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        private void RunImageProcessor()
        {
            AutoMLPlots.InvokeProcessor();
        }

        private void PlotFeatureImportanceGraph(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            AutoMLModel.PlotProperties = new BarProperties();
            AutoMLModel.PlotProperties.Title = string.Empty;
            ((BarProperties)AutoMLModel.PlotProperties).HorizontalBars = true;
            ((BarProperties)AutoMLModel.PlotProperties).IsGraphForAutoML = true;
            ((BarProperties)AutoMLModel.PlotProperties).AggregateType = AggregateType.Frequency;
            ((BarProperties)AutoMLModel.PlotProperties).XAxisLabel = "Feature_Importance";
            ((BarProperties)AutoMLModel.PlotProperties).YAxisLabel = "Model";
            ((BarProperties)AutoMLModel.PlotProperties).ShowLabelsInside = true;

            var layoutOfFeatureImportance = GetOutputLayoutHeadersForPlots(OutputFiles["Feature_Importance"]);

            AutoMLPlots = new AutoMLPlotsTransformationProcessor(
                (DataflowRuntimeContext)Context,
                AutoMLModel,
                layoutOfFeatureImportance.Meta);

            AutoMLPlots.OnGraphAssigned += AutoMLProcessorOnGraphAssigned;
            AutoMLPlots.UnhandledException += (_, info) => RaiseUnhandledException(info);

            AutoMLPlots.plotHandler = new PlotHandlerBar(AutoMLModel.PlotProperties, AutoMLPlots.HTMLWriter);

            RunPlotsProcessor(OutputFiles["Feature_Importance"], layoutOfFeatureImportance);

            AutoMLPlots?.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        /// <summary>
        /// Each call builds a new output object holding a single child record in slot index, with
        /// the graph text as its first value, and publishes it through RaiseTaskCompleted, so every
        /// graph event yields its own completion. For example, a bar graph reported while
        /// GraphMetaAccessor is 0 lands in Children[0].
        /// </summary>
        private void AssignGraphs(int index, string text)
        {
            var outputReferenced = Context.GetFromCacheOrCreate(AutoMLModel.OutboundMeta);
            var outputMeta = AutoMLModel.OutboundMeta.GetReferencedAt(0);

            var outputDataObject =
                new CDataObject(AutoMLModel.OutboundMeta.GetReferencedAt(0), null, null);

            void AssignHtmlText()
            {
                var child = new CDataObject(outputMeta.GetChildAt(index), null, null);
                child.SetValue(0, text);

                outputDataObject.Children[index].Add(child);
                outputReferenced.SetReferenced(outputDataObject, 0);
            }

            AssignHtmlText();

            RaiseTaskCompleted(outputReferenced);
        }

        private void RunPlotsProcessor(string file, DelimitedLayout layout)
        {
            // Summary rows are plotted on the ranking metric's column. Any other file uses column
            // 1, which is the decimal Feature_Importance field after Variables.
            int index = file == OutputFiles["Summary"] ? GetMetricIndex() : 1;

            var reader = new DelimitedReader(layout, file, Context);

            reader.Open();

            try
            {
                // Reads until Process returns null; the finally block closes the reader even if a
                // plot step throws.
                while (true)
                {
                    var record = reader.Process();

                    if (record == null)
                        break;

                    AutoMLPlots.Process(record, index);
                }
            }
            finally
            {
                reader.Close();
            }
        }

        private int GetMetricIndex()
        {
            // Chooses the header list that matches the index table used in the next two methods.
            if (AutoMLModel.algorithmType == AutoMLAlgorithmType.Classification)
                return GetClassificationMetricIndex();

            return GetRegressionMetricIndex();
        }

        /// <summary>
        /// Returns column positions in GetClassificationHeaders, where Model is 0 and Accuracy is
        /// 6. For example, recall returns 7, the True Positive Rate column. Metrics without a case
        /// return -1.
        /// </summary>
        private int GetClassificationMetricIndex()
        {
            switch (AutoMLModel.modelClassificationMetric)
            {
                case ModelRankingClassificationMetric.accuracy:
                    return 6;
                case ModelRankingClassificationMetric.recall:
                    return 7;
                case ModelRankingClassificationMetric.precision:
                    return 9;
                case ModelRankingClassificationMetric.MCC:
                    return 12;
                case ModelRankingClassificationMetric.logLoss:
                    return 13;
                case ModelRankingClassificationMetric.AUC:
                    return 14;
                case ModelRankingClassificationMetric.F1:
                    return 15;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Returns column positions in GetRegressionHeaders. For example, MSE returns 7
        /// (MeanSquaredError) and expVariance returns 12 (ExplainedVariance). Metrics without a
        /// case return -1.
        /// </summary>
        private int GetRegressionMetricIndex()
        {
            switch (AutoMLModel.modelRankingRegressionMetric)
            {
                case ModelRankingRegressionMetric.R2:
                    return 6;
                case ModelRankingRegressionMetric.MSE:
                    return 7;
                case ModelRankingRegressionMetric.MAE:
                    return 8;
                case ModelRankingRegressionMetric.RMSE:
                    return 9;
                case ModelRankingRegressionMetric.medianAE:
                    return 10;
                case ModelRankingRegressionMetric.maxError:
                    return 11;
                case ModelRankingRegressionMetric.expVariance:
                    return 12;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Returns null for any path other than these two; the callers here pass only these two.
        /// </summary>
        private DelimitedLayout GetOutputLayoutHeadersForPlots(string file)
        {
            if (file == OutputFiles["Summary"])
                return GetModelsLayout();

            if (file == OutputFiles["Feature_Importance"])
                return GetFeatureImportanceLayout();

            return null;
        }

        private DelimitedLayout GetModelsLayout()
        {
            if (AutoMLModel.algorithmType == AutoMLAlgorithmType.Classification)
                return GetClassificationHeaders();

            return GetRegressionHeaders();
        }

        private DelimitedLayout GetFeatureImportanceLayout()
        {
            // Two columns, the variable name and its decimal importance; RunPlotsProcessor plots
            // index 1 of this layout.
            DelimitedLayout layout = new DelimitedLayout();
            layout.AddField("Variables", DataType.String);
            layout.AddField("Feature_Importance", DataType.Decimal);

            return layout;
        }

        private DelimitedLayout GetClassificationHeaders()
        {
            // Field order must match the Summary CSV columns and the indices in
            // GetClassificationMetricIndex; adding or moving a field shifts every metric index
            // after it.
            DelimitedLayout layout = new DelimitedLayout();

            layout.AddField("Model", DataType.String);
            layout.AddField("Problem Type", DataType.String);
            layout.AddField("DependentVariable", DataType.String);
            layout.AddField("Variables", DataType.Decimal);
            layout.AddField("Models", DataType.Decimal);
            layout.AddField("Observations", DataType.Decimal);
            layout.AddField("Accuracy", DataType.Decimal);
            layout.AddField("True Positive Rate", DataType.Decimal);
            layout.AddField("False Positive Rate", DataType.Decimal);
            layout.AddField("Precision", DataType.Decimal);
            layout.AddField("Error Rate", DataType.Decimal);
            layout.AddField("Kappa", DataType.Decimal);
            layout.AddField("MCC", DataType.Decimal);
            layout.AddField("Log Loss", DataType.Decimal);
            layout.AddField("AUC", DataType.Decimal);
            layout.AddField("F1", DataType.Decimal);

            return layout;
        }

        private DelimitedLayout GetRegressionHeaders()
        {
            // Same first six columns as the classification layout, followed by the regression
            // metrics in the order GetRegressionMetricIndex expects.
            DelimitedLayout layout = new DelimitedLayout();

            layout.AddField("Model", DataType.String);
            layout.AddField("Problem Type", DataType.String);
            layout.AddField("DependentVariable", DataType.String);
            layout.AddField("Variables", DataType.Decimal);
            layout.AddField("Models", DataType.Decimal);
            layout.AddField("Observations", DataType.Decimal);
            layout.AddField("R-Squared", DataType.Decimal);
            layout.AddField("MeanSquaredError", DataType.Decimal);
            layout.AddField("MAE", DataType.Decimal);
            layout.AddField("RMSE", DataType.Decimal);
            layout.AddField("MedianAE", DataType.Decimal);
            layout.AddField("MaxError", DataType.Decimal);
            layout.AddField("ExplainedVariance", DataType.Decimal);

            return layout;
        }

        private void AssignValuesToOutput()
        {
            // Each Summary row becomes one child in slot 0, with every column passed through
            // RoundToDecimals. An empty CSV still publishes an object with no rows.
            var summaryData = OutputFiles["Summary"].ConvertCSVtoDataTable();

            var modelOutboundMeta = AutoMLModel.OutboundMeta;
            var outbound = Context.GetFromCacheOrCreate(modelOutboundMeta);
            var outboundDataObject = new CDataObject(modelOutboundMeta.GetReferencedAt(0), null, null);

            var outputLayoutMeta = AutoMLModel.OutboundMeta.GetReferencedAt(0);

            foreach (DataRow row in summaryData.Rows)
            {
                var record = new CDataObject(outputLayoutMeta.GetChildAt(0), null, null);
                var roundedRecords = AutoMLModel.RoundToDecimals(row.ItemArray.SubArray(0, summaryData.Columns.Count));
                record.SetValues(roundedRecords);
                outboundDataObject.Children[0].Add(record);
            }

            outbound.SetReferenced(outboundDataObject, 0);

            RaiseTaskCompleted(outbound);
        }
    }
}
