/*
 * Lists the foreign keys of one Salesforce object. GetForeignKeySchema describes the child object,
 * gathers the distinct objects its fields reference, and fetches all of them in a single
 * GetsObjects call. AddForeignKeyRow then checks each field against those parents, using Find to
 * pick a parent by name and GetKeyField to name its id column. A row is written only when the
 * parent lists a child relationship pointing back at this object and field, so one field can yield
 * zero, one or several rows.
 */
using System.Collections.Generic;
using System.Data;
using static Selmerel.Localization.Localizable;
using Newtonsoft.Json.Linq;
using fieldType = Salesforce.Ado.Net.SalesforceRestV1.fieldType;

namespace Salesforce.Ado.Net;
internal class ForeignKeySchema
{
    public static DataTable GetForeignKeySchema(SfConnection connection, string tableName)
    {
        if (string.IsNullOrEmpty(tableName))
            throw new SfException(Messages.ForFOREIGNKEYSchemaCollectionChildTableNameMustBeProvided.Text);

        var foreingKeys = BuildDataTable();

        try
        {
            // A missing child description yields the empty ForeignKeys table rather than an error.
            var childTableMetaData = connection.GetsObject(tableName.ToLower());
            if (childTableMetaData == null)
                return foreingKeys;

            var fields = SfHelper.FieldsDetailstoDataTable(childTableMetaData);

            // Referenced names are gathered up front so that all parents are fetched together
            // instead of once per field.
            var referencedObjectNames = GetAllReferencedObjects(fields);

            var referencedTableMetaData = connection.GetsObjects(referencedObjectNames);

            foreach (DataRow field in fields.Rows)
                AddForeignKeyRow(referencedTableMetaData, tableName, foreingKeys, field);

        }
        catch (System.Exception exp)
        {
            // Lookup and parse failures reach the caller as SfException, keeping the inner
            // exception when there is one.
            throw new SfException(exp.Message, exp?.InnerException ?? exp);
        }

        return foreingKeys;

    }

    private static string[] GetAllReferencedObjects(DataTable result)
    {
        // The dictionary only removes duplicates, comparing names case-sensitively, so two fields
        // that both reference Account add it once.
        var names = new Dictionary<string, string>();

        var referencedObjectNames = new List<string>(names.Count);

        foreach (DataRow row in result.Rows)
        {
            // Rows whose referenceTo is not a JToken array contribute no names.
            var referencedTo = row["referenceTo"] as Newtonsoft.Json.Linq.JToken[];

            if (referencedTo == null)
                continue;

            foreach (var name in referencedTo)
            {
                var value = name.Value<string>();

                if (!names.ContainsKey(value))
                    names.Add(value, value);
            }
        }

        referencedObjectNames.AddRange(names.Keys);

        return referencedObjectNames.ToArray();
    }

    private static DataTable BuildDataTable()
    {
        var foreingKeys = new DataTable("ForeignKeys")
        {
            Columns = {
                {"FK_NAME", typeof (string)},
                {"PK_TABLE_SCHEMA", typeof (string)},
                {"PK_TABLE_NAME", typeof (string)},
                {"FK_TABLE_SCHEMA", typeof (string)},
                {"FK_TABLE_NAME", typeof (string)},
                {"PK_COLUMN_NAME", typeof (string)},
                {"FK_COLUMN_NAME", typeof (string)},
                {"PARENT_ALIAS", typeof (string)}
            }
        };
        return foreingKeys;
    }

    private static DataRow Find(Newtonsoft.Json.Linq.JObject[] referenced, string objectName)
    {
        foreach (var fields in referenced)
        {
            foreach (DataRow row in SfHelper.TabletoDataTable(fields).Rows)
            {
                // Compares object names ignoring case and returns the first hit across all parent
                // descriptions, or null when none matches.
                if (row["name"].ToString().ToLower().Equals(objectName.ToLower()))
                    return row;
            }
        }
        return null;
    }

    private static void AddForeignKeyRow(Newtonsoft.Json.Linq.JObject[] referenced, string tableName, DataTable dataTable, DataRow field)
    {
        if (field["referenceTo"] == null || (field["referenceTo"] as Newtonsoft.Json.Linq.JToken[]).Length == 0)
            return;

        // A field with references but an empty relationship name adds nothing.
        if (string.IsNullOrEmpty(field["relationshipName"].ToString()))
            return;

        // A field that references several objects is tried against each one, so it can add one row
        // per matching parent.
        foreach (var reference in field["referenceTo"] as Newtonsoft.Json.Linq.JToken[])
        {
            var parent = Find(referenced, reference.Value<string>());

            // A parent that is missing or has no child relationships is skipped; the remaining
            // references of this field are still processed.
            if (parent == null || string.IsNullOrEmpty(parent["childRelationships"].ToString()))
                continue;

            DataRow parentKey = null;
            foreach (var child in parent["childRelationships"] as Newtonsoft.Json.Linq.JToken[])
            {
                var childRow = SfHelper.TabletoDataTable(child);
                // Matches the relationship whose child object and field are this table and field;
                // the child object ignores case, the field is case-sensitive, and the last match wins.
                if (childRow.Rows[0]["childSObject"].ToString().Equals(tableName, System.StringComparison.OrdinalIgnoreCase)
                    && childRow.Rows[0]["field"].ToString().Equals(field["name"]))
                {
                    parentKey = childRow.Rows[0];
                }
            }

            // If no matching relationship is found, this parent contributes no row.
            if (parentKey == null)
                continue;

            var row = dataTable.NewRow();

            // FK_NAME and PARENT_ALIAS both take the relationship name, so rows from one
            // multi-target field share that name and differ in PK_TABLE_NAME.
            row["FK_NAME"] = field["relationshipName"];
            row["PK_TABLE_SCHEMA"] = null;
            row["PK_TABLE_NAME"] = parent["name"];
            row["FK_TABLE_SCHEMA"] = null;
            row["FK_TABLE_NAME"] = tableName;
            row["PK_COLUMN_NAME"] = GetKeyField(parent);
            row["FK_COLUMN_NAME"] = field["name"];
            row["PARENT_ALIAS"] = field["relationshipName"];

            dataTable.Rows.Add(row);
        }
    }


    private static string GetKeyField(DataRow result)
    {
        // Returns the name of the first field of type id in the parent's field list; an empty
        // string means none was found and becomes PK_COLUMN_NAME.
        foreach (var res in result["fields"] as Newtonsoft.Json.Linq.JToken[])
        {
            var field = SfHelper.TabletoDataTable(res);

            if (field.Rows[0]["type"].ToString().Equals(fieldType.id.ToString()))
            {
                return field.Rows[0]["name"].ToString();
            }
        }
        return string.Empty;
    }
}
