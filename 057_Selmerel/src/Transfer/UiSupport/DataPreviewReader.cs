/*
 * Reads preview records from a transfer setting's source, applies its filter rules and source
 * validation, and yields RecordList batches through non-generic enumeration. Initialize must run
 * before enumerating. It disables incremental reads and partitioning, creates the reader, sets
 * parallel reading on file readers and passes key field indexes for many-to-one mappers.
 * Enumeration yields either one record per batch or key-matched groups, depending on the mapper.
 * Close shuts the reader on a background thread and ignores any exception it throws.
 */
using System;
using System.Collections;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer.UiSupport
{
    public class DataPreviewReader : IEnumerable
    {
        private readonly NetInterpreter _Interpreter;
        private readonly bool _IsSingleThreaded;
        private readonly int _MaxRecordCount;
        private readonly TransferSetting _Setting;
        private IReader _Reader;

        public DataPreviewReader(
            TransferSetting setting,
            int maxRecordCount,
            bool singleThraded)
        {
            _Setting = setting;
            _MaxRecordCount = maxRecordCount;
            _IsSingleThreaded = singleThraded;

            // Shared by every DoesFilterMatch call; its Record variable is overwritten for each
            // record tested.
            _Interpreter = setting.Source.CreateValidationRulesInterpreter();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetRecordEnumerator();
        }

        public void Initialize()
        {
            // The preview reads the source from scratch, with no incremental strategy and no
            // partitioning.
            if (_Setting.Source is DbLayout dbLayout)
            {
                dbLayout.ReaderOptions.IncrementalReadStrategy = IncrementalReadStrategy.None;
                dbLayout.ReaderOptions.PartitionTable = false;
            }

            if (_Setting.Source is FileLayout fileLayout)
            {
                fileLayout.ReaderOptions.PartitionFile = false;
            }

            // Created after the option changes above, which are made on the same source object
            // passed in here.
            _Reader = ReaderFactory.CreateReader(_Setting.Source, null);
            if (_Reader is FileReader fileReader)
            {
                fileReader.IsParallelReader = !_IsSingleThreaded;
            }

            if (_Setting.Mapper is ManyToOneMapper mapper)
            {
                _Reader.KeyFieldIndexes.AddRange(mapper.KeyFieldIndexes);
            }

            _Reader.Initialize();
        }

        private void CloseCallback()
        {
            try
            {
                _Reader?.Close();
            }
            catch (Exception)
            {
            }
        }

        public void Close()
        {
            // Returns at once; the reader is closed on a separate thread, so the caller does not
            // wait for it.
            var closeThread = new System.Threading.Thread(CloseCallback);
            closeThread.Start();
        }

        private IEnumerator GetRecordEnumerator()
        {
            if (_Setting.Mapper is ManyToOneMapper)
            {
                return GetKeyMatchRecordEnumerator();
            }

            return GetSingleRecordEnumerator();
        }

        private IEnumerator GetSingleRecordEnumerator()
        {
            var recordCount = 0;
            Record record;
            // Records that raise ReaderRecordException still come back through ReadRecord, so the
            // loop ends only when the reader returns null.
            while ((record = (Record)ReadRecord()) != null)
            {
                // Check if stop task was requested
                if (JaldaLinContext.TerminationRequested)
                {
                    break;
                }

                // A limit of 0 means no limit. With a limit of 5, the sixth record read makes
                // recordCount 6 and ends the loop; records rejected by the filter still count
                // toward the limit.
                if (_MaxRecordCount != 0 && ++recordCount > _MaxRecordCount)
                {
                    break;
                }

                if (DoesFilterMatch(record))
                {
                    var recordlist = new RecordList();
                    recordlist.Add(record);
                    DataViewEngineBase.Validate(record.Layout, recordlist, ProcessingStep.SourceValidation);

                    yield return recordlist;
                }
            }
        }

        private IEnumerator GetKeyMatchRecordEnumerator()
        {
            // Here recordCount counts only records kept after filtering and is checked before each
            // group. With a limit of 5 and groups of 3, two groups are yielded (6 records), and
            // the check of 6 against 5 stops before the third.
            var recordCount = 0;
            RecordList recordList;
            while ((recordList = _Reader.ProcessForMatchingKey()) != null)
            {
                // Check if stop task was requested
                if (JaldaLinContext.TerminationRequested ||
                    _MaxRecordCount != 0 && recordCount > _MaxRecordCount)
                {
                    break;
                }

                // Walks backwards so RemoveAt does not shift indexes still to be visited. For
                // every matching record, Validate runs on the whole list as it stands at that
                // point.
                for (var index = recordList.Count - 1; index >= 0; index--)
                {
                    if (!DoesFilterMatch(recordList[index]))
                    {
                        recordList.RemoveAt(index);
                    }
                    else
                    {
                        DataViewEngineBase.Validate(_Setting.Source, recordList,
                            ProcessingStep.SourceValidation);
                    }
                }

                if (recordList.Count > 0)
                {
                    recordCount += recordList.Count;
                    yield return recordList;
                }
            }
        }

        /// <summary>
        /// With no filter rules every record matches and the interpreter is left untouched.
        /// </summary>
        private bool DoesFilterMatch(RecordObject record)
        {
            if (_Setting.Source.ReaderOptions.FilterRules.Count == 0)
            {
                return true;
            }

            _Interpreter.Context["Record"].Value = record;
            return _Setting.Source.ReaderOptions.FilterRules.IsMatch(_Interpreter);
        }

        private RecordObject ReadRecord()
        {
            try
            {
                return _Reader.Process();
            }
            catch (ReaderRecordException ex)
            {
                // A record carried by the exception is returned as is, so faulty records still
                // appear in the preview; otherwise a new Record is built on the source layout.
                return ex.RecordObject != null ? ex.RecordObject : new Record(_Setting.Source, ex.RecordObject);
            }
        }
    }
}
