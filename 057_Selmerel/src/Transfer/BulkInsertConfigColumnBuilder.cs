using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Builds the bulk-insert column settings of a table layout, one per field the filter accepts,
    /// in layout order.
    /// </summary>
    internal class BulkInsertConfigColumnBuilder
    {
        private readonly DbLayout Layout;
        private readonly DatabaseInfo DbInfo;
        private readonly Func<BaseField, bool> IsIncluded;

        public BulkInsertConfigColumnBuilder(DbLayout layout, DatabaseInfo dbInfo, Func<BaseField, bool> isIncluded)
        {
            Layout = layout;
            DbInfo = dbInfo;
            IsIncluded = isIncluded;
        }

        public BulkInsertConfigTableColumnCollection Build()
        {
            var provider = DbInfo.GetProvider();
            var columns = new BulkInsertConfigTableColumnCollection();

            foreach (var field in Layout.DbFields.Where(field => IsIncluded(field)))
            {
                columns.Add(field.CreateConfigColumn(provider));
            }

            return columns;
        }
    }
}
