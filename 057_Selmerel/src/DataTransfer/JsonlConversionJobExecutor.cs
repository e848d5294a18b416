/*
 * Runs a dataflow in preview mode up to its last action and writes each returned record as a
 * single string field to a delimited output file. ExecuteJobPipeline opens the writer and rebuilds
 * the dataflow as a pipeline-debug preview with a 1000-record setting. It then starts the pipeline
 * and blocks until the pipeline's Completed event fires. Records arrive through ReturnRecord and
 * go straight to the writer. Exceptions and UnhandledException events from either component end up
 * in OutputError, and the finally block releases the writer and pipeline whether or not setup
 * threw.
 */
using System.Diagnostics;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer;

internal class JsonlConversionJobExecutor
{
    private IFlowRuntimeContext _Context;
    private DataflowPipelinePreview _Pipeline;
    private ErrorInfo _ErrorInfo;
    /// <summary>
    /// Set only by Pipeline_Completed and polled by WaitForCompletion.
    /// </summary>
    private bool _IsCompleted;
    private RecordObject _Record;
    private DelimitedWriter _DelimitedWriter;
    public string OutputError { get; private set; }
    private string OutputFilePath { get; set; } = string.Empty;

    public JsonlConversionJobExecutor(IFlowRuntimeContext context, string outputPath)
    {
        _Context = context;
        OutputFilePath = outputPath;
    }

    public void ExecuteJobPipeline(DataflowDocument dataflow)
    {
        try
        {
            // The writer must be open before the pipeline starts, because Return_Record writes to
            // it as soon as records flow.
            ConfigureDelimitedWriter();
            // The preview settings and the preview document both name the last action, so records
            // are taken from the end of the flow.
            var previewSetting = new DataPreviewSettings
            {
                ActionName = dataflow.Actions[dataflow.Actions.Count - 1].Name, MaxRecordsToProcess = 1000
            };

            dataflow = dataflow.BuildPreviewDocument(dataflow.Actions[dataflow.Actions.Count - 1].Name,
                DataPreviewType.PipelineDebug, false, previewSetting);

            Selmerel.Transfer.Server.Job job = new Selmerel.Transfer.Server.Job()
            {
                IsPreview = true, PreviewSettings = previewSetting
            };

            ConfigureAndInitializePipeline(dataflow, job);
        }
        catch (Exception e)
        {
            OutputError = e.Message;
        }
        finally
        {
            // Runs even when setup throws, so a writer opened before a failure is still closed.
            // Either field may still be null here.
            DisposeResources();
        }
    }

    private void ConfigureDelimitedWriter()
    {
        var writerOptions = new DelimitedWriterOptions
        {
            FieldDelimiter = "{}",
            QuoteChar = '\0',
            FirstRowContainsHeaders = false
        };

        var writerLayout = new DelimitedLayout
        {
            WriterOptions = writerOptions
        };

        writerLayout.AddField(new DelimitedLayoutField
        {
            Name = "field_output",
            IsInput = true,
            IsOutput = true,
            DataType = Core.DataType.String // json object
        });

        _DelimitedWriter = new DelimitedWriter(writerLayout, OutputFilePath, writerOptions, _Context);
        _DelimitedWriter.UnhandledException += Writer_UnhandledException;
        _DelimitedWriter.Open();
    }

    private void ConfigureAndInitializePipeline(DataflowDocument dataflow, Selmerel.Transfer.Server.Job Job)
    {
        _Pipeline = new DataflowPipelinePreview(dataflow, dataflow.Actions[dataflow.Actions.Count - 1].Name, 0, Job);

        // Handlers are attached before Initialize and Start so that no record or completion event
        // is raised unobserved.
        _Pipeline.ReturnRecord += Return_Record;
        _Pipeline.Completed += Pipeline_Completed;
        _Pipeline.UnhandledException += Pipeline_UnhandledException;

        _Pipeline.Initialize();
        _Pipeline.Start();

        WaitForCompletion();


    }

    private void WaitForCompletion()
    {
        // Polls every 100 ms. If Completed is never raised, this loop does not return.
        while (!_IsCompleted)
        {
            Thread.Sleep(100);
        }

        if (_ErrorInfo != null)
        {
            // The error, from the pipeline or else from the writer, is reported only after
            // completion.
            OutputError = _ErrorInfo.Message;
        }
    }

    private void DisposeResources()
    {
        _DelimitedWriter?.Close();
        _Pipeline?.Dispose();
    }

    private void Writer_UnhandledException(object sender, UnhandledErrorEventArgs e)
    {
        // An error already recorded is kept, so a pipeline error stored first is not replaced by a
        // writer error.
        _ErrorInfo ??= e.ErrorInfo;
    }

    private void Pipeline_UnhandledException(object sender, UnhandledErrorEventArgs e)
    {
        // Replaces any earlier error, including one from the writer.
        _ErrorInfo = e.ErrorInfo;
    }

    private void Pipeline_Completed(object sender, EventArgs e)
    {
        _IsCompleted = true;
    }

    private void Return_Record(object sender, ReturnRecordEventArgs e)
    {
        // The payload is cast to RecordObject and written at once. _Record only ever holds the
        // latest record.
        _Record = (RecordObject)e.Processed;
        _DelimitedWriter.Process(_Record);
    }
}
