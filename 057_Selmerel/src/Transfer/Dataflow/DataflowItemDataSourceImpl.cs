/*
 * Data-model variants of the delimited, Excel and fixed-length source items. Each is registered
 * under its own template name and, through IContainsDataModelItemData, carries a data-model entity
 * table.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("DelimitedSourceDataModel")]
    public class DataModelItemDataSourceDelimited : DataflowItemDataSourceDelimited, IContainsDataModelItemData
    {     
        public DataModelItemDataSourceDelimited()
        {
            Layout = new DelimitedLayout();
        }

        public DataModelItemDataEntityTable DataModelItemData { get; set; }

    }

    [FlowTemplateName("ExcelSourceDataModel")]
    public class DataModelItemDataSourceExcel : DataflowItemDataSourceExcel, IContainsDataModelItemData
    {
        public DataModelItemDataSourceExcel()
        {
            Layout = new ExcelLayout();
        }

        public DataModelItemDataEntityTable DataModelItemData { get; set; }
        /// <summary>
        /// Only the Excel variant also carries database info.
        /// </summary>
        public DatabaseInfo DbInfo { get; set; }
    }

    /// <summary>
    /// Unlike the other two, this variant sets no layout in a constructor, so its layout is
    /// whatever the base class provides.
    /// </summary>
    [FlowTemplateName("FixedSourceDataModel")]
    public class DataModelItemDataSourceFixedLength : DataflowItemDataSourceFixed, IContainsDataModelItemData
    {
        public DataModelItemDataEntityTable DataModelItemData { get; set; }
    }
}
