/*
 * Turns a DataTable into an AObject with one type and one row per DataRow, and generates sample
 * JSON from an AObject's top type. The generator walks the meta tree recursively. Elements become
 * values drawn from the data option for their data type, referenced metas become nested objects,
 * and children become arrays of options.ArrayLength entries.
 */
using System.Data;
using Selmerel.Core;
using Newtonsoft.Json.Linq;

namespace Selmerel.Core
{
    public static class AObjectExtensionMethods
    {
        #region Methods

        private const string DefaultTableName = "DefaultTableName";
        
        public static AObject ToAObject(this DataTable table)
        {
            // An empty table name is replaced and written back to the table itself. The object and
            // its single type share that name, so Top finds the type.
            if (string.IsNullOrEmpty(table.TableName))
                table.TableName = DefaultTableName;

            var obj = new AObject(table.TableName);
            var type = new AType {name = table.TableName};
            obj.Types.Add(type);

            foreach (DataColumn column in table.Columns)
            {
                // Columns typed System.Type are recorded as string, and no column is marked
                // required.
                type.AddColumn(column.ColumnName,
                    column.DataType == typeof (Type) ? typeof (string) : column.DataType, isRequired: false);
            }

            foreach (DataRow row in table.Rows)
            {
                // Each row's ItemArray is passed in column order to CreateRow.
                obj.AddRow(type, row.ItemArray);
            }

            return obj;
        }

        public static string GetRandomJsonData(this AObject obj, JsonGenerationOptions options)
        {
            // Requires obj.Top, which is null when the object's name is empty or matches no type.
            return CreateObject(obj.Top.ToMeta(),options).ToString();
        }

        private static JArray CreateArray(MetaBase<MetaElement> meta, JsonGenerationOptions options)
        {
            var jArray = new JArray();

            for (int i = 0; i < options.ArrayLength; i++)
            {
                var dataOption = options.DataOptions[DataType.String];
                // A meta with any children, referenced metas or elements fills every slot with an
                // object. Otherwise each slot gets a string value, so an ArrayLength of 3 with
                // elements gives three objects.
                if (meta is {Children.Count: > 0} ||
                    meta is {Referenced.Count: > 0} ||
                    meta is {Elements.Count: > 0})
                {
                    jArray.Add(CreateObject(meta, options));
                    continue;
                }

                jArray.Add(JToken.FromObject(dataOption.GetData()));
            }

            return jArray;
        }

        private static JObject CreateObject(MetaBase<MetaElement> meta, JsonGenerationOptions options)
        {
            var jObject = new JObject();

            foreach (var item in meta.Elements)
            {
                var dataOption = options.DataOptions[item.DataType];
                var property = new JProperty(item.Name, dataOption.GetData());
                jObject.Add(property);
            }

            foreach (var item in meta.Referenced)
            {
                var obj = CreateObject(item, options);
                jObject.Add(new JProperty(item.Name, obj));
            }

            foreach (var child in meta.Children)
            {
                // A child named "item" becomes an array directly. Any other child is wrapped, so
                // "lines" gives {"lines": {"item": [...]}}.
                if (child.Name == "item")
                {
                    jObject.Add(new JProperty(child.Name, CreateArray(child, options)));
                    continue;
                }
                JObject obj = new JObject(new JProperty("item", CreateArray(child, options)));
                JProperty property = new JProperty(child.Name, obj);
                jObject.Add(property);
            }

            return jObject;
        }
        #endregion
    }
}
