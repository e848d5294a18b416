/*
 * Groups records by the values of their group-by fields and feeds each record into the
 * AggregateRecord for its group. Subclasses supply the group-by indexes and a record factory.
 * BuildCacheStructure, run from OnInitialize, chooses between one shared record when there are no
 * group-by fields and a multi-key cache keyed by group values otherwise. Add finds or creates the
 * group's record under a lock and then updates it.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal abstract class AggregateMapProcessorBase : ProcessorBase
    {
        private readonly object _Locker = new object();
        private int[] _GroupByFieldIndexes;
        private AggregateRecord _NoGroupByFieldsAggregateRecord;
        private MultiKeyCache Cache;
        protected bool IsCaseSensitive = true;

        /// <summary>
        /// Yields the single ungrouped record, or every record held in the cache.
        /// </summary>
        internal IEnumerable<AggregateRecord> CachedRecords
        {
            get
            {
                if (_GroupByFieldIndexes.Length == 0)
                {
                    yield return _NoGroupByFieldsAggregateRecord;
                    yield break;
                }

                foreach (var value in Cache.AllValues)
                    yield return (AggregateRecord)value;
            }
        }

        protected override void OnInitialize()
        {
            BuildCacheStructure();
        }

        protected abstract int[] GetGroupByColumnIndexes();
        protected abstract AggregateRecord CreateRecord();

        public void BuildCacheStructure()
        {
            _GroupByFieldIndexes = GetGroupByColumnIndexes();
            if (_GroupByFieldIndexes.Length == 0)
            {
                _NoGroupByFieldsAggregateRecord = CreateRecord();
                return;
            }

            Cache = new MultiKeyCache(_GroupByFieldIndexes.Length) { MaxItems = 0 };
        }

        public void Add(RecordObject record)
        {
            AggregateRecord atgRecord;

            lock (_Locker)
            {
                if (_GroupByFieldIndexes.Length > 0)
                {
                    var key = GetGroupByValues(record);
                    atgRecord = (AggregateRecord)Cache.Retrieve(key);
                    if (atgRecord == null)
                    {
                        atgRecord = CreateRecord();
                        Cache.Add(key, atgRecord);
                    }
                }
                else
                {
                    atgRecord = _NoGroupByFieldsAggregateRecord;
                }
            }

            // Only the lookup and insertion are locked; the record update itself runs outside the
            // lock.
            atgRecord.UpdateRecord(record);
        }

        private object[] GetGroupByValues(RecordObject record)
        {
            var values = new object[_GroupByFieldIndexes.Length];
            for (var i = 0; i < _GroupByFieldIndexes.Length; i++)
            {
                values[i] = record[_GroupByFieldIndexes[i]];

                // Nulls become DBNull.Value in the key. Without case sensitivity, strings are
                // upper-cased, so "abc" and "ABC" fall into one group.
                if (values[i] == null)
                {
                    values[i] = DBNull.Value;
                }
                else if (!IsCaseSensitive && values[i] is string)
                {
                    values[i] = values[i].ToString().ToUpper();

                }
            }

            return values;
        }

        protected override void OnClose()
        {
            // Closing drops all cached groups. Cache is null when there were no group-by fields,
            // hence the null check.
            Cache?.Clear();
        }
    }
}
