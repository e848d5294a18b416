using System.Text;
using Selmerel.Oql.Ado;
using Selmerel.Core;

namespace DynamicsCrm.Ado.Net
{
    /// <summary>
    /// CSV writer for CRM imports that writes lookup columns as an entity name and a braced id.
    /// </summary>
    public class DynCsvFileBuilder : CsvFileBuilder
    {
        public DynCsvFileBuilder(Table entity, bool isUpdate)
            : base(entity, isUpdate)
        {
        }

        private bool IsLookup(int elementIndex)
        {
            // CUSTOMER columns count as lookups even when they are not marked as foreign keys.
            return Entity.Columns[elementIndex].IsForeignKey || Entity.Columns[elementIndex].DbDataTypeName.ToUpper().
                                                                    Equals("CUSTOMER");
        }

        public string LookupTable(int elementIndex)
        {
            return Entity.Columns[elementIndex].ReferencedTable;
        }

        protected override string FormatValue(CDataObject data, int elementIndex)
        {
            // Null values are returned as null, before any lookup formatting.
            if (data.GetValue(elementIndex) == null)
                return null;

            if (!IsLookup(elementIndex))
                return base.FormatValue(data, elementIndex);

            return GetLookupText(data, base.FormatValue(data, elementIndex), elementIndex);
        }

        private string GetLookupText(CDataObject record, string value, int index)
        {
            var builder = new StringBuilder();

            // A lookup value is written with the entity name from ReferencedTable; customer columns,
            // as in SingleLoad, and columns with none set use account. For example, id X of a
            // contact lookup becomes "contact,{X}".
            var lookupTable = Entity.Columns[index].DbDataTypeName.ToUpper().Equals("CUSTOMER") ? null : LookupTable(index);
            builder.Append(string.IsNullOrEmpty(lookupTable) ? "account" : lookupTable); //entity name of lookup table

            builder.Append(",");
            builder.Append("{");
            builder.Append(value);
            builder.Append("}");
            return builder.ToString();
        }
    }
}
