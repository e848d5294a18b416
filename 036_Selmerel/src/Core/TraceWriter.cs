/*
 * Trace writers filter trace events by level and emit TraceItem records. The abstract base builds
 * a TraceItem in each Write helper and passes it to the abstract Write; most helpers first ask
 * ShouldWrite and return early when it refuses. Subclasses decide where items go: TraceWriterImp
 * forwards them to the host's job trace writer, TraceWriterFile buffers them in memory and saves
 * them as XML on close, and NullTraceWriter refuses and discards everything. Error details can
 * also be saved to a file, with a temp-directory copy as the fallback when that write fails.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    [DebuggerDisplay("{GetType().Name} {Name}")]
    public abstract class TraceWriter : Processor
    {
        /// <summary>
        /// Starts as true; ShouldWrite requires it in addition to the level check.
        /// </summary>
        private bool TraceOn = true;

        public const string STR_TraceFile = "TraceFile";

        protected const string STR_Level = "Level";

        /// <summary>
        /// Excluded from XML serialization; used to turn paths into client-visible form and, in
        /// TraceWriterImp, as the destination for items.
        /// </summary>
        [XmlIgnore]
        public IServerComponentHost Host;

        public FileTraceLevel TraceLevel;

        public string FilePath { get; init; }
        /// <summary>
        /// Leaves Name and TraceLevel at their defaults; TraceWriterImp and NullTraceWriter are
        /// built through this constructor.
        /// </summary>
        internal TraceWriter()
        {
        }

        protected TraceWriter(string name, FileTraceLevel level)
        {
            Name = name;
            TraceLevel = level;
        }

        /// <summary>
        /// An event passes only if tracing is on and TraceEventMethods accepts it for this writer's
        /// TraceLevel; NullTraceWriter overrides this to refuse every event.
        /// </summary>
        public virtual bool ShouldWrite(TraceEvent traceEvent)
        {
            return TraceOn && TraceEventMethods.IsOkForTraceLevel(traceEvent, TraceLevel);
        }

        public abstract void Write(TraceItem item);

        /// <summary>
        /// Shared writer whose ShouldWrite is false, so every gated helper returns before building
        /// an item.
        /// </summary>
        public static readonly NullTraceWriter Null = new NullTraceWriter();

        /// <summary>
        /// Calls to this method are dropped from builds that do not define the DEBUG symbol.
        /// </summary>
        [Conditional("DEBUG")]
        public void WriteDebugTrace(string message)
        {
        }

        /// <summary>
        /// The SQL statement comes from errorInfo; with a null errorInfo SqlStatement stays null
        /// while AdditionalInfoType is still SqlStatement.
        /// </summary>
        public void WriteRecordTrace(TraceEvent traceEvent, string actionName, IDataObject record, ErrorInfo errorInfo = null)
        {
            if (!ShouldWrite(traceEvent))
                return;

            TraceItem item = new(traceEvent)
            {
                ActionName = actionName,
                RecordText = "NotImplementedYet",
                ErrorInfo = errorInfo,
                AdditionalInfoType = AdditionalInfoType.SqlStatement,
                SqlStatement = errorInfo?.GetSqlStatement()
            };
            Write(item);
        }

        /// <summary>
        /// The format is expanded only after the level check passes, so a malformed format throws
        /// FormatException only when the event would be written.
        /// </summary>
        public void WriteRecordTrace(TraceEvent traceEvent, string actionName, string format, params object[] values)
        {
            if (!ShouldWrite(traceEvent))
                return;

            TraceItem item = new(traceEvent)
            {
                ActionName = actionName,
                Message = string.Format(format, values)
            };
            Write(item);
        }

        public void WriteTrace(TraceEvent traceEvent = TraceEvent.None, TraceSeverity severity = TraceSeverity.Info, string actionName = null, string message = null, ErrorInfo errorInfo = null)
        {
            // The trace event was not something that the caller decided.
            if (traceEvent == TraceEvent.None)
            {
                // Example: WriteTrace(message: "x") is traced as JobGeneral, while adding
                // actionName "Load" makes it ActionGeneral.
                traceEvent = actionName == null ? TraceEvent.JobGeneral : TraceEvent.ActionGeneral;
            }

            if (!ShouldWrite(traceEvent))
                return;

            TraceItem item = new(traceEvent) { Message = message, Severity = severity, ErrorInfo = errorInfo, ActionName = actionName };
            Write(item);
        }

        /// <summary>
        /// The level check always uses JobGeneral, not the traceEvent argument, so an item with
        /// another event is written whenever JobGeneral passes.
        /// </summary>
        public void WriteJobTrace(string message, TraceSeverity severity, TraceEvent traceEvent = TraceEvent.JobGeneral, ErrorInfo errorInfo = null, string actionName = null)
        {
            if (!ShouldWrite(TraceEvent.JobGeneral))
                return;

            TraceItem item = new()
            {
                Message = message,
                Severity = severity,
                TraceEvent = traceEvent,
                ErrorInfo = errorInfo,
                ActionName = actionName
            };
            Write(item);
        }

        public void WriteJobTrace(TraceEvent traceEvent, string message, string actionName = null)
        {
            if (!ShouldWrite(traceEvent))
                return;

            TraceItem item = new(traceEvent)
            {
                TraceEvent = traceEvent,
                Message = message,
                ActionName = actionName
            };
            Write(item);
        }

        /// <summary>
        /// The event is fixed to JobGeneral and the severity to Error, whatever the error holds.
        /// </summary>
        public void WriteJobTrace(ErrorInfo errorInfo)
        {
            TraceEvent traceEvent = TraceEvent.JobGeneral;
            if (!ShouldWrite(traceEvent))
                return;

            TraceItem item = new(traceEvent) { TraceEvent = traceEvent, ErrorInfo = errorInfo, Severity = TraceSeverity.Error };
            Write(item);
        }

        /// <summary>
        /// Attaches the SQL text and marks the extra information as a SQL statement.
        /// </summary>
        public void WriteJobTraceSql(TraceEvent traceEvent, string message, string sql)
        {
            if (!ShouldWrite(traceEvent))
                return;

            TraceItem item = new(traceEvent)
            {
                TraceEvent = traceEvent,
                Message = message,
                AdditionalInfoType = AdditionalInfoType.SqlStatement,
                SqlStatement = sql
            };
            Write(item);
        }

        /// <summary>
        /// Sets the request body but leaves AdditionalInfoType at its default.
        /// </summary>
        public void WriteJobTraceRestRequest(TraceEvent traceEvent, string message, string bodyText)
        {
           if (!ShouldWrite(traceEvent))
                return;

            TraceItem item = new(traceEvent)
            {
                TraceEvent = traceEvent,
                Message = message,
                RestRequestBody = bodyText
            };
            Write(item);
        }

        public void WriteActionTrace(TraceEvent traceEvent, string actionName, string format, params object[] values)
        {
            if (!ShouldWrite(traceEvent))
                return;

            TraceItem item = new(traceEvent)
            {
                ActionName = actionName,
                Message = string.Format(format, values)
            };
            Write(item);
        }

        public void WriteActionTraceSql(TraceEvent traceEvent, string actionName, string sql, string message = null)
        {
            if (!ShouldWrite(traceEvent))
                return;

            TraceItem item = new(traceEvent)
            {
                ActionName = actionName,
                AdditionalInfoType = AdditionalInfoType.SqlStatement,
                SqlStatement = sql,
                Message = message
            };
            Write(item);
        }

        public void WriteActionTrace(TraceEvent traceEvent, string actionName)
        {
            if (!ShouldWrite(traceEvent))
                return;

            TraceItem item = new(traceEvent)
            {
                ActionName = actionName
            };
            Write(item);
        }

        /// <summary>
        /// Wraps the exception in an ErrorInfo; the called overload repeats the level check before
        /// building the item.
        /// </summary>
        public void WriteActionTrace(TraceEvent traceEvent, String actionName, Exception ex)
        {
            if (!ShouldWrite(traceEvent))
                return;

            WriteActionTrace(traceEvent, actionName, new ErrorInfo(ex));
        }

        /// <summary>
        /// errorInfo must not be null, because its Message and AdditionalData are read;
        /// AdditionalData is recorded as the SQL statement and the severity is forced to Error.
        /// </summary>
        public void WriteActionTrace(TraceEvent traceEvent, string actionName, ErrorInfo errorInfo)
        {
            if (!ShouldWrite(traceEvent))
                return;

            TraceItem item = new(traceEvent)
            {
                ActionName = actionName,
                ErrorInfo = errorInfo,
                Message = errorInfo.Message,
                AdditionalInfoType = AdditionalInfoType.SqlStatement,
                SqlStatement = errorInfo.AdditionalData,
                Severity = TraceSeverity.Error
            };
            Write(item);
        }

        public void WriteTraceWithFilePath(TraceEvent traceEvent, string description, string filePath)
        {
            // The path is converted for client traces through Host; a null result makes
            // WriteTraceWithUri drop the trace.
            string safeForClientFilePath = Selmerel.Core.FilePath.ToClientTrace(Host, filePath);
            WriteTraceWithUri(traceEvent, description, safeForClientFilePath);
        }

        /// <summary>
        /// Does not call ShouldWrite, so any non-null uri reaches Write; only a null uri is
        /// skipped. The message ends with CRLF.
        /// </summary>
        public void WriteTraceWithUri(TraceEvent traceEvent, string description, string uri)
        {
            if (uri == null)
            {
                return;
            }
            string message = $"{description} {uri}\r\n";
            TraceItem traceItem = new()
            {
                Message = message,
                TraceEvent = traceEvent,
                Severity = TraceSeverity.Info
            };
            Write(traceItem);
        }
      
        public void WriteErrorFileAndTrace(ErrorInfo info, string filePath)
        {
            // Serializes the error once so the same text can be written to the temp directory if
            // writing to filePath throws.
            string text = XmlConverter.ClassObjectToXml(info, null, null);
            try
            {
               Selmerel.Core.FilePath.WriteAllText( filePath, text, null );
                string outFileMsg = string.Format(Localizable.Messages.ErrorInformationWrittenToP0rn.Text, Selmerel.Core.FilePath.ToClientTrace(Host, filePath));
                WriteJobTrace( outFileMsg, TraceSeverity.Error );
            }
            catch (Exception ex)
            {
                WriteJobTrace(string.Format(Localizable.Messages.CouldNotWriteErrorFileToStagingPathP0_P1.Text, filePath, ex.Message), TraceSeverity.Error);
                // On failure the error text goes to the temp directory instead of being lost.
                WriteToTempPath(filePath, ex, text);
            }
        }

        private void WriteToTempPath(string filePath, Exception ex, string text)
        {
            // The new path joins the temp directory with the file name of the original path, so
            // only the directory changes.
            string newFilePath = Selmerel.Core.FilePath.Combine(TempFileManager.GetTempPath(), Selmerel.Core.FilePath.GetFileName(filePath));
            try
            {
                Selmerel.Core.FilePath.WriteAllText(newFilePath, text, null);
                newFilePath = Selmerel.Core.FilePath.ToClientTrace(Host, newFilePath);
                string outFileMsg = string.Format(Localizable.Messages.ErrorInformationWrittenToP0rn.Text, newFilePath);
                WriteJobTrace(outFileMsg, TraceSeverity.Info);
            }
            catch (Exception)
            {
                // Reports the message of the first exception, from the staging-path write,
                // together with the temp path.
                WriteJobTrace(string.Format(Localizable.Messages.CouldNotWriteErrorFileToTempPathP0_P1.Text, newFilePath, ex.Message), TraceSeverity.Error);
            }
        }
    }

    /// <summary>
    /// Forwards each item to the host's JobTraceWriter after stamping the server name on it.
    /// </summary>
    public class TraceWriterImp : TraceWriter
    {
        public TraceWriterImp(IServerComponentHost host)
        {
            Host = host;
        }

        public override void Write(TraceItem item)
        {
            // The server name falls back to the machine name when there is no host, but without a
            // host the item is then dropped.
            item.ServerName = Host?.Name ?? Environment.MachineName;
            if (Host == null)
                return;

            Host.JobTraceWriter.Write(item);
        }
    }

    /// <summary>
    /// Collects items in memory from initialization to close, then writes the whole list to
    /// FilePath as XML in one go.
    /// </summary>
    public class TraceWriterFile : TraceWriter
    {
        private TraceFile _TraceFile;

        public TraceWriterFile(string name, string filePath, FileTraceLevel level)
            : base(name, level)
        {
            FilePath = filePath;
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");
        }

        /// <summary>
        /// Write must not run before this, since _TraceFile is created here and Write dereferences
        /// it.
        /// </summary>
        protected override void OnInitialize()
        {
            _TraceFile = new TraceFile
            {
                TraceItems = new TraceItemList()
            };
        }

        public override void Write(TraceItem item)
        {
            _TraceFile.TraceItems.Add(item);
        }

        /// <summary>
        /// Nothing reaches disk before close; every collected item is saved here.
        /// </summary>
        protected override void OnClose()
        {
            XmlConverter.ClassObjectToXmlFile(_TraceFile, FilePath);
        }

        /// <summary>
        /// Terminating closes the writer, so buffered items are still saved.
        /// </summary>
        protected override void OnTerminate()
        {
            Close();
        }
    }

    /// <summary>
    /// Root object serialized by TraceWriterFile; Level is never set in this code and keeps its
    /// default.
    /// </summary>
    [Serializable]
    public class TraceFile
    {
        public string Level { get; set; }

        public TraceItemList TraceItems { get; set; }
    }

    /// <summary>
    /// Writer that accepts nothing, so every gated helper returns early and any item passed to
    /// Write is discarded.
    /// </summary>
    public class NullTraceWriter : TraceWriter
    {
        public NullTraceWriter()
        {
            Name = "NullTraceWriter";
        }

        public override bool ShouldWrite(TraceEvent traceEvent)
        {
            return false;
        }

        public override void Write(TraceItem item)
        { }
    }
}
