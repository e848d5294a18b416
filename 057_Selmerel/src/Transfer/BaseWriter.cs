/*
 * Base for record writers. A record comes in through Process, which checks that the writer is open
 * and may skip a record that already carries errors. It then gives the record the next sequence
 * number, swaps blob keys for their bytes and hands the record to the subclass's Write.
 * Initialization opens the writer and then scans the layout once for blob fields, so the blob pass
 * runs only when some field needs it. Error and warning traces share one counter, so a writer
 * writes at most five detailed entries for both kinds together. Disposing closes a writer that is
 * still open.
 */
using System;
using System.Linq;
using System.Threading;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    public abstract class BaseWriter : AsyncSetProcessorBase, IWriter
    {
        /// <summary>
        /// Shared sequence counter that Process increases atomically. It starts at zero, so the
        /// first record written gets index 1 and the next gets 2, even when records arrive on
        /// several threads.
        /// </summary>
        public int IndexLastWritten;
        
        public bool IsHeaderWritten { get { return _IsHeaderWritten; } }

        public WriterOptions Options { get { return _Options; } set { _Options = value; } } 

        public bool IsOpen { get { return _IsOpen; } }
        
        public ILayout Layout { get { return _Layout; } set { _Layout = value; } }

        /// <summary>
        /// Set in CheckForBlobs when any layout field has the Blob data type; while it is false,
        /// Process skips the blob replacement pass.
        /// </summary>
        private bool hasBlob;

        /// <summary>
        /// Counts detailed traces for errors and warnings together; the one summary entry is
        /// written when it reaches maxErrorTracesToWrite + 1, that is 6.
        /// </summary>
        private int errorTracesWritten;
        private const int maxErrorTracesToWrite = 5;

        protected bool _IsHeaderWritten;
        protected bool _IsOpen;
        protected ILayout _Layout;
        protected readonly object _Locker = new object();
        protected WriterOptions _Options = new WriterOptions();
        
        /// <summary>
        /// The processor name comes from the layout, or is "Name" when no layout is given; options
        /// are stored as passed, and Process tolerates a null Options.
        /// </summary>
        protected BaseWriter(BaseLayout layout, WriterOptions options)
            : base(layout == null ? "Name" : layout.Name)
        {
            _Layout = layout;
            _Options = options;
        }

        /// <summary>
        /// With null options the default WriterOptions from the field initializer stays and no
        /// layout is set; otherwise the layout is taken from the options.
        /// </summary>
        protected BaseWriter(WriterOptions options) : base("Name")
        {
            if (options == null) return;

            _Options = options;
            _Layout = _Options.Layout;
        }

        protected virtual void ProcessHeader()
        {
        }

        public void Process(RecordList records)
        {
            foreach (var record in records)
            {
                Process(record);
            }
        }

        /// <summary>
        /// Walks the record's elements by position and reads each BlobKey into bytes. The bytes are
        /// then stored as a Base64 string when the layout field at the same position is ByteArray,
        /// so record positions must line up with Layout.Fields.
        /// </summary>
        private void ReplaceBlobKeys(RecordObject record)
        {
            for (int i = 0; i < record.Meta.Elements.Count; i++)
            {
                var element = record[i];

                if (element is BlobKey blob)
                {
                    record[i] = ReadBlob(blob);
                    if (record[i] is byte[] && Layout.Fields[i].DataType == DataType.ByteArray)
                    {
                        record[i] = Convert.ToBase64String((byte[])record[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Allocates a buffer of exactly the key's length and fills it from offset 0; a blob store
        /// failure becomes a WriterException with a localized prefix and the original as inner
        /// exception.
        /// </summary>
        private byte[] ReadBlob(BlobKey blobKey)
        {
            try
            {
                var data = new byte[blobKey.Length];
                blobKey.Retrieve(data, 0, blobKey.Length);
                return data;
            }
            catch (BlobKeeperException e)
            {
                throw new WriterException(Localizable.Messages.ErrorReadingImageTemporaryFile.Text + e.Message, e);
            }
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (IsOpen)
                {
                    Close();
                }
            }
            base.Dispose(disposing);
        }

        protected override void OnInitialize()
        {
            Open();
            CheckForBlobs();
        }

        private void CheckForBlobs()
        {
            if (_Layout != null)
            {
                for (int i = 0; i < _Layout.Fields.Count; i++)
                {
                    var field = Layout.Fields[i];
                    if (field.DataType == DataType.Blob)
                    {
                        hasBlob = true;
                        break;
                    }
                }
            }
        }

        
        public override void Process(IDataflowTask task)
        {
            Process(task.Mapped);
        }

        public virtual void Process(RecordObject record)
        {
            // Writing before Open fails here rather than inside the subclass.
            if (!IsOpen)
            {
                throw new WriterException(Localizable.Messages.AttemptToWriteToAnUnopenedWriter_WriterMustBeOpenedFirst.Text);
            }

            // With DoNotProcessRecordsWithErrors set, a record that already has errors is traced,
            // reported as completed unsuccessfully and never given an index. IndexLastWritten
            // therefore counts only records that go on to the write step.
            if (record.HasErrors)
            {
                var wo = Options;
                if (wo != null && wo.DoNotProcessRecordsWithErrors)
                {
                    WriteRecordErrorTrace(record);
                    RaiseTaskCompleted(record, false);
                    return;
                }
            }

            record.RecordIndex = Interlocked.Increment(ref IndexLastWritten);

            if (hasBlob)
            {
                ReplaceBlobKeys(record);
            }

            // Errors that Write adds to the record are traced after the call. A
            // TransferRecordException is traced with its message instead, and in both cases the
            // record is still traced as written below.
            try
            {
                Write(record);
                if (record.HasErrors)
                {
                    WriteRecordErrorTrace(record);
                }
                if (record.HasWarnings)
                {
                    WriteRecordWarningTrace(record);
                }
            }
            catch (TransferRecordException e)
            {
                // Treat exceptions as recoverable errors
                WriteRecordErrorTrace(record, e.Message, e);
            }

            TraceWriter.WriteRecordTrace(TraceEvent.RecordsWritten, Name, record);
        }

        protected virtual void WriteRecordErrorTrace(RecordObject record, string message = null, Exception ex = null)
        {
            // Nothing is reported unless the record has errors or an exception is given.
            if (!record.HasErrors && ex == null) return;

            // The counter rises on every reportable call: calls 1 to 5 write a full entry, call 6
            // writes one summary entry, and later calls write nothing.
            if (++errorTracesWritten <= maxErrorTracesToWrite)
            {
                // Takes the first error, falling back to the first message of any kind.
                var firstError = record.Messages.Errors.FirstOrDefault() ?? record.Messages.FirstOrDefault();
                if (firstError == null && ex == null) return;

                // The explicit message wins, then the first record message, then the exception
                // text, each prefixed with the writer name, e.g. "Writer - bad date".
                message = Name + " - " + (message ?? firstError?.Message ?? ex.Message);

                var info = firstError?.ErrorInfo ?? (ErrorInfo = ex == null ? null : new ErrorInfo(ex));

                var traceItem = new TraceItem
                {
                    ErrorInfo = info,
                    ActionName = Name,
                    Message = message,
                    Severity = TraceSeverity.Error,
                    TraceEvent = TraceEvent.RecordError
                };

                TraceWriter.Write(traceItem);
            }
            else if (errorTracesWritten == maxErrorTracesToWrite + 1)
            {
                var traceItem = new TraceItem
                {
                    ActionName = Name,
                    Message = $"{Name}: Record level errors found. First {maxErrorTracesToWrite} errors were written to trace. Please use Record Level Log transformation to get detailed error information for each record. ",
                    Severity = TraceSeverity.Error,
                    TraceEvent = TraceEvent.RecordError
                };

                TraceWriter.Write(traceItem);
            }
        }

        /// <summary>
        /// Works like WriteRecordErrorTrace but with warning severity. It increments the same
        /// counter, so warnings already traced use up the five detailed entries that errors would
        /// otherwise get, and the other way round.
        /// </summary>
        private void WriteRecordWarningTrace(RecordObject record, string message = null, Exception ex = null)
        {
            if (!record.HasWarnings) return;

            if (++errorTracesWritten <= maxErrorTracesToWrite)
            {
                var firstError = record.Messages.Errors.FirstOrDefault() ?? record.Messages.First();
                message = Name + " - " + (message ?? firstError.Message);

                var info = firstError.ErrorInfo ?? (ErrorInfo = ex == null ? null : new ErrorInfo(ex));

                var traceItem = new TraceItem
                {
                    ErrorInfo = info,
                    ActionName = Name,
                    Message = message,
                    Severity = TraceSeverity.Warning,
                    TraceEvent = TraceEvent.TransferWarning
                };

                TraceWriter.Write(traceItem);
            }
            else if (errorTracesWritten == maxErrorTracesToWrite + 1)
            {
                var traceItem = new TraceItem
                {
                    ActionName = Name,
                    Message = $"{Name}: Record level warnings found. First {maxErrorTracesToWrite} warnings were written to trace. Please use Record Level Log transformation to get detailed warning information for each record. ",
                    Severity = TraceSeverity.Warning,
                    TraceEvent = TraceEvent.TransferWarning
                };

                TraceWriter.Write(traceItem);
            }
        }

        /// <summary>
        /// Subclasses do the actual output; by now Process has checked that the writer is open and
        /// replaced blob keys when the layout has blob fields.
        /// </summary>
        protected abstract void Write(RecordObject record);

        public virtual void WriteHeader()
        {
        }

        public abstract void Open();
        
        public virtual void CompleteWriting()
        {
        }

        /// <summary>
        /// A non-blank format holds the text for true before a '-' and the text for false after it:
        /// with "Yes-No", true gives "Yes" and false gives "No". A null or blank format falls back
        /// to bool.ToString(), giving "True" or "False".
        /// </summary>
        protected string FormatBoolean(bool boolvalue, string format)
        {
            if (format != null && format.Trim().Length > 0)
            {
                var parts = format.Split('-');
                if (boolvalue)
                    return parts[0];
                return parts[1];
            }
            return boolvalue.ToString();
        }

        public virtual void Commit()
        {
        }

        public virtual void Rollback()
        {
        }
    }
}
