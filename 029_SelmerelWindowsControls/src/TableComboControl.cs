using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// WinForms combo of a database's tables (items are TableInfo shown by SchemaTableName) or of the
    /// columnar table types; the WinForms counterpart of TableComboControlWPF.
    /// </summary>
    public class TableComboControl : ComboControl
    {
        [Browsable(false)]
        public DatabaseInfo DbInfo { get; set; }

        public ComboBoxStyle DropDownStyleOption
        {
            get { return DropDownStyle; }
            set { DropDownStyle = value; }
        }

        public bool SelectTable(string tableName)
        {
            bool isCaseSensitive = DbInfo.GetProvider().AllowsCaseSensitiveFieldNames;

            for (int i = 0; i < Items.Count; i++)
            {
                var schemaTableName = (Items[i] as TableInfo)?.SchemaTableName;
                if (isCaseSensitive ? schemaTableName == tableName
                    : !string.IsNullOrEmpty(schemaTableName) && schemaTableName.ToUpper().Equals(tableName.ToUpper()))
                {
                    SelectedIndex = i;
                    return true;
                }
            }
            return false;
        }

        public void FillTableTypes(TableInfo tableInfo)
        {
            Items.Clear();
            foreach (var desc in EnumProcessor.GetNamesWithFilter(typeof(ColumnarTableTypes), ColumnarTableTypes.ColumnStoredTable | ColumnarTableTypes.RowStoredTable))
            {
                Items.Add(desc);
            }

            int index = Items.IndexOf(EnumProcessor.GetDescription(typeof(ColumnarTableTypes), tableInfo.ColumnarTableType));
            SelectedIndex = index > 0 ? index : 0;
        }

        public void FillTableNames(TableInfoList tables)
        {
            Items.Clear();
            DisplayMember = "SchemaTableName";
            tables.OrderBy(table => table.FullName).ForEach(e => Items.Add(e));
        }

        /// <summary>
        /// Fills the combo with the database's tables of the given object types whose data-model entity
        /// type is in entityTypes (All keeps every table); null when the provider fails.
        /// </summary>
        public TableInfoList FillTableNames(TableObjectTypes tableObjectTypes, DataModelEntityType entityTypes)
        {
            try
            {
                Items.Clear();
                var tableInfoList = DbInfo.GetProvider().GetTableObjects(DbInfo, tableObjectTypes);
                if (entityTypes != DataModelEntityType.All)
                {
                    tableInfoList = new TableInfoList(tableInfoList.Where(tableInfo => (tableInfo.DataModelEntityType & entityTypes) != 0));
                }
                FillTableNames(tableInfoList);
                return tableInfoList;
            }
            catch (System.Data.Common.DbException)
            {
                return null;
            }
            catch (DbProviderException)
            {
                return null;
            }
        }
    }
}
