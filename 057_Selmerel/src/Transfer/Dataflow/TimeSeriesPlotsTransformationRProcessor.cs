/*
 * Runs the R script for a time-series plot, then feeds its CSV outputs to a
 * TimeSeriesPlotsTransformationPlotProcessor that builds the HTML. The constructor creates that
 * plot processor and shares the input CSV path and context with its handler. It also reserves
 * temporary output paths by plot type: four for decomposition, one for autocorrelation and none
 * otherwise. PostProcessing rejects decomposition on a yearly series. EndOfInput runs the script
 * with the input and output paths, then ends the plot processor. AssignOutput reads every output
 * file through the plot processor and deletes the outputs.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow;
using Selmerel.Localization;
using Selmerel.Visualization;
using System;
using System.Collections.Generic;
using Selmerel.DataTransfer;

namespace Selmerel.Transfer.Dataflow
{
	internal class TimeSeriesPlotsTransformationRProcessor : RScriptProcessor
	{
		private readonly DataflowItemDataTimeSeriesPlots TimeSeriesPlotsModel;
		private readonly TimeSeriesPlotsTransformationPlotProcessor TimeSeriesPlotProcessor;


		public TimeSeriesPlotsTransformationRProcessor(DataflowRuntimeContext context, DataflowItemDataTimeSeriesPlots timeSeriesPlotsModel) : base(context, timeSeriesPlotsModel, TempFileManager.GetTempFileName("Input", "csv"))
		{
			RExecuter = new TimeSeriesPlotsRExecutor();
			TimeSeriesPlotsModel = timeSeriesPlotsModel;
			Context = context;

			TimeSeriesPlotProcessor = new TimeSeriesPlotsTransformationPlotProcessor(context, timeSeriesPlotsModel);
			// SourceFilePath is the base class's input CSV path, so the handler reads the same
			// file the R run uses.
			TimeSeriesPlotProcessor.plotHandler.SourceFilePath = SourceFilePath;
			TimeSeriesPlotProcessor.plotHandler.Context = context;

			InitializeOutputFilePaths(timeSeriesPlotsModel.PlotProperties);
		}
		/// <summary>
		/// Keys name each output; values are unescaped temporary paths. The same paths are passed
		/// to the R run, read back in AssignOutput and deleted in DeleteFiles.
		/// </summary>
		private readonly Dictionary<string, string> destOutputFilePaths = new Dictionary<string, string>();

		private void InitializeOutputFilePaths(PlotPropertiesBase plotProperties)
		{
			switch (plotProperties.plotType)
			{
				case PlotType.Decomposition:
					AddDecompositionOutputFiles();
					break;

				case PlotType.Autocorrelation:
					AddAutocorrelationOutputFiles();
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

		/// <summary>
		/// Validates without changing the record. With a yearly series, a decomposition plot fails
		/// with the localized no-seasonality message.
		/// </summary>
		protected override RecordObject PostProcessing(object[] obj, RecordObject processed)
		{
			ValidateProperty();
			return processed;
		}

		private void ValidateProperty()
		{
			if (TimeSeriesPlotsModel.PlotProperties.plotType == PlotType.Decomposition)
			{
				ValidationDecompositionProperty();
			}
		}

		private void ValidationDecompositionProperty()
		{
			if (TimeSeriesPlotsModel.TimeFrequencyType == TimeFrequency.Yearly)
			{
				throw new Exception(Localizable.Messages.TimeSeriesSmoothingNoSeasonalityOnYearlyFrequency.Text);
			}
		}

		public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
		{
			if (ProcessInvoked)
			{
				// RecordCount is copied only when records were processed.
				TimeSeriesPlotsModel.PlotProperties.RecordCount = RecordCount;
			}

			var args = new TimeSeriesPlotsRArguments
			{
				SourceFilePath = SourceFilePath,
				OutputFilePaths = destOutputFilePaths
			};

			EndOfInput(args);
			// The plot processor writes its HTML only if AssignOutput fed it at least one record.
			// Its base EndOfInput runs either way.
			TimeSeriesPlotProcessor.EndOfInput(completedPrecedingActions, endOfInputComplete);
		}

		protected override void AssignOutput()
		{
			var outputLayout = TimeSeriesPlotsModel.AddOutputLayoutHeaders(TimeSeriesPlotsModel.Layout);
			int counter = 0;
			foreach (KeyValuePair<string, string> outputFile in destOutputFilePaths)
			{
				var reader = new DelimitedReader(outputLayout, outputFile.Value, Context);
				reader.Open();

				// The first file enumerated gets no StartConsuming here, but every file read
				// through ends with StopConsuming. For example, four decomposition files give
				// three starts and four stops.
				if (counter != 0 && TimeSeriesPlotProcessor.plotHandler.ProcessMultipleFiles)
				{
					TimeSeriesPlotProcessor.StartConsuming();
				}

				try
				{
					while (true)
					{
						var processedRecord = reader.Process();

						if (processedRecord is null)
						{
							break;
						}

						TimeSeriesPlotProcessor.Process(processedRecord);
					}

					// The counter advances only after a file has been read to its end.
					counter++;

					if (TimeSeriesPlotProcessor.plotHandler.ProcessMultipleFiles)
					{
						TimeSeriesPlotProcessor.StopConsuming();
					}
				}
				finally
				{
					// The reader is closed even when processing a record throws.
					reader.Close();
				}
			}

			DeleteFiles();
		}

		/// <summary>
		/// Deletes only the output files that exist. The base DeleteFiles is not called here.
		/// </summary>
		protected override void DeleteFiles()
		{
			foreach (var output in destOutputFilePaths.Values)
			{
				if (System.IO.File.Exists(output))
				{
					FilePath.DeleteFile(output);
				}
			}
		}

		/// <summary>
		/// A null value passes. Any other value that does not parse as a double raises the
		/// localized invalid-field-type exception.
		/// </summary>
		private void ValidateDataType(object[] obj, int index)
		{
			if (obj[index] != null)
			{
				try
				{
					double.Parse(obj[index].ToString());
				}
				catch (Exception ex)
				{
					throw new Exception(Localizable.Messages.TimeSeriesSmoothingInvalidFieldDataType.Text, ex.InnerException);
				}
			}
		}
	}
}
