/*
 * Streams dataflow records into a delimited source file, then runs an R script over that file once
 * input ends. OnInitialize opens the writer. Process validates each mapped record, runs the
 * PreProcessing and PostProcessing hooks, and writes the values as text. EndOfInput(args) writes
 * the aggregate row, closes the file, builds the R arguments, runs the script through RExecuter
 * and lets subclasses read results in AssignOutput. OnClose and OnTerminate both delete the
 * temporary files and the source file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
    internal class RScriptProcessor : StatsProcessor
    {
        protected readonly string SourceFilePath;

        protected readonly DataflowItemDataMultiGroupTransformation AnalyticsModel;

        /// <summary>
        /// Nothing in this class assigns the executer; it has to be set before EndOfInput(args)
        /// runs the script.
        /// </summary>
        protected RExecuterBase RExecuter;
        
        protected Dictionary<string, string> OutputFiles { get; } = new();

        protected RScriptProcessor(DataflowRuntimeContext context, DataflowItemDataMultiGroupTransformation analyticsModel, string sourceFileName)
            : base(context, analyticsModel)
        {
            AnalyticsModel = analyticsModel;
            SourceFilePath = sourceFileName.UnEscapeString();
            // Subclasses that track repeated or all-zero values start with both flags true and no
            // previous value before any record arrives.
            if (this is IChecksForSameValues checkableObject)
            {
                checkableObject.SameValues = true;
                checkableObject.AllZeros = true;
                checkableObject.PreviousValue = null;
            }
        }

        private DelimitedWriter _writer;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The cast requires the model to implement ISupportsAnalytics, and the file layout is
            // the model's layout as modified through that interface. Writer errors are forwarded
            // through RaiseUnhandledException, and the writer must be opened here because Process
            // writes to it.
            _writer = new DelimitedWriter(((ISupportsAnalytics)AnalyticsModel).GetModifiedLayout(AnalyticsModel.Layout), SourceFilePath, 
                    new DelimitedWriterOptions { WriteTraceEntries = JaldaLinContext.IsQaOrDebugOrInstrumentationOn }, Context);
            _writer.UnhandledException += Writer_UnhandledException;
            _writer.Open();
        }
        
        /// <summary>
        /// When true, the null and infinity checks are skipped, except for correlation models left
        /// at the default null treatment.
        /// </summary>
        protected virtual bool AllowsNulls => false;

        /// <summary>
        /// Overridden to name temporary files removed on close or terminate; the default yields a
        /// single null entry.
        /// </summary>
        protected virtual IEnumerable<string> FilesToDelete => new string[1];

        private void Writer_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e);
        }

        public override void Process(IDataflowTask task)
        {
            base.Process(task);
            
            // Takes the referenced record for this task's map group and maps it before defaults
            // are filled in.
            var srecord = (RecordObject)task.Mapped.Referenced[task.MapGroupIndex];

            var record = Processor.Process(srecord);
            AssignDefaultValues(record);
            var processedRow = record.GetValues().ToArray();

            // Values are paired with Layout.Fields by position, so the processed row must list
            // fields in layout order; only included fields are checked.
            if (AllowsNulls == false || (AnalyticsModel is DataflowItemDataCorrelationAnalysis analysisModel && analysisModel.TreatmentOfNull == default(TreatmentOfNull)))
            {
                var index = 0;
                foreach (var item in processedRow)
                {
                    var fieldName = AnalyticsModel.Layout.Fields[index];
                    if (fieldName.IsIncluded)
                        CheckNullOrInfinity(item, fieldName.Name, fieldName.DataType);
                    index += 1;
                }
            }

            // A false proceed drops the record: it is neither written nor counted.
            record = PreProcessing(record, out var proceed);
            if (!proceed) return;
            processedRow = record.GetValues().ToArray();
            record = PostProcessing(processedRow, record);
            
            processedRow = record.GetValues().ToArray();
            // Every value is written as text; null values stay null instead of becoming empty
            // strings.
            record.SetValues(processedRow.Select(x =>
                    x?.ToString()?.UnEscapeString())
                .ToArray());

            _writer.Process(record);
            RecordCount++;
        }

        /// <summary>
        /// The catch also traps the two CPExceptions thrown here. Every failure therefore leaves as
        /// a new CPException with the same message, carrying the caught exception's InnerException,
        /// which is null for those two.
        /// </summary>
        private void CheckNullOrInfinity(object item, string fieldName, DataType fieldType)
        {
            try
            {
                // For numeric fields the text "∞" is rejected as well as null; whitespace-only
                // text is rejected for any type.
                if (item is null || (fieldType.IsNumeric() && item.ToString() == "∞"))
                    throw new CPException(string.Format(Messages.InvalidOrNullValues.Text, AnalyticsModel.Name, fieldName));

                if (IsFieldEmpty(item))
                    throw new CPException(string.Format(Messages.InvalidOrNullValues.Text, AnalyticsModel.Name, fieldName));
            }
            catch (Exception ex)
            {
                throw new CPException(string.Format(Messages.InvalidOrNullValues.Text, AnalyticsModel.Name, fieldName), ex.InnerException);
            }
        }

        private bool IsFieldEmpty(object item) => string.IsNullOrEmpty(item.ToString()) || string.IsNullOrWhiteSpace(item.ToString());

        protected void EndOfInput(RArgumentsBase args)
        {
            // The base call reports whether the result set is empty; when it isn't, the aggregate
            // record goes through the same PostProcessing hook and is written as one more row.
            var emptyRs = EndOfInput();
            if (!emptyRs)
            {
                var aggObject = GetAggregateObject();
                var processedRow = aggObject.GetValues().ToArray();
                var result = PostProcessing(processedRow, aggObject);

                _writer.Process(result);
                RecordCount++;
            }

            // The writer is closed first so the source file is complete before R reads it.
            _writer.Close();
            
            // If ErrorHandler throws, the temp file is not deleted, AssignOutput is skipped and
            // RaiseCompleted is not reached here; DeleteFiles on close or terminate still removes
            // the listed files.
            if (ProcessInvoked)
            {
                args.CreateArguments(AnalyticsModel);
                RExecuter.RunRScript(args);
                args.DeleteTempFile();
                AssignOutput();
            }

            RaiseCompleted();
        }

        public void CallRaiseTaskCompleted(RecordObject record)
        {
            RaiseTaskCompleted(record, false);
        }

        protected virtual void AssignOutput()
        {
        }
        
        protected virtual void AssignOutput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
        }

        /// <summary>
        /// Applied both to each row and to the aggregate row; the default returns the record
        /// unchanged.
        /// </summary>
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
        /// Each delete is guarded by an existence check, so when this runs from both OnTerminate
        /// and OnClose the second call finds nothing left.
        /// </summary>
        protected virtual void DeleteFiles()
        {
            DeleteTempFiles();
            if (FilePath.FileExists(SourceFilePath))
            {
                FilePath.DeleteFile(SourceFilePath);
            }
        }

        private void DeleteTempFiles()
        {
            foreach (var filePath in FilesToDelete)
            {
                if (FilePath.FileExists(filePath))
                {
                    FilePath.DeleteFile(filePath);
                }
            }
        }
    }
}
