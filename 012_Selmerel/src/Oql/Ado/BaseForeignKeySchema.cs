/*
 * Builds the FOREIGNKEYS schema table. GetForeignKeySchema requires a child-table restriction,
 * builds the eight-column layout and lets the subclass fill it. AddForeignKeyRows turns one
 * ForeignKey into one row per column pair for subclasses to use while filling.
 */
using System.Collections.Generic;
using System.Data;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Oql.Ado
{
    public abstract class BaseForeignKeySchema
    {
        protected const string STR_FK_NAME = "FK_NAME";
        protected const string STR_PK_TABLE_SCHEMA = "PK_TABLE_SCHEMA";
        protected const string STR_PK_TABLE_NAME = "PK_TABLE_NAME";
        protected const string STR_FK_TABLE_SCHEMA = "FK_TABLE_SCHEMA";
        protected const string STR_FK_TABLE_NAME = "FK_TABLE_NAME";
        protected const string STR_PK_COLUMN_NAME = "PK_COLUMN_NAME";
        protected const string STR_FK_COLUMN_NAME = "FK_COLUMN_NAME";
        protected const string STR_PARENT_ALIAS = "PARENT_ALIAS";
        private const string ForeignKeys = "ForeignKeys";

        protected abstract void FillDataTable(BaseConnection connection, string[] restrictions, DataTable dataTable);

        public DataTable GetForeignKeySchema(BaseConnection connection, string[] restrictions)
        {
            // Index 3 is the fourth restriction, CHILD_TABLE, following the order PARENT_SCHEMA,
            // PARENT_TABLE, CHILD_SCHEMA, CHILD_TABLE listed by the connection. The array must
            // therefore hold at least four entries, or the indexer throws before this check.
            if (string.IsNullOrEmpty(restrictions[3] /* FKTable/Child table name */))
            {
                throw connection.CreateException(Localizable.Messages.ForFOREIGNKEYSchemaCollectionChildTableNameMustBeProvided.Text);
            }
            DataTable table = BuildDataTable();
            FillDataTable(connection, restrictions, table);
            return table;
        }

        /// <summary>
        /// Static, so unlike the other schema builders a subclass cannot widen this layout.
        /// </summary>
        protected static DataTable BuildDataTable() => new DataTable(ForeignKeys)
        {
            Columns =
                {
                    {STR_FK_NAME, typeof (string)},
                    {STR_PK_TABLE_SCHEMA, typeof (string)},
                    {STR_PK_TABLE_NAME, typeof (string)},
                    {STR_FK_TABLE_SCHEMA, typeof (string)},
                    {STR_FK_TABLE_NAME, typeof (string)},
                    {STR_PK_COLUMN_NAME, typeof (string)},
                    {STR_FK_COLUMN_NAME, typeof (string)},
                    {STR_PARENT_ALIAS, typeof(string)}
                }
        };

        /// <summary>
        /// Rows are created from the table but not added; the caller must add the returned rows. A
        /// two-column key yields two rows sharing FK_NAME and the table cells. The PK_TABLE cells
        /// come from key.Table and the FK_TABLE cells from key.ReferencedTable.
        /// </summary>
        public DataRow[] AddForeignKeyRows(DataTable dataTable, ForeignKey key)
        {
            var retval = new List<DataRow>();
            foreach (var fkCol in key.Columns)
            {
                var row = dataTable.NewRow();
                row[STR_FK_NAME] = key.Name;
                row[STR_PK_TABLE_SCHEMA] = key.Table.Schema;
                row[STR_PK_TABLE_NAME] = key.Table.Name;
                row[STR_FK_TABLE_SCHEMA] = key.ReferencedTable.Schema;
                row[STR_FK_TABLE_NAME] = key.ReferencedTable.Name;
                row[STR_PK_COLUMN_NAME] = fkCol.PrimaryColumn;
                row[STR_FK_COLUMN_NAME] = fkCol.ForeignColumn;
                row[STR_PARENT_ALIAS] = key.ParentAlias;
                retval.Add(row);
            }

            return retval.ToArray();
        }
    }
}
