/*
 * Provides the shared pull loop for record readers: subclasses supply Open and ReadNextRecord, and
 * this class adds a one-record lookahead buffer, StartRecord/EndRecord range handling, optional
 * layout expressions, tracing and time accounting on top. OnInitialize copies the range from the
 * layout's reader options, builds the expression processor and then calls Open, so reading has to
 * wait until initialization has run. Process, the enumerator, PeekNextRecord,
 * ProcessForMatchingKey and GetUniqueValues all go through Read. PeekNextRecord parks a record in
 * _NextRecord, and the next Read hands that record back before touching the source. Termination
 * sets _Terminating, after which Read yields null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.Helpers;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;


namespace Selmerel.Transfer
{
    public abstract class BaseReader : ProcessorBase, IReader
    {
        protected bool _IsOpen;
        public List<int> KeyFieldIndexes { get; } = new List<int>();
        protected BaseLayout _Layout;
        protected ReaderOptions _Options;
        KeyComparer _Comparer;
        protected int _CurrentRecordNumber;
        /// <summary>
        /// Set only by ProcessForMatchingKey, when the lookahead after a group's first record is
        /// empty; later calls then return null without reading.
        /// </summary>
        bool _Eof;
        /// <summary>
        /// Counts records handed out by Read and is compared against EndRecord minus StartRecord to
        /// stop early.
        /// </summary>
        int _RecordsReturned;
        protected bool _Terminating;
        /// <summary>
        /// Lookahead slot filled by PeekNextRecord; a record here has already passed range
        /// filtering and been counted in _RecordsReturned, so Read and ReadRecord return it without
        /// repeating either step.
        /// </summary>
        RecordObject _NextRecord;
        /// <summary>
        /// Upper bound checked by ReaderOptions.VerifyPartitionCount.
        /// </summary>
        public static readonly int MaxPartitions = 10;
        /// <summary>
        /// Copied from the layout's reader options in OnInitialize; zero means no records are
        /// skipped at the start.
        /// </summary>
        protected int StartRecord;
        /// <summary>
        /// Zero means no upper limit, both in Read and in IsInProcessingRange.
        /// </summary>
        protected int EndRecord;
        LayoutExpressionProcessor ExpressionProcessor;

        public abstract void Open();

        protected BaseReader()
        {
        }

        /// <summary>
        /// Options and Name are taken from the layout only when one is given; a null layout leaves
        /// them unset.
        /// </summary>
        protected BaseReader(BaseLayout layout, IFlowRuntimeContext context = null)
        {
            Layout = layout;
            if (layout != null)
            {
                Options = layout.ReaderOptions;
                Name = layout.Name;
            }

            Context = context;
        }

        /// <summary>
        /// Writes an ExceptionThrown trace before passing the exception to ThrowException, whereas
        /// the overload below throws without that trace.
        /// </summary>
        protected void ThrowTransferException(string message, Exception inner)
        {
            var ex = new TransferException(message, inner);
            TraceWriter.WriteActionTrace(TraceEvent.ExceptionThrown, Name, ex);
            ThrowException(ex);
        }

        protected void ThrowTransferException(string message)
        {
            ThrowException(new TransferException(message));
        }

        [Function("Returns index of the current record.")]
        [Category("Action Specific")]
        public virtual int GetRecordIndex()
        {
            return _CurrentRecordNumber;
        }

        /// <summary>
        /// Only the managed path, with disposing true, closes the reader before the base cleanup
        /// runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }

            base.Dispose(disposing);
        }

        public bool IsOpen
        {
            get { return _IsOpen; }
        }

        public BaseLayout Layout
        {
            get { return _Layout; }
            set { _Layout = value; }
        }

        public ReaderOptions Options
        {
            get { return _Options; }
            set { _Options = value; }
        }

        public bool CanProvidePercentComplete { get; set; }

        public virtual int PercentComplete { get; set; }

        protected int CurrentRecordNumber
        {
            get { return _CurrentRecordNumber; }
            set { _CurrentRecordNumber = value; }
        }

        /// <summary>
        /// Once the flag is set, every later Read returns null and the enumerator stops.
        /// </summary>
        protected override void OnTerminate()
        {
            TraceWriter.WriteActionTrace(TraceEvent.ActionTerminated, Name);
            _Terminating = true;
            base.OnTerminate();
        }

        /// <summary>
        /// Returns the next run of consecutive records whose key fields, chosen by KeyFieldIndexes,
        /// compare equal. With keys A, A, B the first call returns both A records and leaves B in
        /// the lookahead, so the next call starts with B. Equal keys that are not adjacent come
        /// back in separate groups, and null means no records are left.
        /// </summary>
        public RecordList ProcessForMatchingKey()
        {
            if (_Eof)
            {
                return null;
            }

            if (_Comparer == null)
            {
                // Built once on first use, so KeyFieldIndexes must be filled before the first
                // call; later changes to the list are not seen.
                _Comparer = KeyComparer.Create(KeyFieldIndexes.ToArray(), true);
            }

            var records = new RecordList();
            var record = Read();
            if (record == null)
            {
                if (records.Count == 0)
                {
                    return null;
                }
            }
            else
            {
                records.Add(record);
                // Peeking goes through Read, so the lookahead record is range-checked and counted
                // before it is compared with the current one.
                var nextRecord = PeekNextRecord();
                if (nextRecord == null)
                {
                    _Eof = true;
                }

                while (nextRecord != null && _Comparer.Compare(record, nextRecord) == 0)
                {
                    record = Read();
                    records.Add(record);

                    nextRecord = PeekNextRecord();
                }
            }

            return records;
        }

        public virtual async Task OpenAsync()
        {
        }

        public long ReadCostTicks { get; private set; }

        /// <summary>
        /// Time spent in this call, early returns included, is added to ReadCostTicks in the
        /// finally block, but only when the context tracks time taken.
        /// </summary>
        public RecordObject Read()
        {
            var startTicks = 0L;

            if (Context != null && Context.TrackTimeTaken)
            {
                startTicks = DateTime.Now.Ticks;
            }

            try
            {
                if (_Terminating)
                {
                    return null;
                }

                // A peeked record has already gone through range checks and counting, so it is
                // returned as it is.
                if (_NextRecord != null)
                {
                    return ReadRecord();
                }

                if (Layout?.ReaderOptions != null)
                {
                    // The cap is EndRecord minus StartRecord, clamped at zero, and a zero cap
                    // means no limit: StartRecord 10 with EndRecord 20 allows ten records, while
                    // StartRecord 5 with EndRecord 0 gives no cap.
                    var totalRecords = Math.Max(0, EndRecord - StartRecord);
                    if (totalRecords != 0 && _RecordsReturned >= totalRecords)
                    {
                        return null;
                    }
                }

                var record = ReadRecord();
                while (record != null)
                {
                    if (Layout?.ReaderOptions != null)
                    {
                        // Records whose RecordIndex is below StartRecord are read and dropped
                        // until one qualifies or the source ends.
                        if (StartRecord > 0 && record.RecordIndex < StartRecord)
                        {
                            record = ReadRecord();
                            continue;
                        }
                    }

                    break;
                }

                // The counter also advances when the source is exhausted and record is null.
                _RecordsReturned++;
                return record;
            }
            finally
            {
                if (Context != null && Context.TrackTimeTaken)
                {
                    ReadCostTicks += (DateTime.Now.Ticks - startTicks);
                }
            }
        }

        /// <summary>
        /// Drains the lookahead slot first. Otherwise it pulls from the subclass, runs layout
        /// expressions on non-null records and writes a record trace, also when the source returns
        /// null.
        /// </summary>
        RecordObject ReadRecord()
        {
            if (_NextRecord != null)
            {
                var theNextRecord = _NextRecord;
                _NextRecord = null;
                TraceWriter.WriteRecordTrace(TraceEvent.ReaderSourceObjectAvailable, Name, theNextRecord);
                return theNextRecord;
            }

            try
            {
                var record = ReadNextRecord();
                if (record != null)
                {
                    ExpressionProcessor?.Process(record);
                }

                TraceWriter.WriteRecordTrace(TraceEvent.ReaderSourceObjectAvailable, Name, record);
                return record;
            }
            catch (ReaderRecordException ex)
            {
                // A record-level failure returns a record in place of the failure, so the caller
                // keeps reading.
                return ex.RecordObject ?? new Record(Layout, ex.RecordObject);
            }
            catch (Exception e)
            {
                // Every other failure is wrapped in a ReaderException that carries the original as
                // its inner exception.
                throw new ReaderException(e.Message, e);
            }
        }

        #region IEnumerable Interface

        protected virtual void ProcessingExpressions(Record record)
        {
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Each step calls Read, so the range cap, skipping and lookahead all apply; enumeration
        /// ends at the first null or once termination is flagged.
        /// </summary>
        public IEnumerator<RecordObject> GetEnumerator()
        {
            var record = Read();
            while (record != null)
            {
                if (_Terminating)
                {
                    break;
                }

                yield return record;
                record = Read();
            }
        }

        #endregion

        /// <summary>
        /// Two calls with no Read in between return the same record without consuming another one.
        /// </summary>
        public RecordObject PeekNextRecord()
        {
            if (_NextRecord != null)
            {
                return _NextRecord;
            }

            _NextRecord = Read();
            return _NextRecord;
        }

        protected abstract RecordObject ReadNextRecord();

        /// <summary>
        /// Inclusive test: with StartRecord 10 and EndRecord 20, indexes 10 through 20 pass, and
        /// EndRecord 0 lets every index from StartRecord upward pass.
        /// </summary>
        public bool IsInProcessingRange(RecordObject record)
        {
            var start = StartRecord;
            var end = EndRecord;
            return record.RecordIndex >= start && (end == 0 || record.RecordIndex <= end);
        }

        /// <summary>
        /// Validates the path against the layout's meta first, rewrapping CPException as
        /// TransferException. It then reads the reader to its end and collects each distinct
        /// non-null value found at that path.
        /// </summary>
        public object[] GetUniqueValues(string fieldPath, bool isDefault)
        {
            var path = new ObjectPath(fieldPath);
            try
            {
                path.ValidateElement(Layout.Meta);
            }
            catch (CPException cP)
            {
                throw new TransferException(cP.Message, cP);
            }

            // The dictionary serves as a set: its keys hold the distinct values, and ContainsKey
            // guards against adding duplicates.
            var retRecords = new Dictionary<object, object>();
            RecordObject record = null;

            do
            {
                try
                {
                    record = Read();

                    if (record == null)
                    {
                        break;
                    }
                }
                catch (TransferRecordException ex)
                {
                    // A TransferRecordException that still carries a record lets that record's
                    // value be collected.
                    record = ex.RecordObject;
                    if (record == null)
                    {
                        continue;
                    }
                }

                var value = path.GetValue(record);

                if (value != null && !retRecords.ContainsKey(value))
                {
                    retRecords.Add(value, value);
                }
            } while (record != null);

            var retList = new List<object>(retRecords.Keys);
            return retList.ToArray();
        }

        /// <summary>
        /// Walks the record's own meta elements and converts each value whose runtime type differs
        /// from the element type, passing the element's format when it has one; nulls, values of
        /// the matching type and BlobKey values are left alone. A failed conversion keeps the
        /// original value and adds a Reading-step message to the record instead of throwing.
        /// </summary>
        internal static void ConvertObject(RecordObject obj, BaseLayout layout)
        {
            for (int i = 0; i < obj.Meta.Elements.Count; i++)
            {
                var value = obj[i];
                var metaField = obj.Meta.Elements[i];
                if (value == null || value.GetType() == metaField.Type || value is BlobKey) continue;

                var format = string.Empty;
                if (metaField is IMetaElementWithFormat withFormat)
                {
                    format = withFormat.Format;
                }

                if (ValueConverter.TryConvertIncomingData(value, metaField.Type, format, out var convertedValue))
                {
                    obj[i] = convertedValue;
                }
                else
                {
                    var message = String.Format(Localizable.Messages.FieldP0CouldNotConvertP1ToP2.Text, metaField.Name, value,
                        metaField.DataType);
                    obj.Messages.Add(new LogMessageInfo(i, metaField.Name, message,
                        ProcessingStep.Reading.ToString()));
                }
            }
        }

        internal void ConvertObject(RecordObject obj)
        {
            ConvertObject(obj, _Layout);
        }

        protected virtual void ConvertRecord(RecordObject record)
        {
            ConvertObject(record, _Layout);
        }

        /// <summary>
        /// Order matters here: the expression processor and the range are set before Open runs, and
        /// the ActionInitialized trace is written only after Open returns.
        /// </summary>
        protected override void OnInitialize()
        {
            if (Layout?.HasExpressions == true)
            {
                // Layout expressions can call the functions that FunctionList finds on this
                // reader.
                var functions = FunctionList.GetFunctions(this).ToArray();
                ExpressionProcessor =
                    new LayoutExpressionProcessor(Context, Layout, functions);
                ExpressionProcessor.Initialize();
            }

            if (Layout?.ReaderOptions != null)
            {
                StartRecord = Layout.ReaderOptions.StartRecord;
                EndRecord = Layout.ReaderOptions.EndRecord;
            }

            Open();
            TraceWriter.WriteActionTrace(TraceEvent.ActionInitialized, Name);
        }

        /// <summary>
        /// Pipeline entry point, equivalent to calling Read.
        /// </summary>
        public RecordObject Process()
        {
            return Read();
        }
    }
}
