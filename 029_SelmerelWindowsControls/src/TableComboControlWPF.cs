/*
 * Fills a combo either with TableInfo objects, shown by SchemaTableName and sorted by FullName, or
 * with the names of the columnar table types. It can then select an entry by table name. Table
 * lookups go through the provider of DbInfo, so DbInfo has to be set before SelectTable or the
 * provider-backed FillTableNames is called. Entity type filtering uses a local predicate that also
 * keeps only dimension and fact tables.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls
{
    public class TableComboControlWPF : SelmerelComboBoxWPF
    {
        private DatabaseInfo _DbInfo;

        public TableComboControlWPF()
        {
        }

        [Browsable(false)]
        public DatabaseInfo DbInfo
        {
            get { return _DbInfo; }
            set { _DbInfo = value; }
        }

        public bool SelectTable(string tableName)
        {
            // The provider decides whether names are compared exactly or without regard to case;
            // the first matching item wins.
            bool isCaseSensitive = DbInfo.GetProvider().AllowsCaseSensitiveFieldNames;

            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i] is null)
                {
                    continue;
                }

                // With exact comparison, "dbo.Orders" matches only "dbo.Orders", while the
                // upper-cased branch below would also accept "DBO.ORDERS".
                if (isCaseSensitive)
                {
                    if (!((Items[i] as TableInfo).SchemaTableName == tableName))
                    {
                        continue;
                    }

                    SelectedIndex = i;
                    return true;
                }
                var schemaTableName = (Items[i] as TableInfo).SchemaTableName;

                if (!string.IsNullOrEmpty(schemaTableName) && schemaTableName.ToUpper().Equals(tableName.ToUpper()))
                {
                    SelectedIndex = i;
                    return true;
                }
            }
            // If nothing matches, the previous selection is kept and false is returned.
            return false;
        }

        public void FillTableTypes(TableInfo tableInfo)
        {
            ColumnarTableTypes tableFormats = ColumnarTableTypes.ColumnStoredTable | ColumnarTableTypes.RowStoredTable;

            Items.Clear();
            foreach (var desc in EnumProcessor.GetNamesWithFilter(typeof(ColumnarTableTypes), tableFormats))
            {
                Items.Add(desc);
            }

            int index = Items.IndexOf(EnumProcessor.GetDescription(typeof(ColumnarTableTypes),
                tableInfo.ColumnarTableType));
            // IndexOf returns -1 when the description of the type is not listed, and both -1 and 0
            // select the first entry.
            if (index > 0)
            {
                SelectedIndex = index;
            }
            else
            {
                SelectedIndex = 0;
            }
        }

        public bool SelectTable(TableInfo table)
        {
            return SelectTable(table.SchemaTableName);
        }

        public void FillTableNames(TableInfoList tables)
        {
            Items.Clear();

            DisplayMemberPath = "SchemaTableName";

            tables.OrderBy(table => table.FullName).ForEach(e => Items.Add(e));
        }

        public TableInfoList FillTableNames(TableObjectTypes tableObjectTypes,
            System.Collections.Generic.List<DataModelEntityType> filterList = null,
            System.Collections.Generic.List<DataModelEntityType> allowedList = null)
        {
            try
            {
                Items.Clear();
                DisplayMemberPath = "SchemaTableName";
                var dbInfo = DbInfo;
                var tableInfoList = dbInfo.GetProvider().GetTableObjects(dbInfo, tableObjectTypes);

                // Filtering runs only when one of the lists has entries. Otherwise every object
                // from the provider is kept, whatever its dimension type.
                if (filterList?.Count >= 1 || allowedList?.Count >= 1)
                {
                    tableInfoList = new TableInfoList(tableInfoList.Where(tableInfo =>
                        IsEntityTypeAllowedinList(tableInfo.DataModelEntityType)
                        && tableInfo.DimensionType.MatchesAny(DimensionType.Dimension, DimensionType.Fact)));
                }

                // Items are added in FullName order, but the returned list keeps the order of the
                // provider.
                tableInfoList.OrderBy(table => table.FullName).ForEach(e => Items.Add(e));

                return tableInfoList;
            }
            catch (DbException)
            {
                // Database and provider errors return null and leave Items cleared. Other
                // exceptions, such as the InvalidFilterCriteriaException thrown by the predicate,
                // are not caught.
                return null;
            }
            catch (DbProviderException)
            {
                return null;
            }

            bool IsEntityTypeAllowedinList(DataModelEntityType entityType)
            {
                var isInFilter = filterList?.Contains(entityType) ?? false;
                var isInAllowed = allowedList?.Contains(entityType) ?? false;

                // A type listed in both lists throws and stops the fill.
                if (isInFilter && isInAllowed)
                {
                    throw new InvalidFilterCriteriaException(string.Format(Messages.P0CannotBeInFilterAndAllowedListsAtTheSameTime.Text, entityType));
                }

                // Listing Unknown in the allowed list lets every type through unless it is
                // filtered: with allowed [Unknown] and filter [X], X is dropped and all other
                // types are kept. Without Unknown, a type must be in the allowed list and not in
                // the filter.
                if (allowedList?.Contains(DataModelEntityType.Unknown) ?? false)
                {
                    return !isInFilter;
                }

                return !isInFilter && isInAllowed;
            }
        }

    }
}
