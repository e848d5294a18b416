using System;
using System.Collections.Concurrent;
using System.Text;
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal abstract class FileWriter : FileWriterBase, INotifiesCompletion
    {
        #region Fields (4)

        /// <summary>
        /// The bounded capacity of 5000 makes producers block in Write when the consumer falls
        /// behind.
        /// </summary>
        readonly BlockingCollection<RecordObject> RecordsToWrite
            = new BlockingCollection<RecordObject>(5000);

        private int RecordsSkippedDueToErrors;
        private bool _writingDone;

        #endregion Fields

        #region Constructors

        protected FileWriter(FileLayout layout, string filePath, FileWriterOptions options,
            IFlowRuntimeContext context) : base(layout, filePath, options, context)
        {
        }

        protected FileWriter(FileWriterOptions options, string filePath) : base(options, filePath)
        {
        }

        #endregion Constructors

        #region Properties (3)

        public long Length => StreamWriter.BaseStream.Length;

        public FileLayout Layout { get => _Layout as FileLayout;
            set => _Layout = value; }
        public FileWriterOptions Options { get => _Options as FileWriterOptions; 
            set => _Options = value; }

        #endregion Properties

        #region Protected Methods (1)

        /// <summary>
        /// Headers are written synchronously, before the background consumer starts, so they always
        /// come first in the file.
        /// </summary>
        public override void Open()
        {
            base.Open();

            if (Options.FirstRowContainsHeaders)
                ProcessHeader();

            if (Context.CancellationToken.IsCancellationRequested)
            {
                IsTerminating = true;
                Close();
            }

            CallWithCancelAndException(() => Task.Run(StartConsuming, Context.CancellationToken));
        }

        private void BuilderWriter_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e);
        }

        #endregion Protected Methods

        #region Public Methods (3)

        protected override void Write(RecordObject record)
        {
            try
            {
                // Once terminating, records are dropped silently. A cancellation raised while
                // blocked on a full queue is swallowed as well.
                if (IsTerminating)
                    return;

                RecordsToWrite.Add(record, Context.CancellationToken);
            }
            catch (OperationCanceledException)
            {
            }
        }

        private void StartConsuming()
        {
            try
            {
                foreach (var record in RecordsToWrite.GetConsumingEnumerable(Context.CancellationToken))
                {
                    // Records with errors are skipped before their text is built, so the counting
                    // branch below is not reached by them.
                    if (record.HasErrors && Options.DoNotProcessRecordsWithErrors)
                        continue;

                    var recordText = GetText(record);

                    if (record.HasErrors && Options.DoNotProcessRecordsWithErrors)
                    {
                        RecordsSkippedDueToErrors++;
                        if (RecordsSkippedDueToErrors <= 5)
                        {
                            TraceWriter.WriteTrace(
                                Selmerel.Core.TraceEvent.Generic,
                                Selmerel.Core.TraceSeverity.Warning,
                                Name,
                                string.Format(Selmerel.Localization.Localizable.Messages.WriterSkippedRecordDueToErrors_P0.Text, record.Messages.GetErrorMessage()));
                        }
                    }
                    else
                    {
                        Write(recordText);
                    }
                    
                    RaiseTaskCompleted(record, false);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
            finally
            {
                // Set in every outcome, including cancellation and failure, so
                // WaitForWritingToComplete can return.
                _writingDone = true;
            }
        }

        public abstract void GetRecordText(RecordObject record, StringBuilder sb);

        private void Write(string recordText)
        {
            StreamWriter.Write(recordText);
        }

        private void FlushToStream()
        {
        }

        private string GetText(RecordObject obj)
        {
            var sb = new StringBuilder();
            GetRecordText(obj, sb);
            return sb.ToString();
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            base.EndOfInput(completedPrecedingActions, endOfInputComplete);

            try
            {
                try
                {
                    CompleteAdding();
                }
                catch (OperationCanceledException)
                {
                }

                WaitForWritingToComplete();
            }
            finally
            {
                RaiseCompleted();
            }
        }

        private void CompleteAdding()
        {
            if (!RecordsToWrite.IsAddingCompleted)
                CallWithCancelAndException(() => RecordsToWrite.CompleteAdding());
        }

        private void WaitForWritingToComplete()
        {
            // Polls every 100 ms until the consumer finishes or cancellation is requested.
            while (!_writingDone && !Context.CancellationToken.IsCancellationRequested)
                Task.Delay(100).Wait();
        }

        protected override void OnClose()
        {
            CompleteAdding();
            WaitForWritingToComplete();
            FlushToStream();

            if (RecordsSkippedDueToErrors > 0)
            {
                TraceWriter.WriteTrace(TraceEvent.WriterSkippedRecordsDueToErrors, TraceSeverity.Warning, Name, string.Format(Selmerel.Localization.Localizable.Messages.WriterSkippedP0RecordsDueToErrors.Text, RecordsSkippedDueToErrors));
            }

            base.OnClose();

            // Only a file this writer created is deleted on termination. A file opened for append
            // that already existed is kept.
            if (IsTerminating && FileCreatedByThisWriter)
            {
                try
                {
                    Selmerel.Core.FilePath.DeleteFile(FilePath, null);
                    if (Options.WriteTraceEntries)
                    {
                        TraceWriter.WriteJobTrace(string.Format(Selmerel.Localization.Localizable.Messages.WriterTerminated_OutputFileP0WasDeleted.Text, FilePath), TraceSeverity.Warning, TraceEvent.Output);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion Public Methods
    }
}
