/*
 * Compares one baseline record with one current record column by column and collects the differing
 * columns as error records. Callers set BaselineRecord, CurrentRecord, RegressionEnabledHeaders
 * and RecordNumber, call Initiate, then read GetRecordsWithErrors. Initiate runs in parallel over
 * the positions of whichever record has more metadata elements. It builds a
 * RegressionElementsValidator for each position and queues any error it returns. Values are paired
 * by position, not by column name.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Iterates over every element of RecordObject and pairs it with corresponding element of the baseline run and performs comparison. 
    /// </summary>
    public class RegressionRecordObjectValidator : ISupportRegressionDataValidation
    {
        public RecordObject BaselineRecord;
        public RecordObject CurrentRecord;
        /// <summary>
        /// Starts as an empty record and is replaced in Initiate by the longer of the two records;
        /// GetColumnName reads column names from it.
        /// </summary>
        public RecordObject LoopingRecord;
        public Dictionary<string, bool> RegressionEnabledHeaders;
        public long RecordNumber;
        /// <summary>
        /// A concurrent queue because the parallel loop in Initiate adds to it from several
        /// threads. It is never cleared, so repeated Initiate calls on one instance accumulate
        /// errors.
        /// </summary>
        private ConcurrentQueue<RegressionDataValidatorErrorRecord> _recordsWithError = new ConcurrentQueue<RegressionDataValidatorErrorRecord>();

        public RegressionRecordObjectValidator()
        {
            LoopingRecord = new RecordObject();
        }

        /// <summary>
        /// Takes the column name from LoopingRecord, so it relies on Initiate having set that
        /// record first. The header map passed in decides whether a difference in this column
        /// counts.
        /// </summary>
        public RegressionDataValidatorErrorRecord Validate(int recordValueIndex, Dictionary<string, bool> 
            regressionEnabledHeaders)
        {
            var columnName = GetColumnName(recordValueIndex);
            var baselineElement = GetRecordValue(BaselineRecord, recordValueIndex);
            var currentElement = GetRecordValue(CurrentRecord, recordValueIndex);

            RegressionElementsValidator elementValidator = CreateElementValidator(columnName, baselineElement, 
                currentElement, RecordNumber);

            elementValidator.Initiate();

            return elementValidator.ValidateElements(regressionEnabledHeaders);
        }

        public void Initiate()
        {
            try
            {
                // With both records null, LoopingRecord becomes null and reading its Meta throws a
                // NullReferenceException.
                LoopingRecord = GetRecordWithGreaterElements(CurrentRecord, BaselineRecord);

                // When the two records differ in length, positions past the end of the shorter
                // record compare as empty.
                Parallel.For(0, LoopingRecord.Meta.Elements.Count,
                    recordValueIndex =>
                    {
                        var errorRecord = Validate(recordValueIndex, RegressionEnabledHeaders);

                        if (errorRecord != null)
                        {
                            _recordsWithError.Enqueue(errorRecord);
                        }
                    });
            }
            catch (Exception e)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the queue itself, ordered by when parallel iterations finished rather than by
        /// column position.
        /// </summary>
        public IEnumerable<RegressionDataValidatorErrorRecord> GetRecordsWithErrors()
        {
            if (_recordsWithError != null)
                return _recordsWithError;

            return new RegressionDataValidatorErrorRecordList();
        }

        private string GetColumnName(int recordValueIndex)
            => LoopingRecord.Meta.GetElementAt(recordValueIndex).Name;

        private RegressionElementsValidator CreateElementValidator(string columnName, object baselineElement,
            object currentElement, long recordNumber)
        {
            return new RegressionElementsValidator()
            {
                ColumnName = columnName,
                BaselineElement = baselineElement,
                CurrentElement = currentElement,
                RecordNumber = recordNumber
            };
        }

        private object GetRecordValue(RecordObject record, long index)
        {
            try
            {
                // A missing record or element compares as an empty string, so any non-empty value
                // on the other side counts as a difference.
                if (record == null || index >= record.Meta.Elements.Count)
                    return string.Empty;

                return record.Values[index];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// A null side yields the other record. When both have the same element count, the baseline
        /// record is used.
        /// </summary>
        private RecordObject GetRecordWithGreaterElements(RecordObject currentRecord, RecordObject baselineRecord)
        {
            if (baselineRecord == null)
            {
                return currentRecord;
            }

            if (currentRecord == null)
            {
                return baselineRecord;
            }

            if (currentRecord.Meta.Elements.Count > baselineRecord.Meta.Elements.Count)
            {
                return currentRecord;
            }

            return baselineRecord;
        }
    }
}
