/*
 * Supplies the shared machinery for log writers: it holds the log options, source and destination
 * layouts and mapper, and decides for each record whether it qualifies for the configured log
 * level. On initialize it creates the log directory for local paths, opens a write stream through
 * CreateWriteStream, wraps it in Writer and then calls OnOpen so subclasses can write their
 * header. OnClose closes Writer, and OnTerminate and Dispose both route through Close. Subclasses
 * lock on _Locker around their use of Writer.
 */
using System;
using System.IO;

using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Log
{
    internal abstract class LogWriterBase : ProcessorBase
    {
        private string _CurrentTempFileName = string.Empty;
        protected LogOptions _LogOptions;
        /// <summary>
        /// Shared with subclasses, which lock on it whenever they touch Writer.
        /// </summary>
        protected object _Locker = new object();
        protected ILayout Destination;
        protected RecordMapperBase Mapper;
        protected ILayout Source;

        /// <summary>
        /// Used when the layouts and mapper are known.
        /// </summary>
        protected LogWriterBase(LogOptions logOptions, BaseLayout source, BaseLayout destination,
            RecordMapperBase mapper)
        {
            _LogOptions = logOptions;
            Source = source;
            Destination = destination;
            Mapper = mapper;
        }

        /// <summary>
        /// Builds LogOptions from only a path and a statistics type and leaves Source, Destination
        /// and Mapper unset.
        /// </summary>
        protected LogWriterBase(FieldLevelStatisticsType statisticsType, string filePath)
        {
            LogOptions = new LogOptions
                         {
                             FilePath = new FilePath { Path = filePath }, FieldLevelStatistics = statisticsType
                         };
        }

        public LogOptions LogOptions
        {
            get => _LogOptions;
            set => _LogOptions = value;
        }

        /// <summary>
        /// Stays null until OnInitialize has opened the stream, so readers of this property must
        /// allow for null.
        /// </summary>
        public StreamWriter Writer { get; private set; }

        public virtual void ProcessRecord(TransferTask task)
        {
        }

        /// <summary>
        /// A task with no destination records is judged on its source records; otherwise only the
        /// destination records count. For example, 0 destination and 3 source records means the 3
        /// source records decide.
        /// </summary>
        protected bool IsToBeLogged(TransferTask task)
        {
            if (task.Destination.Count == 0)
                return IsToBeLogged(task.Source);

            return IsToBeLogged(task.Destination);
        }

        /// <summary>
        /// Returns true at the first record that qualifies; an empty list yields false.
        /// </summary>
        private bool IsToBeLogged(RecordList recordList)
        {
            foreach (var record in recordList)
            {
                var returnVal = IsToBeLogged(record);
                if (returnVal)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// All logs everything, and the Success and Skipped levels return true for any record here.
        /// ErrorsAndWarnings, Error and Warnings inspect the record and its nested source records.
        /// Any other level, such as Off, yields false.
        /// </summary>
        protected bool IsToBeLogged(RecordObject record)
        {
            return _LogOptions.LogLevel == LogLevelType.All ||
                   _LogOptions.LogLevel == LogLevelType.ErrorsAndWarnings && IsErrorAndWarning(record) ||
                   _LogOptions.LogLevel == LogLevelType.Error && IsError(record) ||
                   _LogOptions.LogLevel == LogLevelType.Warnings && IsWarning(record) ||
                   _LogOptions.LogLevel == LogLevelType.Success || _LogOptions.LogLevel == LogLevelType.Skipped;
        }

        /// <summary>
        /// Walks SourceRecords recursively, so a clean record still qualifies when any nested
        /// source record has a warning or an error.
        /// </summary>
        private bool IsErrorAndWarning(RecordObject record)
        {
            if (record.HasWarnings || record.HasErrors)
                return true;

            foreach (var nestedRecord in record.SourceRecords)
            {
                if (IsErrorAndWarning(nestedRecord))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// An error counts only when the record is not skipped. IsSkipped also looks at nested
        /// records, so errors here are ignored if any descendant was skipped, although the
        /// descendants are still checked on their own.
        /// </summary>
        private bool IsError(RecordObject record)
        {
            if (record.HasErrors && !IsSkipped(record))
                return true;

            foreach (var nestedRecord in record.SourceRecords)
            {
                if (IsError(nestedRecord))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// A warning counts only when the record does not also qualify as an error or as skipped.
        /// Both checks recurse, so a warning record with an erroring descendant fails this first
        /// test.
        /// </summary>
        private bool IsWarning(RecordObject record)
        {
            if (record.HasWarnings && !IsError(record) && !IsSkipped(record))
                return true;

            foreach (var nestedRecord in record.SourceRecords)
            {
                if (IsWarning(nestedRecord))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// A record counts as skipped when its database action is a skip or a rejection, or when
        /// its status shows a failed save, identity condition or destination filter. The result is
        /// true if this holds for the record or for any nested source record.
        /// </summary>
        private bool IsSkipped(RecordObject record)
        {
            var isSkipped = record.DatabaseAction == DatabaseAction.Skipped ||
                            record.DatabaseAction == DatabaseAction.SkippedDatabaseRecordIdentical ||
                            record.DatabaseAction == DatabaseAction.Rejected;
            if (!isSkipped)
                isSkipped = record.RecordStatus == RecordStatus.DatabaseSaveFailed ||
                            record.RecordStatus == RecordStatus.DatabaseIdentityConditionFailed ||
                            record.RecordStatus == RecordStatus.DestinationFilterFailed;

            if (isSkipped)
                return true;

            foreach (var nestedRecord in record.SourceRecords)
            {
                if (IsSkipped(nestedRecord))
                    return true;
            }

            return false;
        }

        protected override void OnInitialize()
        {
            try
            {
                // Directory creation applies only to local paths; cloud paths go straight to
                // CreateWriteStream.
                if (!CloudPath.IsCloudPath(LogOptions.LogFilePath))
                {
                    FilePath.CreateDirectory(FilePath.GetDirectoryName(LogOptions.LogFilePath, true));
                }

                // With no Context, a null document context is passed on.
                Stream stream = CreateWriteStream(_LogOptions.LogFilePath, Context?.DocumentContext);
                Writer = new StreamWriter(stream);
                OnOpen();
            }
            catch (Exception XEx)
            {
                // Any failure here, including one raised by a subclass header in OnOpen, surfaces
                // as a TransferException with the localized message.
                throw new TransferException(string.Format(Messages.ErrorOpeningLogFile_P0.Text, XEx.Message), XEx);
            }
        }

        protected virtual void OnOpen()
        {
        }

        protected override void OnClose()
        {
            try
            {
                // Writer is null if initialization never succeeded. Errors during closing are
                // reported through RaiseUnhandledException rather than thrown, so shutdown carries
                // on.
                Writer?.Close();
            }
            catch (Exception XEx)
            {
                RaiseUnhandledException(XEx);
            }
        }

        protected override void OnTerminate()
        {
            // Closes the writer before the base terminate logic runs.
            Close();
            base.OnTerminate();
        }

        protected override void Dispose(bool disposing)
        {
            // Only an explicit dispose closes the writer; the finalizer path leaves it to the base
            // class.
            if (disposing)
            {
                Close();
            }

            base.Dispose(disposing);
        }
    }
}
