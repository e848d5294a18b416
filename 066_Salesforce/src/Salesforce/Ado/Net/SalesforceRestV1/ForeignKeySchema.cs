/*
 * Builds a ForeignKeys schema table for one object. It lists each lookup field whose parent object
 * declares a matching child relationship. GetForeignKeySchema fetches the child's description,
 * flattens its fields, collects every distinct referenced object name, and fetches all those
 * parents in a single GetsObjects call. Each field is then checked against the parent
 * descriptions. A row is added only when a parent's childRelationships contain an entry whose
 * childSObject and field equal this table and field. Failures are wrapped in SfException in the
 * same way as for columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Salesforce.Ado.Net.SalesforceRestV1;

internal class ForeignKeySchema
{
  public static DataTable GetForeignKeySchema(SfConnection connection, string tableName)
  {
    if (String.IsNullOrEmpty(tableName))
      throw new SfException(Selmerel.Localization.Localizable.Messages.ForFOREIGNKEYSchemaCollectionChildTableNameMustBeProvided.Text);

    DataTable dataTable = BuildDataTable();

    try
    {
      var jObject = connection.GetsObject(tableName);
      if (jObject == null)
        return dataTable;

      // Uses the detailed field flattening because referenceTo and relationshipName are needed
      // below.
      var result = SfHelper.FieldsDetailstoDataTable(jObject);

      // Duplicates are removed, so a parent referenced by several fields is requested only once.
      string[] tablesNames = GetAllReferencedObjects(result);

      var referenced = connection.GetsObjects(tablesNames);

      foreach (DataRow r in result.Rows)
      {
        AddForeignKeyRow(referenced, connection, tableName, dataTable, r);
      }
    }
    catch (Exception ex)
    {
      throw new SfException(ex.Message, ex.InnerException ?? ex);
    }

    return dataTable;
  }

  /// <summary>
  /// Returns each name found in any field's referenceTo array once. The dictionary serves only as a
  /// set, and names differing only in case count as distinct. If no field references anything, the
  /// array is empty.
  /// </summary>
  private static string[] GetAllReferencedObjects(DataTable result)
  {
    var Referenced = new Dictionary<string, string>();
    var list = new List<string>(Referenced.Count);
    foreach (DataRow r in result.Rows)
    {
      // Values that are not a JToken array give null through the as cast and are skipped.
      var inner = r["referenceTo"] as JToken[];
      if (inner != null)
        foreach (var jToken in inner)
        {
          var item = jToken.Value<string>();
          if (!Referenced.ContainsKey(item))
            Referenced.Add(item, item);
        }
    }

    list.AddRange(Referenced.Keys);
    return list.ToArray();
  }

  private static DataTable BuildDataTable()
  {
    var dataTable = new DataTable("ForeignKeys")
      {
        Columns =
          {
            {"FK_NAME", typeof(string)},
            {"PK_TABLE_SCHEMA", typeof(string)},
            {"PK_TABLE_NAME", typeof(string)},
            {"FK_TABLE_SCHEMA", typeof(string)},
            {"FK_TABLE_NAME", typeof(string)},
            {"PK_COLUMN_NAME", typeof(string)},
            {"FK_COLUMN_NAME", typeof(string)},
            {"PARENT_ALIAS", typeof(string)}
          }
      }
      ;
    return dataTable;
  }

  /// <summary>
  /// Flattens each fetched parent and returns the first row whose name matches, ignoring case, for
  /// example "account" against "Account". It returns null when nothing matches, and the caller then
  /// skips that parent.
  /// </summary>
  private static DataRow Find(JObject[] referenced, string objectName)
  {
    foreach (var jObject in referenced)
    {
      var result = SfHelper.TabletoDataTable(jObject);
      foreach (DataRow row in result.Rows)
      {
        if (row["name"].ToString().ToLower().Equals(objectName.ToLower()))
        {
          return row;
        }
      }
    }

    return null;
  }

  private static void AddForeignKeyRow(JObject[] referenced, SfConnection connection, string tableName,
    DataTable dataTable, DataRow field)
  {
    // Fields without a referenceTo array, or with an empty one, are not lookups and add no row.
    if (field["referenceTo"] == null || (field["referenceTo"] as JToken[]).Length == 0)
      return;

    if (string.IsNullOrEmpty(field["relationshipName"].ToString()))
      return;

    // A field that references several objects can produce one row per parent that confirms the
    // relationship.
    foreach (var referencedTable in field["referenceTo"] as JToken[])
    {
      var refTable = Find(referenced, referencedTable.Value<string>());
      if (refTable == null || string.IsNullOrEmpty(refTable["childRelationships"].ToString()))
        continue;
      DataRow childRelationship = null;
      // The loop does not stop at a match, so if several entries match, the last one wins.
      foreach (var master in refTable["childRelationships"] as JToken[])
      {
        var result = SfHelper.TabletoDataTable(master);
        // Both comparisons are case-sensitive, unlike the name lookup in Find.
        if (result.Rows[0]["childSObject"].ToString().Equals(tableName) &&
            result.Rows[0]["field"].ToString().Equals(field["name"]))
        {
          childRelationship = result.Rows[0];
        }
      }

      if (childRelationship == null)
        continue;
      var newRow = dataTable.NewRow();
      newRow["FK_NAME"] = field["relationshipName"];
      newRow["PK_TABLE_SCHEMA"] = null;
      newRow["PK_TABLE_NAME"] = refTable["name"];
      newRow["FK_TABLE_SCHEMA"] = null;
      newRow["FK_TABLE_NAME"] = tableName;
      // The parent side of the key is the parent's id-typed field rather than anything named in
      // the relationship.
      newRow["PK_COLUMN_NAME"] = GetKeyField(refTable);
      newRow["FK_COLUMN_NAME"] = field["name"];
      // The alias repeats the relationship name used for FK_NAME.
      newRow["PARENT_ALIAS"] = field["relationshipName"];
      dataTable.Rows.Add(newRow);
    }

    return;
  }

  /// <summary>
  /// Returns the name of the first field whose type is the id type, or an empty string if the
  /// parent has none.
  /// </summary>
  private static string GetKeyField(DataRow result)
  {
    foreach (var field in result["fields"] as JToken[])
    {
      var foreignKeys = SfHelper.TabletoDataTable(field);
      if (foreignKeys.Rows[0]["type"].ToString().Equals(fieldType.id.ToString()))
      {
        return foreignKeys.Rows[0]["name"].ToString();
      }
    }

    return string.Empty;
  }
}
