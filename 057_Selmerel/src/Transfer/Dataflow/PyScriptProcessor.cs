/*
 * Base dataflow processor for Python analytics steps. Process writes each incoming record to a
 * delimited source file, applying default values and the pre- and post-processing hooks.
 * EndOfInput may add an aggregate record, closes the writer, runs the script through PyExecuter,
 * and then lets the subclass read the outputs. The source file and temp files are deleted on both
 * close and terminate.
 */
using Selmerel.Core;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Selmerel.Transfer.Dataflow
{
    using Core;
    using RulesEngine;

    internal class PyScriptProcessor : StatsProcessor
    {
        protected readonly string SourceFilePath;
        protected readonly DataflowItemDataMultiGroupTransformation AnalyticsModel;
        protected PyExecuterBase PyExecuter;
        protected Dictionary<string, string> OutputFiles { get; } = new();
        private DelimitedWriter _writer;

        /// <summary>
        /// The source file name is unescaped once here, and the writer, the existence check and the
        /// delete all use that form.
        /// </summary>
        protected PyScriptProcessor(DataflowRuntimeContext context, DataflowItemDataAnalytics analyticsModel, string sourceFileName)
            : base(context, analyticsModel)
        {
            AnalyticsModel = analyticsModel;
            SourceFilePath = sourceFileName.UnEscapeString();
        }



        protected override void OnInitialize()
        {
            base.OnInitialize();

            // AnalyticsModel must implement ISupportsAnalytics, or the cast throws. The writer
            // uses the model's modified layout, so the file columns match what the script expects.
            _writer = new DelimitedWriter(((ISupportsAnalytics)AnalyticsModel).GetModifiedLayout(AnalyticsModel.Layout),
                SourceFilePath, new DelimitedWriterOptions
                {
                    WriteTraceEntries = JaldaLinContext.IsQaOrDebugOrInstrumentationOn
                }, Context);
            _writer.UnhandledException += Writer_UnhandledException;
            _writer.Open();

        }

        protected virtual bool AllowsNulls => false;

        protected virtual IEnumerable<string> FilesToDelete => new string[1];

        private void Writer_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e);
        }

        public override void Process(IDataflowTask task)
        {
            base.Process(task);
            // The record at MapGroupIndex goes through the mapping processor before any defaults
            // or hooks run.
            var mapped = Processor.Process((RecordObject)task.Mapped.Referenced[task.MapGroupIndex]);

            AssignDefaultValues(mapped);
            // Values are captured after defaults are applied but before PreProcessing.
            // PostProcessing therefore receives values as they were before preprocessing changed
            // the record.
            var values = mapped.GetValues().ToArray();

            mapped = PreProcessing(mapped, out var processRecord);

            // A record that PreProcessing rejects is neither written nor counted in RecordCount.
            if (!processRecord)
            {
                return;
            }

            mapped = PostProcessing(values, mapped);

            _writer.Process(mapped);
            RecordCount++;
        }

        protected void EndOfInput(PyArgumentsBase args)
        {
            // When the base EndOfInput returns false, a single aggregate record is written and
            // counted in place of the per-record output.
            var eoiComplete = EndOfInput();

            if (!eoiComplete)
            {

                var aggregate = GetAggregateObject();

                var values = aggregate.GetValues().ToArray();
                var processed = PostProcessing(values, aggregate);
                _writer.Process(processed);
                RecordCount++;
            }

            // The writer is closed before the script runs so the source file is complete on disk.
            _writer.Close();

            // The script runs, and outputs are assigned, only when processing was invoked.
            // Completion is raised in either case.
            if (ProcessInvoked)
            {
                args.CreateArguments(AnalyticsModel);
                PyExecuter.RunPyScript(args);
                AssignOutput();
            }

            RaiseCompleted();
        }

        public void CallRaiseTaskCompleted(RecordObject record)
        {
            RaiseTaskCompleted(record, false);
        }

        protected virtual void AssignOutput()
        { }

        protected virtual void AssignOutput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        { }

        protected virtual RecordObject PostProcessing(object[] obj, RecordObject processed)
        {
            return processed;
        }

        protected override void OnTerminate()
        {
            DeleteFiles();

            base.OnTerminate();
        }

        protected override void OnClose()
        {
            DeleteFiles();

            base.OnClose();
        }

        /// <summary>
        /// Called from both OnTerminate and OnClose. The existence checks make a second call
        /// harmless once the files are gone.
        /// </summary>
        protected virtual void DeleteFiles()
        {
            DeleteTempFiles();

            if (File.Exists(SourceFilePath))
            {
                FilePath.DeleteFile(SourceFilePath);
            }
        }

        private void DeleteTempFiles()
        {
            foreach (var file in FilesToDelete)
            {
                if (FilePath.FileExists(file))
                {
                    FilePath.DeleteFile(file);
                }
            }
        }
    }
}
