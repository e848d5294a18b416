using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Localization;
using Selmerel.Salesforce.WebReference;

namespace Salesforce.Ado.Net.Legacy
{
    /// <summary>
    /// Builds the ForeignKeys collection for one child object. It adds a row for each reference
    /// field and target object where the target lists this field as a child relationship.
    /// </summary>
    internal class ForeignKeySchema
    {
        public static DataTable GetForeignKeySchema(SfConnection connection, string tableName)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                throw new SfException(Localizable.Messages.ForFOREIGNKEYSchemaCollectionChildTableNameMustBeProvided.Text);
            }

            var dataTable = BuildDataTable();
            try
            {
                DescribeSObjectResult result = connection.GetsObject(tableName);
                if (result == null)
                {
                    return dataTable;
                }

                // All targets are described in one batch so the row loop below makes no further
                // service calls.
                var referencedTables = GetAllReferencedObjects(result);
                var referenced = connection.GetsObjects(referencedTables);

                foreach (var field in result.fields)
                {
                    AddForeignKeyRow(referenced, connection, tableName, dataTable, field);
                }
            }
            catch (Exception e)
            {
                throw new SfException(e.Message, e);
            }

            return dataTable;
        }

        /// <summary>
        /// After each reference field the list takes every key seen so far. For example, A
        /// referencing User and then B referencing Group gives three entries: User, User and Group.
        /// </summary>
        private static string[] GetAllReferencedObjects(DescribeSObjectResult result)
        {
            // Here we keep all objects referenced in a collection using a dictionary
            // for fast lookup of all all objects that are already put in the collection
            var referenced = new Dictionary<string, string>();
            var list = new List<string>(referenced.Count); 
            foreach (var field in result.fields.Where(field => field.referenceTo != null))
            {
                foreach (var referencedObject in field.referenceTo.Where(referencedObject => !referenced.ContainsKey(referencedObject)))
                {
                    referenced.Add( referencedObject, referencedObject);
                }
              
                // We don't want to create distinct objects in the list if we can get away. 
                // The sql for SOAP requires query to create individual XML object 
                // in an array of sobject[] for each referenced object.
                list.AddRange(referenced.Keys);
            }

            // For writing purposes we can deal with duplicated objects even if it seems retundant
            // as alias for referenced object changes the column names
            return list.ToArray();
        }

        private static DataTable BuildDataTable()
        {
            var dataTable = new DataTable("ForeignKeys")
            {
                Columns =
                {
                    {"FK_NAME", typeof (string)},
                    {"PK_TABLE_SCHEMA", typeof (string)},
                    {"PK_TABLE_NAME", typeof (string)},
                    {"FK_TABLE_SCHEMA", typeof (string)},
                    {"FK_TABLE_NAME", typeof (string)},
                    {"PK_COLUMN_NAME", typeof (string)},
                    {"FK_COLUMN_NAME", typeof (string)},
                    {"RELATIONSHIP_ALIAS", typeof (string)}
                }
            };

            return dataTable;
        }

        private static DescribeSObjectResult Find(IEnumerable<DescribeSObjectResult> referenced, string objectName)
        {
            // Matching is case-insensitive under the current culture. The first match wins, so
            // duplicate descriptions add no extra rows.
            return referenced.FirstOrDefault(table => string.Equals(table.name, objectName, System.StringComparison.CurrentCultureIgnoreCase));
        }

        private static void AddForeignKeyRow(DescribeSObjectResult[] referenced, SfConnection connection, 
            string tableName, DataTable dataTable, Field field)
        {
            if (field.referenceTo == null || field.referenceTo.Length == 0)
                return;
            
            // Fields without a relationship name are ignored
            if (string.IsNullOrEmpty(field.relationshipName)) 
                return;

            // Using multiple referenced object, otherwise keys would not exist
            // like in AssignedToId -> would reference to any User or Group
            // which are 2 different objects in referenced result
            foreach (var referencedObject in field.referenceTo)
            {
                var table = Find(referenced, referencedObject);
                if (table == null || table.childRelationships == null)
                    continue;

                // The child object is compared with tableName using exact, case-sensitive
                // equality, unlike the lookup in Find.
                var cr = table.childRelationships.FirstOrDefault(childRelationship => 
                    childRelationship.childSObject == tableName && childRelationship.field == field.name);
                if (cr == null) 
                    continue;

                DataRow row = dataTable.NewRow();
                row["FK_NAME"] = field.relationshipName;
                row["PK_TABLE_SCHEMA"] = null;
                row["PK_TABLE_NAME"] = table.name; 
                row["FK_TABLE_SCHEMA"] = null;
                row["FK_TABLE_NAME"] = tableName;
                // Uses the parent's first id-typed field, or an empty string if it has none.
                row["PK_COLUMN_NAME"] = GetKeyField(table);
                row["FK_COLUMN_NAME"] = field.name;
              
                row["RELATIONSHIP_ALIAS"] = field.relationshipName;
                dataTable.Rows.Add(row);
            }
        }

        private static string GetKeyField(DescribeSObjectResult result)
        {
            foreach (var field in result.fields.Where(field => field.type == fieldType.id))
            {
                return field.name;
            }
           
            // This would be a bad sync object
            return String.Empty;
        }
    }
}
