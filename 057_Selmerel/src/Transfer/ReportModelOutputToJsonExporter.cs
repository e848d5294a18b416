/*
 * Exposes two QA rule functions. One runs a report model's preview dataflow on a source file and
 * returns the last processed record as JSON, or an error message. The other converts a source file
 * to text through a temporary file. The exporter starts the pipeline, polls until the Completed
 * event sets a flag, and keeps state from the other events: the latest record and the last error.
 */
using System;
using System.Threading;
using Selmerel.Core;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	[RuleFunctionClass]
	public static class ReportModelFunctions
	{

		[Function]
		[Category("QA")]
		public static JsonFunctionOutput ExportReportModelResultsToJson(
			string modelFilepath,
			string sourceFilePath
		)
		{
			var reportModelOutputToJsonExporter = new ReportModelOutputToJsonExporter();
			reportModelOutputToJsonExporter
				.ExportReportModelResultsToJson(modelFilepath, sourceFilePath);

			return new JsonFunctionOutput
			{
				OutputJson = reportModelOutputToJsonExporter.OutputJson,
				OutputSchema = reportModelOutputToJsonExporter.OutputSchema,
				OutputError = reportModelOutputToJsonExporter.OutputError,
			};			
		}

		[Function]
		[Category("QA")]
		public static string ExtractTextFromFile(
			string reportModelFilePath,
			string sourceFilePath
		)
		{
			var report = UdDocument.Load(reportModelFilePath, null);
			// A blank source path falls back to the model's own sample file.
			if (string.IsNullOrWhiteSpace(sourceFilePath))
				sourceFilePath = report.SampleFilePath.UncPath;

			var converter = ReportFileConverterFactory.Create(report, sourceFilePath);
			// The converter writes to a temporary file, which is read back whole and then deleted.
			var tempFilePath = TempFileManager.GetTempFileName("pdfConvertedReport");
			converter.Convert(sourceFilePath, tempFilePath);

			var convertedText = System.IO.File.ReadAllText(tempFilePath);
			FilePath.DeleteFile(tempFilePath);
			return convertedText;
		}
	}

	[RuleFunctionClass]
	public class ReportModelOutputToJsonExporter
	{
		public string OutputJson { get; private set; }
		public string OutputSchema { get; private set; }
		public string OutputError { get; private set; }

		DataflowPipelinePreview pipeline;
		ErrorInfo errorInfo;
		bool isCompleted;
		IDataObject record;
		/// <summary>
		/// Errors thrown here end up in OutputError and are not rethrown. A supplied source path
		/// replaces the model's sample file before the dataflow is built. Only the first action is
		/// previewed, capped at 1000 records.
		/// </summary>
		public void ExportReportModelResultsToJson(string modelFilepath, string fileSourcePath)
		{
			try
			{
				var report = UdDocument.Load(modelFilepath, null);
				if (!string.IsNullOrWhiteSpace(fileSourcePath))
					report.SampleFilePath = new FilePath(fileSourcePath, true);
				var dataflow = report.BuildDocument(modelFilepath);
				var settings = new DataPreviewSettings()
				{
					ActionName = dataflow.Actions[0].Name,
					MaxRecordsToProcess = 1000,
				};
				dataflow = dataflow.BuildPreviewDocument(
					dataflow.Actions[0].Name,
					DataPreviewType.StandardPreview,
					false, settings);
				var job = new Job
				{
					IsPreview = true,
					PreviewSettings = settings,
				};
				this.pipeline = new DataflowPipelinePreview(
					dataflow,
					dataflow.Actions[0].Name,
					1000,
					job);
				this.pipeline.ReturnRecord += this.Return_Record;
				this.pipeline.Completed += this.Pipeline_Completed;
				this.pipeline.UnhandledException += this.Pipeline_UnhandledException;
				this.pipeline.Initialize();
				this.pipeline.Start();
				WaitUntilPipelineIsCompleted();
			}
			catch (Exception ex)
			{
				OutputError = ex.Message;
			}
			finally
			{
				pipeline?.Dispose();
			}
		}

		/// <summary>
		/// Checks the flag every 100 ms and returns only after Completed fires. An error reported
		/// by the pipeline takes precedence over the JSON output.
		/// </summary>
		private void WaitUntilPipelineIsCompleted()
		{
			while (!this.isCompleted)
			{
				Thread.Sleep(100);
			}
			pipeline?.Dispose();

			if (errorInfo != null)
			{
				OutputError = errorInfo.Message;
				return;
			}

			var converter = new JsonDataWriter(true, true);
			// record holds whichever record was returned last, since each ReturnRecord event
			// overwrites it.
			OutputJson = converter.Write(record);
		}

		private void Pipeline_UnhandledException(object sender, UnhandledErrorEventArgs e)
		{
			errorInfo = e.ErrorInfo;
		}

		private void Pipeline_Completed(object sender, EventArgs e)
		{
			isCompleted = true;
		}

		private void Return_Record(object sender, ReturnRecordEventArgs e)
		{
			record = e.Processed;
		}
	}

	public class JsonFunctionOutput
	{
		public string OutputJson { get; set; }
		public string OutputSchema { get; set; }
		public string OutputError { get; set; }
	}
}
