/*
 * Base for temp tables that pass every record to a table writer chosen by the subclass through
 * CreateWriter. OnInitialize builds that writer for TableNameForSql, forwards its unhandled
 * exceptions and initializes it; the later calls forward to it.
 */
using System;
using System.Linq;

namespace Selmerel.Transfer
{
    internal abstract class TempTableWithTableWriter : TempTable
    {
        ITableWriterWithBulkDataContainer Writer;

        protected abstract ITableWriterWithBulkDataContainer CreateWriter(TableWriterContext context);

        protected TempTableWithTableWriter(TableWriterContext context)
            : base(context)
        {
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // With KeysOnly, the filter accepts only fields whose names appear in KeyFieldNames;
            // otherwise no filter is set.
            Func<BaseField, bool> fieldFilter = KeysOnly
                ? (item => WriterContext.KeyFieldNames.Any(fieldName => fieldName == item.Name))
                : null;

            var ctx = new TableWriterContext(WriterContext)
            {
                TableName = TableNameForSql,
                FieldFilter = fieldFilter
            };

            Writer = CreateWriter(ctx);
            Writer.Context = Context;
            Writer.UnhandledException += (_, info) =>
            {
                RaiseUnhandledException(info);
            };

            Writer.Initialize();
        }

        /// <summary>
        /// No null check here, so OnInitialize must have run first.
        /// </summary>
        protected override void OnAddRecord(RecordObject record)
        {
            Writer.Write(record);
        }

        /// <summary>
        /// The writer is closed both here and in OnClose, so its Close may run twice.
        /// </summary>
        protected override void OnCompleteAdding()
        {
            base.OnCompleteAdding();
            Writer?.Close();
        }

        protected override void OnClose()
        {
            Writer?.Close();
            base.OnClose();
        }

        protected override void OnTerminate()
        {
            Writer?.Terminate();
            base.OnTerminate();
        }
    }
}
