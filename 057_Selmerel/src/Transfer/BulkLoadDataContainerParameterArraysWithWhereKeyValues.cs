/*
 * Extends the column-major value arrays with a second set of arrays for the key columns, which
 * fill the WHERE side of keyed operations. Key arrays are allocated after the base has set up the
 * value arrays. Each write stores the record's values first and its raw key values second.
 */
using System;
using System.Linq;

namespace Selmerel.Transfer
{
    internal abstract class BulkLoadDataContainerParameterArraysWithWhereKeyValues : BulkLoadDataContainerParamArrays
    {
        private DbLayoutField[] KeyFields;

        public object[][] WhereKeyValues;

        protected BulkLoadDataContainerParameterArraysWithWhereKeyValues(TableWriterContext writerContext) : base(
            writerContext)
        {
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            BuildArraysForWhereKeyValues();
        }

        protected void BuildArraysForWhereKeyValues()
        {
            // Key fields are resolved by name from WriterContext.KeyFieldNames, in that order, so
            // WhereKeyValues[i] matches the i-th key name.
            KeyFields = WriterContext.KeyFieldNames.Select(keyName => WriterContext.DbLayout.Fields[keyName, true])
                .Cast<DbLayoutField>().ToArray();

            WhereKeyValues = new object[KeyFields.Length][];

            for (var i = 0; i < KeyFields.Length; i++)
            {
                WhereKeyValues[i] = new object[WriterContext.BatchSize];
            }
        }

        /// <summary>
        /// Key values are stored without type conversion, unlike the base values; only null is
        /// mapped, to DBNull.Value.
        /// </summary>
        protected override void OnWrite(RecordObject obj, int recordIndex)
        {
            base.OnWrite(obj, recordIndex);

            for (var i = 0; i < KeyFields.Length; i++)
            {
                WhereKeyValues[i][recordIndex] = obj[KeyFields[i].Index] ?? DBNull.Value;
            }
        }
    }
}
