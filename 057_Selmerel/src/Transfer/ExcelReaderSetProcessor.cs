/*
 * Extends the file reader so the mapped input can override the worksheet. The first referenced
 * record's value for the worksheet-name element replaces the configured worksheet whenever it is
 * not null.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    internal class ExcelReaderSetProcessor : FileReaderSetProcessor
    {
        public ExcelReaderSetProcessor(DataflowRuntimeContext context, DataflowItemDataWithLayout itemData) : base(context, itemData)
        {
        }

        protected override IReader CreateReader(IDataflowTask task)
        {
            var reader = base.CreateReader(task);
            var itemData = (DataflowItemDataSourceExcel)ItemData;

            var sheet = (string?)task.Mapped.GetReferenced(0).GetValue(itemData.WorksheetName);
            if (sheet != null)
                itemData.Worksheet = sheet;

            return reader;
        }
    }
}
