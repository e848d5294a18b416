/*
 * Flattens JSON from the Salesforce API into DataTables, reading either an array of objects under
 * "fields", "sobjects" or "records", or a single object. Each method makes two passes: the first
 * adds one column per distinct property name found in any element, and the second adds one row per
 * element, filling only the columns that element has and leaving the rest DBNull. Values are
 * stored as strings via JToken.ToString, except that the detail and single-object conversions keep
 * a few named properties as JToken arrays. Converting records also returns the paging URL.
 */
using System.Data;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Salesforce.Ado.Net
{
    public class SfHelper
    {
        public static DataTable FieldstoDataTable(JObject json)
        {
            var dt = new DataTable();

            // The key must be present; each element of its array becomes one row.
            var fields = json["fields"];
            //Add Columns
            foreach (var token in fields.Children().Children())
            {
                // A column is added only the first time a name is seen, so the schema is the union
                // of names across elements: [{"a":1},{"a":2,"b":3}] gives columns a and b.
                var column = token as JProperty;
                if (column != null && dt.Columns[column.Name] == null)
                    dt.Columns.Add(column.Name, typeof(string));
            }

            //Add Rows from JSON

            foreach (var row in fields.Children())
            {
                // With that input, the first row leaves b as DBNull and the second fills both
                // columns.
                var dr = dt.NewRow();

                foreach (var token in row.Children())
                {
                    // ToString gives a scalar's plain text (2 becomes "2") and a nested object or
                    // array as JSON text.
                    var value = token as JProperty;
                    if (value != null)
                        dr[value.Name] = value.Value.ToString();
                }

                dt.Rows.Add(dr);
            }

            return dt;
        }

        public static DataTable FieldsDetailstoDataTable(JObject json)
        {
            var dt = new DataTable();

            var fields = json["fields"];

            //Add Columns
            foreach (var token in fields.Children().Children())
            {
                var column = token as JProperty;
                // The column type comes from the name: referenceTo and childRelationships get
                // JToken[] columns so their items stay tokens, and every other name gets a string
                // column.
                if (column != null && dt.Columns[column.Name] == null)
                    if (column.Name.Equals("referenceTo") | column.Name.Equals("childRelationships"))
                    {
                        dt.Columns.Add(column.Name, typeof(JToken[]));
                    }
                    else
                    {
                        dt.Columns.Add(column.Name, typeof(string));
                    }
            }

            //Add Rows from JSON

            foreach (var row in fields.Children())
            {
                var dr = dt.NewRow();

                foreach (var token in row.Children())
                {
                    var value = token as JProperty;
                    if (value == null)
                        continue;

                    if (value.Name.Equals("referenceTo") | value.Name.Equals("childRelationships"))
                    {
                        // Counts the children first to size the array, then copies each one,
                        // matching the JToken[] column chosen above.
                        var jta = new JToken[value.Value.Children().Count()];
                        var i = 0;
                        foreach (var b in value.Value.Children())
                        {
                            jta[i] = b;
                            i++;
                        }

                        dr[value.Name] = jta;
                    }
                    else
                    {
                        dr[value.Name] = value.Value.ToString();
                    }
                }

                dt.Rows.Add(dr);
            }

            return dt;
        }

        /// <summary>
        /// Builds a one-row table from a single object; childRelationships and fields hold JToken[]
        /// of their children, and the other properties hold strings.
        /// </summary>
        public static DataTable TabletoDataTable(JToken row)
        {
            var dt = new DataTable();

            foreach (var token in row.Children())
            {
                var column = token as JProperty;
                if (column != null && dt.Columns[column.Name] == null)
                    if (column.Name.Equals("childRelationships") | column.Name.Equals("fields"))
                    {
                        dt.Columns.Add(column.Name, typeof(JToken[]));
                    }
                    else
                    {
                        dt.Columns.Add(column.Name, typeof(string));
                    }
            }

            //Add Rows from JSON

            var dr = dt.NewRow();

            foreach (var token in row.Children())
            {
                var value = token as JProperty;
                if (value == null)
                    continue;

                if (value.Name.Equals("childRelationships") | value.Name.Equals("fields"))
                {
                    dr[value.Name] = value.Value.Children().ToArray();
                }
                else
                {
                    dr[value.Name] = value.Value.ToString();
                }
            }

            dt.Rows.Add(dr);
            return dt;
        }

        /// <summary>
        /// Parses the text and delegates; JObject.Parse throws if the root is not a JSON object.
        /// </summary>
        public static DataTable TableSchematoDataTable(string json)
        {
            return TableSchematoDataTable(JObject.Parse(json));
        }

        public static DataTable TableSchematoDataTable(JObject jArray)
        {
            var dt = new DataTable();
            // Expects the objects under the "sobjects" key and otherwise uses the same two passes
            // as FieldstoDataTable.
            var sobjects = jArray["sobjects"];

            //Add Columns
            foreach (var token in sobjects.Children().Children())
            {
                var column = token as JProperty;
                if (column != null && dt.Columns[column.Name] == null)
                    dt.Columns.Add(column.Name, typeof(string));
            }

            //Add Rows from JSON

            foreach (var row in sobjects.Children())
            {
                var dr = dt.NewRow();

                foreach (var token in row.Children())
                {
                    var value = token as JProperty;
                    if (value != null)
                        dr[value.Name] = value.Value.ToString();
                }
                dt.Rows.Add(dr);
            }

            return dt;
        }

        public static DataTable RecordstoDataTable(JObject json, out string nextrecordurl)
        {
            var dt = new DataTable();

            // When the key is absent, nextrecordurl is set to the empty string, so a caller can
            // keep fetching pages until it gets an empty value back.
            var nextrecord = json["nextRecordsUrl"];
            if (nextrecord != null)
            {
                nextrecordurl = nextrecord.Value<string>();
            }
            else
            {
                nextrecordurl = string.Empty;
            }

            var records = json["records"];

            //Add Columns
            foreach (var token in records.Children().Children())
            {
                var column = token as JProperty;
                if (column != null && dt.Columns[column.Name] == null)
                    dt.Columns.Add(column.Name, typeof(string));
            }

            //Add Rows from JSON

            foreach (var row in records.Children())
            {
                var dr = dt.NewRow();

                foreach (var token in row.Children())
                {
                    var value = token as JProperty;
                    if (value != null)
                        dr[value.Name] = value.Value.ToString();
                }

                dt.Rows.Add(dr);
            }

            return dt;
        }
    }
}
