/*
 * Produces time series plots by running an R script that writes one or more CSV series files, then
 * streaming those files record by record into a TimeSeriesPlotsProcessor. The constructor shares
 * the input CSV path and the context with the plot processor's handler and reserves output files
 * according to the plot type. EndOfInput runs the script step and then ends the plot processor's
 * input. AssignOutput reads each output file back with a layout extended by output headers and
 * deletes the files afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    internal class TimeSeriesPlotsTransformationProcessor : RScriptProcessor
    {
        /// <summary>
        /// Maps names to temporary output CSV paths. It is filled once in the constructor, passed
        /// as is in the R arguments and read back in AssignOutput.
        /// </summary>
        private readonly Dictionary<string, string> destOutputFilePaths = new();
        private readonly TimeSeriesPlotsProcessor TimeSeriesPlotProcessor;
        private readonly DataflowItemDataTimeSeriesPlots TimeSeriesPlotsModel;

        public TimeSeriesPlotsTransformationProcessor(DataflowRuntimeContext context,
            DataflowItemDataTimeSeriesPlots timeSeriesPlotsModel)
            : base(context, timeSeriesPlotsModel, TempFileManager.GetTempFileName("Input", "csv"))
        {
            RExecuter = new TimeSeriesPlotsRExecutor();
            TimeSeriesPlotsModel = timeSeriesPlotsModel;
            Context = context;
            TimeSeriesPlotProcessor = new TimeSeriesPlotsProcessor(context, timeSeriesPlotsModel,
                timeSeriesPlotsModel.Layout.Meta);
            TimeSeriesPlotProcessor.plotHandler.SourceFilePath = SourceFilePath;
            TimeSeriesPlotProcessor.plotHandler.Context = context;
            InitializeOutputFilePaths(timeSeriesPlotsModel.PlotProperties);
        }

        private void InitializeOutputFilePaths(PlotPropertiesBase plotProperties)
        {
            // Decomposition reserves four files and Autocorrelation one. Any other plot type
            // leaves the map empty, so AssignOutput reads nothing and DeleteFiles has nothing to
            // remove.
            switch (plotProperties.plotType)
            {
                case PlotType.Decomposition:
                    AddDecompositionOutputFiles();
                    break;
                case PlotType.Autocorrelation:
                    AddAutocorrelationOutputFiles();
                    break;

                default:
                    break;
            }
        }

        private void AddDecompositionOutputFiles()
        {
            destOutputFilePaths["OutputFilePathDecompositionPlotObserved"] =
                TempFileManager.GetTempFileName("OutputFilePathDecompositionPlotObserved", "csv").UnEscapeString();
            destOutputFilePaths["OutputFilePathDecompositionPlotTrend"] =
                TempFileManager.GetTempFileName("OutputFilePathDecompositionPlotTrend", "csv").UnEscapeString();
            destOutputFilePaths["OutputFilePathDecompositionPlotSeasonality"] =
                TempFileManager.GetTempFileName("OutputFilePathDecompositionPlotSeasonality", "csv").UnEscapeString();
            destOutputFilePaths["OutputFilePathDecompositionPlotNoise"] =
                TempFileManager.GetTempFileName("OutputFilePathDecompositionPlotNoise", "csv").UnEscapeString();
        }

        private void AddAutocorrelationOutputFiles()
        {
            destOutputFilePaths["OutputFilePathACF"] =
                TempFileManager.GetTempFileName("OutputFilePathACF", "csv").UnEscapeString();
        }

        protected override RecordObject PostProcessing(object[] obj, RecordObject processed)
        {
            // Checks plot settings, not record values, so every record gets the same result; a
            // yearly decomposition fails on the first record that reaches here.
            ValidateProperty();
            return processed;
        }

        private void ValidateProperty()
        {
            var plotType = TimeSeriesPlotsModel.PlotProperties.plotType;
            if (plotType == PlotType.Decomposition) ValidationDecompositionProperty();
        }

        private void ValidationDecompositionProperty()
        {
            if (TimeSeriesPlotsModel.TimeFrequencyType == TimeFrequency.Yearly)
                throw new Exception(Localizable.Messages.TimeSeriesSmoothingNoSeasonalityOnYearlyFrequency.Text);
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // RecordCount is copied onto the plot properties only when ProcessInvoked is set,
            // before the script step runs and before the plot processor ends its input.
            if (ProcessInvoked) TimeSeriesPlotsModel.PlotProperties.RecordCount = RecordCount;

            var RArguments = new TimeSeriesPlotsRArguments
            {
                SourceFilePath = SourceFilePath,
                OutputFilePaths = destOutputFilePaths
            };

            EndOfInput(RArguments);
            TimeSeriesPlotProcessor.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        protected override void AssignOutput()
        {
            // The reader layout is the model's layout plus output headers, and the same layout is
            // used for every output file.
            var outputLayout = TimeSeriesPlotsModel.AddOutputLayoutHeaders(TimeSeriesPlotsModel.Layout);

            var count = 0;
            foreach (var destOutputFilePath in destOutputFilePaths)
            {
                var reader = new DelimitedReader(outputLayout, destOutputFilePath.Value, Context);

                reader.Open();
                // When the handler processes multiple files, each file after the first is wrapped
                // in StartConsuming and StopConsuming, while the first file gets only
                // StopConsuming. With four decomposition files this gives Stop, then Start and
                // Stop three times.
                if (count != 0 && TimeSeriesPlotProcessor.plotHandler.ProcessMultipleFiles)
                    TimeSeriesPlotProcessor.StartConsuming();

                // If reading throws, the reader is still closed, but count is not advanced and
                // StopConsuming is not called.
                try
                {
                    while (true)
                    {
                        var record = reader.Process();
                        if (record is null)
                            break;

                        TimeSeriesPlotProcessor.Process(record);
                    }

                    count++;

                    if (TimeSeriesPlotProcessor.plotHandler.ProcessMultipleFiles)
                        TimeSeriesPlotProcessor.StopConsuming();
                }
                finally
                {
                    reader.Close();
                }
            }

            DeleteFiles();
        }

        protected override void DeleteFiles()
        {
            // Removes each output CSV in the map that still exists.
            foreach (var file in destOutputFilePaths.Values)
                if (File.Exists(file)) FilePath.DeleteFile(file);
        }

        private void ValidateDataType(object[] obj, int index)
        {
            if (obj[index] != null)
                try
                {
                    double.Parse(obj[index].ToString());
                }
                catch (Exception e)
                {
                    throw new Exception(
                        Localizable.Messages.TimeSeriesSmoothingInvalidFieldDataType.Text,
                        e.InnerException);
                }
        }
    }
}
