/*
 * Builds the DataTable returned for a COLUMNS schema request, in a fixed 23-column layout defined
 * by BuildColumnDataTable. There are two ways in. Callers that pass a connection and a table name
 * get the rows from the subclass's FillDataTable. Callers that pass a Core Table get one row per
 * TableColumn, written by AddRow and finished by the protected FillDataTable. The protected
 * constants are the shared column names, so subclass code and AddRow must write into the same keys
 * the layout defines.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System.Data;

namespace Selmerel.Oql.Ado
{
    public abstract class BaseColumnSchema
    {
        /// <summary>
        /// Column-name keys used both to build the layout and to address cells; a subclass writing
        /// rows must use these names or the row indexer throws for an unknown column.
        /// </summary>
        protected const string TABLE_SCHEMA = "TABLE_SCHEMA";
        protected const string TABLE_NAME = "TABLE_NAME";
        protected const string COLUMN_NAME = "COLUMN_NAME";
        protected const string ORDINAL_POSITION = "ORDINAL_POSITION";
        protected const string NATIVE_DATA_TYPE = "NATIVE_DATA_TYPE";
        protected const string NUMERIC_PRECISION = "NUMERIC_PRECISION";
        protected const string CHARACTER_MAXIMUM_LENGTH = "CHARACTER_MAXIMUM_LENGTH";
        protected const string NUMERIC_SCALE = "NUMERIC_SCALE";
        protected const string COLUMN_DEFAULT = "COLUMN_DEFAULT";
        protected const string IS_NULLABLE = "IS_NULLABLE";
        protected const string PRIMARY_KEY = "PRIMARY_KEY";
        protected const string AUTO_NUMBER = "AUTO_NUMBER";
        protected const string CUSTOM_FIELD = "CUSTOM_FIELD";
        protected const string EXTERNAL_ID = "EXTERNAL_ID";
        protected const string LABEL = "LABEL";
        protected const string CALCULATED = "CALCULATED";
        protected const string FILTERABLE = "FILTERABLE";
        protected const string CREATEABLE = "CREATEABLE";
        protected const string UPDATEABLE = "UPDATEABLE";
        protected const string READABLE = "READABLE";
        private const string COLUMNS = "COLUMNS";

        /// <summary>
        /// These three are public, unlike the rest, so code outside the hierarchy can read the
        /// dimension, fact and custom-property cells from the returned table.
        /// </summary>
        public const string DIM_FIELD_TYPE = "DIM_FIELD_TYPE";
        public const string FACT_FIELD_TYPE = "FACT_FIELD_TYPE";
        public const string CUSTOM_PROPERTIES = "CUSTOM_PROPERTIES";

        /// <summary>
        /// Subclass contract: add rows for the named table to an already-built table; by the time
        /// it runs the name is known to be non-empty.
        /// </summary>
        protected abstract void FillDataTable(BaseConnection connection, string tableName, DataTable table);

        /// <summary>
        /// Populates this collection with a list of column names.
        /// </summary>
        /// <param name="tableName">table whose column names should be retrieved. This can be schema qualified 
        /// &quot;schema.table&quot;.</param>
        public DataTable GetColumns(BaseConnection connection, string tableName)
        {
            // The name is checked before any table is built, so an empty name fails fast with the
            // connection's own exception type.
            if (string.IsNullOrEmpty(tableName))
            {
                throw connection.CreateException(Localizable.Messages.TableNameMustBeProvidedForCOLUMNSSchemaCollection.Text);
            }

            var table = BuildColumnDataTable();
            FillDataTable(connection, tableName, table);

            return table;
        }

        public DataTable GetColumns(Selmerel.Core.Table table)
        {
            var dataTable = BuildColumnDataTable();
            // The table is renamed after the source table, whereas the name-based overload keeps
            // the default name COLUMNS.
            dataTable.TableName = table.Name;
            FillDataTable(table, dataTable);

            return dataTable;
        }

        protected void FillDataTable(Selmerel.Core.Table table, DataTable dataTable)
        {
            // The counter i rises in step with count, so ordinals are zero-based positions in
            // table.Columns; the third column gets ORDINAL_POSITION 2.
            var i = 0;
            for (var count = 0; count < table.Columns.Count; count++)
            {
                var column = table.Columns[count];
                var row = AddRow(dataTable, column, i);
                
                // AddRow has already added the row to the table, so these writes land on a live
                // row; schema and name are set here because AddRow only sees the column.
                row[TABLE_SCHEMA] = table.Schema;
                row[TABLE_NAME] = table.Name;
                i++;
            }
        }

        /// <summary>
        /// Fills every per-column cell it knows, adds the row to the table and returns it.
        /// NUMERIC_SCALE, EXTERNAL_ID, LABEL and FILTERABLE are never written here and stay DBNull,
        /// and TABLE_SCHEMA and TABLE_NAME are left to the caller.
        /// </summary>
        private DataRow AddRow(DataTable dataTable, TableColumn column, int columnIndex)
        {
            var row = dataTable.NewRow();

            row[COLUMN_NAME] = column.Name;
            row[CHARACTER_MAXIMUM_LENGTH] = column.Length;
            row[NUMERIC_PRECISION] = column.DecimalLength;
            row[ORDINAL_POSITION] = columnIndex;
            row[NATIVE_DATA_TYPE] = column.DbDataTypeName;
            row[CUSTOM_FIELD] = column.IsCustomField;
            row[CREATEABLE] = column.IsCreateable;
            row[UPDATEABLE] = column.IsUpdateable;
            row[CALCULATED] = column.IsCalculated;
            row[PRIMARY_KEY] = column.IsPrimaryKey;
            // READABLE is taken from IsQueryable.
            row[READABLE] = column.IsQueryable;
            row[IS_NULLABLE] = column.AllowsNull;
            row[COLUMN_DEFAULT] = column.DefaultValue;
            row[AUTO_NUMBER] = column.IsSystemGenerated;
            // Both enum values are stored by their names, since the layout types these cells as
            // string.
            row[DIM_FIELD_TYPE] = column.ScdFieldType.ToString();
            row[FACT_FIELD_TYPE] = column.FactFieldType.ToString();
            // The null-conditional call writes null instead of throwing when the column has no
            // custom properties.
            row[CUSTOM_PROPERTIES] = column.CustomProperties?.GetXml();

            dataTable.Rows.Add(row);

            return row;
        }

        /// <summary>
        /// Virtual so a subclass can widen the layout; each call returns a new table, so results
        /// from separate calls never share rows.
        /// </summary>
        protected virtual DataTable BuildColumnDataTable() => new DataTable(COLUMNS)
        {
            Columns =
                {
                    {TABLE_SCHEMA, typeof (string)},
                    {TABLE_NAME, typeof (string)},
                    {COLUMN_NAME, typeof (string)},
                    {ORDINAL_POSITION, typeof (int)},
                    {NATIVE_DATA_TYPE, typeof (string)},
                    {NUMERIC_PRECISION, typeof (int)},
                    {CHARACTER_MAXIMUM_LENGTH, typeof (long)},
                    {NUMERIC_SCALE, typeof (int)},
                    {COLUMN_DEFAULT, typeof (string)},
                    {IS_NULLABLE, typeof (bool)},
                    {PRIMARY_KEY, typeof (bool)},
                    {AUTO_NUMBER, typeof (bool)},
                    {CUSTOM_FIELD, typeof (bool)},
                    {EXTERNAL_ID, typeof (bool)},
                    {LABEL, typeof (string)},
                    {CALCULATED, typeof (bool)},
                    {FILTERABLE, typeof (bool)},
                    {CREATEABLE, typeof (bool)},
                    {UPDATEABLE, typeof (bool)},
                    {READABLE, typeof (bool)},
                    {DIM_FIELD_TYPE, typeof (string)},
                    {FACT_FIELD_TYPE, typeof (string)},
                    {CUSTOM_PROPERTIES, typeof (string)},
                }
        };
    }
}
