/*
 * Builds a foreign-key schema table from relationship definitions, one row per relationship field.
 * GetForeignKeys creates the table with BuildDataTable and hands each relationship to
 * AddRelationshipFields, while the connection-based FillDataTable override adds no rows.
 */
using Selmerel.Core;
using Selmerel.Oql.Ado;
using System.Collections.Generic;
using System.Data;

namespace Adm.Ado.Net
{
    /// <summary>
    /// Retrieves schema info for foreign keys for a provider.
    /// </summary>
    public class AdmForeignKeySchema : BaseForeignKeySchema
    {
        protected override void FillDataTable(BaseConnection connection, string[] restrictions, DataTable dataTable)
        {
        }
        /// <summary>
        /// Each field becomes its own row repeating the relationship's table names, so a two-field
        /// key yields two rows; a relationship with no fields adds nothing.
        /// </summary>
        public static void AddRelationshipFields(DataTable dataTable, IRelationship relationship)
        {
            foreach (IRelationshipField field in relationship.Fields)
            {
                var row = dataTable.NewRow();
                row["FK_TABLE_NAME"] = relationship.ChildObjectName;
                row["PK_TABLE_NAME"] = relationship.ParentObjectName;
                row["PK_COLUMN_NAME"] = field.ParentElementName;
                row["FK_COLUMN_NAME"] = field.ChildElementName;
                row["PARENT_ALIAS"] = relationship.ParentAlias;
                row["FK_NAME"] = relationship.ParentAlias;
                dataTable.Rows.Add(row);
            }
        }

        public static DataTable GetForeignKeys(IEnumerable<IRelationship> relationships)
        {
            // The table must have every column AddRelationshipFields writes, or the DataRow
            // indexer throws.
            var fkTable = BuildDataTable();

            foreach (var relation in relationships)
            {
                AddRelationshipFields(fkTable, relation);
            }

            return fkTable;
        }
    }
}
