/*
 * Stages a batch of records as column-major arrays. Initialization picks the writable layout
 * fields and allocates one array of BatchSize slots for each field. Each OnWrite then fills slot
 * recordIndex of every array with that record's converted value.
 */
using System;
using System.Linq;

namespace Selmerel.Transfer
{
    internal class BulkLoadDataContainerParamArrays : BulkLoadDataContainerBase
    {
        /// <summary>
        /// Writable fields in layout order; position i here matches RecordsToWrite[i].
        /// </summary>
        private DbLayoutField[] DataFields;

        /// <summary>
        /// Indexed [field][record], not [record][field].
        /// </summary>
        public object[][] RecordsToWrite;

        public BulkLoadDataContainerParamArrays(TableWriterContext writerContext) : base(writerContext)
        {
        }

        public override bool IsOpen => true;

        public override long Length => WrittenCount;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            DataFields = WriterContext.DbLayout.DbFields
                .Where(item => WriterContext.WriteableFieldIndexes.ContainsKey(item.Index)).ToArray();

            BuildArraysForInsertUpdateValues();
        }

        /// <summary>
        /// Replaces DataFields and RecordsToWrite with fresh arrays, so any values written earlier
        /// are discarded. For example, 3 writable fields and BatchSize 500 give 3 arrays of 500
        /// nulls.
        /// </summary>
        protected void BuildArraysForInsertUpdateValues()
        {
            DataFields = WriterContext.DbLayout.DbFields
                .Where(field => WriteableFieldIndexes.ContainsKey(field.Index))
                .ToArray();

            RecordsToWrite = new object[DataFields.Length][];

            for (var i = 0; i < DataFields.Length; i++)
            {
                RecordsToWrite[i] = new object[WriterContext.BatchSize];
            }
        }

        /// <summary>
        /// recordIndex must be below BatchSize. Null becomes DBNull.Value, and other values are
        /// converted to the field's FieldDataType, so a value that cannot be converted throws.
        /// </summary>
        protected override void OnWrite(RecordObject obj, int recordIndex)
        {
            for (var i = 0; i < DataFields.Length; i++)
            {
                var field = DataFields[i];
                var value = obj[field.Index];
                value = value == null ? DBNull.Value : Convert.ChangeType(value, field.FieldDataType);
                RecordsToWrite[i][recordIndex] = value;
            }
        }
    }
}
