/*
 * Runs a logistic-regression generalized linear model step in a dataflow. Each incoming record
 * must carry a numeric or boolean dependent value. At end of input, the model's result file paths
 * are handed to the base R run and the results are published. In Output preview the values go
 * straight to output. In Visualize preview, test and train heat maps are built by streaming
 * delimited result files through a fresh plots processor, then the summary, predicted-probability
 * and diagnostics processors registered in the constructor render, with every graph event going to
 * one shared handler.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    internal class GeneralizedLinearModelTransformationProcessorLogisticRegression : GeneralizedLinearModelProcessorBase
    {
        /// <summary>
        /// Replaced for each plotted data set in AssignOutput, so once visualizing finishes it
        /// holds the train-data processor.
        /// </summary>
        private GeneralizedLogisticRegressionPlotsProcessor _logisticRegressionPlotsProcessor;

        public GeneralizedLinearModelTransformationProcessorLogisticRegression(
            DataflowRuntimeContext context,
            DataflowItemDataGeneralizedLinearModel generalizedLinearModel
        )
            : base(context, generalizedLinearModel)
        {
            // Hooks a processor's graph and error events to this step's handlers before adding it
            // to the render list.
            void AddProcessor(IModelInfoProcessor processor)
            {
                ((IProvidesGraph)processor).OnGraphAssigned += GLMProcessorOnGraphAssigned;
                processor.UnhandledException += (_, info) => RaiseUnhandledException(info);

                ModelInfoProcessors.Add(processor);
            }
            // The info processors are created only in Visualize preview; ModelInfoProcessors is
            // not set here otherwise, which is why AssignOutput reaches it through ?.
            if (GeneralizedLinearModel.previewType == StatsPreviewType.Visualize)
            {
                ModelInfoProcessors = new List<IModelInfoProcessor>();

                AddProcessor(new GeneralizedLinearModelInfoSummary((DataflowRuntimeContext)Context, GeneralizedLinearModel, OutputFiles));
                AddProcessor(new GeneralizedLinearModelInfoPredictedProbabilities((DataflowRuntimeContext)Context, GeneralizedLinearModel, OutputFiles));
                AddProcessor(new GeneralizedLinearModelInfoAdvancedDiagnostics((DataflowRuntimeContext)Context, GeneralizedLinearModel, OutputFiles));
            }
        }

        protected override RecordObject PostProcessing(object[] obj, RecordObject processed)
        {
            try
            {
                // The dependent value passes if its text parses as a double or as a boolean: "1"
                // or "0.5" pass the first test, "True" passes the second, and "yes" fails both and
                // stops the run with a message naming the model.
                bool isDependentNumeric = double.TryParse(
                    obj[GeneralizedLinearModel.DependentVariableIndex].ToString(),
                    out _);

                bool isDependentBoolean = bool.TryParse(
                    obj[GeneralizedLinearModel.DependentVariableIndex].ToString(),
                    out _);

                if (!isDependentNumeric && !isDependentBoolean)
                {
                    throw new CPException(string.Format(Localizable.Messages.DependentCannotBeString.Text, GeneralizedLinearModel.Name));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // The record goes on unchanged; this override only validates the dependent value.
            return processed;
        }

        public override void EndOfInput(
            FlowDocumentItemAction[] completedPrecedingActions,
            bool endOfInputComplete
        )
        {
            var glm = (DataflowItemDataGeneralizedLinearModel)AnalyticsModel;
            // A save path is optional, but when one is given it must validate as an .rds path, and
            // the message returned in p is prefixed with the model name.
            if (!string.IsNullOrEmpty(glm.SaveModelPath.Path)
                && !glm.SaveModelPath.UncPath.ValidatePath(out string p, "rds"))
            {
                throw new CPException($"{AnalyticsModel.Name}: {p}");
            }

            // Each argument is read from OutputFiles by key, so every key used here must be
            // present before EndOfInput runs.
            GeneralizedLinearModelRArguments rArguments = new()
            {
                SourceFilePath = SourceFilePath,
                DestinationFilePath = OutputFiles["OQO"],
                SummaryFilePath = OutputFiles["SQO"],
                TestFilePath = OutputFiles["TQO"],
                TestFilePath1 = OutputFiles["TQO1"],
                TestFilePath2 = OutputFiles["TQO2"],
                TestTrainAnalysis = OutputFiles["TestTrainAnalysis"],
                VisualizationFilePath = OutputFiles["VIS"],
                VisualizationFilePath1 = OutputFiles["VISTEST"],
                RDSModelTempFilePath = OutputFiles["Model_Path"],
                ANOVAResidualFilePath = OutputFiles["ANOVAResidualFilePath"],
                Coefficients = OutputFiles["Coefficients"],
                NoOfCoefficients = OutputFiles["NoOfCoefficients"]
            };

            EndOfInput(rArguments);

            GeneralizedLinearModel.NoOfObservations = RecordCount;

            // Output is assigned only when processing actually ran; otherwise nothing is
            // published.
            if (ProcessInvoked) AssignOutput(completedPrecedingActions, endOfInputComplete);
        }

        protected override void AssignOutput(
            FlowDocumentItemAction[] completedPrecedingActions,
            bool endOfInputComplete
        )
        {
            if (GeneralizedLinearModel.previewType == StatsPreviewType.Output)
            {
                AssignValuesToOutput();
            }
            else if (GeneralizedLinearModel.previewType == StatsPreviewType.Visualize)
            {
                // Test data is plotted before train data; each entry is a plot title followed by
                // the result files to stream into that plot.
                var forEach = new List<string[]>
                {
                    new[] { "Test Data", OutputFiles["VISTEST"] },
                    new[] { "Train Data", OutputFiles["VIS"] }
                };
                foreach (var item in forEach)
                {
                    DelimitedLayout delimitedLayout = GetOutputLayoutHeaders();
                    // A new plots processor per data set keeps the two heat maps apart, and its
                    // events are wired before any rows are streamed.
                    _logisticRegressionPlotsProcessor = new((DataflowRuntimeContext)Context, GeneralizedLinearModel, delimitedLayout.Meta);
                    _logisticRegressionPlotsProcessor.OnGraphAssigned += GLMProcessorOnGraphAssigned;
                    _logisticRegressionPlotsProcessor.UnhandledException += (_, info) => RaiseUnhandledException(info);
                    _logisticRegressionPlotsProcessor.HeatMapProperties.Title = item[0];
                    RunPlotsProcessor(item[1..], delimitedLayout);
                    _logisticRegressionPlotsProcessor?.EndOfInput(completedPrecedingActions, endOfInputComplete);
                }
                // Advanced once, after both plots, so graphs assigned from here on, including
                // those from the info processors rendered next, use the next index.
                GraphMetaAccessor++;

                ModelInfoProcessors?.ForEach(x => x.Render(completedPrecedingActions, endOfInputComplete));
            }
        }

        /// <summary>
        /// Column layout used to parse each visualization file: four typed fields in this order.
        /// </summary>
        private DelimitedLayout GetOutputLayoutHeaders()
        {
            DelimitedLayout delimitedLayout = new DelimitedLayout();

            delimitedLayout.AddField(
                "Variables",
               DataType.String);

            delimitedLayout.AddField(
                "Field",
               DataType.String);

            delimitedLayout.AddField(
                "Field1",
                DataType.Integer);

            delimitedLayout.AddField(
                "Probability",
                DataType.Real);
            return delimitedLayout;
        }

        private void RunPlotsProcessor(string[] files, DelimitedLayout delimitedLayout)
        {
            for (int i = 0; i < files.Length; i++)
            {
                var delimitedReader = new DelimitedReader(delimitedLayout, files[i], Context);
                delimitedReader.Open();

                // Every file after the first opens its own embedded data block in the HTML output
                // before its rows are written.
                if (i > 0)
                {
                    _logisticRegressionPlotsProcessor.HTMLWriter.Write(_logisticRegressionPlotsProcessor.plotProvider.StartEmbedData());
                }

                // Row numbers restart at 1 for each file and are passed to the plots processor
                // with every record.
                int rowCounter = 1;
                try
                {
                    while (true)
                    {
                        var rec = delimitedReader.Process();
                        if (rec == null) break;

                        _logisticRegressionPlotsProcessor.Process(rec, rowCounter);
                        rowCounter++;
                    }
                }
                finally
                {
                    // The reader is closed even if processing a record throws.
                    delimitedReader.Close();
                }
            }
        }
    }
}
