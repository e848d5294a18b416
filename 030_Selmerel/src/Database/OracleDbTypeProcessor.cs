/*
 * Normalises Oracle type names before the shared DbDataTypeProcessor logic sees them, so that
 * length, precision and fractional-second specifiers in parentheses do not stop a name from
 * matching a known provider type. GetDbDataType removes one parenthesised group, and only under
 * set conditions. The column-level overrides remove every group from TIMESTAMP and INTERVAL names
 * and write the result back onto the column before they delegate. DisallowedMappings lists the
 * core type pairings that the base class must not pick for Oracle.
 */
using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Selmerel.Database
{
    internal class OracleDbTypeProcessor : DbDataTypeProcessor
    {
        /// <summary>
        /// Matches one parenthesised group with no closing bracket inside it, such as "(6)" or
        /// "(10,2)"; Regex.Replace removes every such group in a name.
        /// </summary>
        private const string ParenthesesPattern = @"\([^)]*\)";

        public OracleDbTypeProcessor()
        {
        }

        public OracleDbTypeProcessor(IEnumerable<DbProviderDataType> types)
            : base(types)
        {
        }

        /// <summary>
        /// A new dictionary is built on each read, so a caller that edits the returned dictionary
        /// does not change what later reads see.
        /// </summary>
        public override Dictionary<DataType, CoreDbType[]> DisallowedMappings =>
            new Dictionary<DataType, CoreDbType[]>
            {
                { DataType.Date, new[] { CoreDbType.TimeSpan } },
                { DataType.Boolean, new[] { CoreDbType.BitArray } },
                { DataType.Real, new[] { CoreDbType.Date } },
                { DataType.Integer, new[] { CoreDbType.RowId } },
                { DataType.TimeSpan, new[] { CoreDbType.DateTime } },
                { DataType.Guid, new[] { CoreDbType.DateTime, CoreDbType.Date } },
            };

        public override IDbProviderDataType GetDbDataType(string name, long length = 0, int scale = 0, DatabaseInfo dbInfo = null)
        {
            // Only the first "(" and the first ")" are used, so this step removes at most one
            // group. It qualifies when the inner text is "*" or a whole integer, or when the name
            // starts with "number". "VARCHAR2(50)" becomes "VARCHAR2" and "NUMBER(10,2)" becomes
            // "NUMBER", while "XYZ(a,b)" is left intact.
            int openIndex = name.IndexOf('(');
            int closeIndex = name.IndexOf(')');

            if (openIndex != -1 && closeIndex != -1)
            {
                string inner = name.Substring(openIndex + 1, closeIndex - openIndex - 1);
                if (inner == "*" || int.TryParse(inner, out _) || name.StartsWith("number", StringComparison.CurrentCultureIgnoreCase))
                {
                    name = name.Remove(openIndex, closeIndex - openIndex + 1);
                }
            }

            return base.GetDbDataType(name, length, scale, dbInfo);
        }

        public override string GetColumnTypeString(IColumn column)
        {
            // The stripped name is assigned back to the column, so the change lasts after this
            // call; "TIMESTAMP(6) WITH TIME ZONE" becomes "TIMESTAMP WITH TIME ZONE".
            if (column.DbDataTypeName?.StartsWith("TIMESTAMP", StringComparison.CurrentCultureIgnoreCase) == true)
            {
                column.DbDataTypeName = Regex.Replace(column.DbDataTypeName, ParenthesesPattern, string.Empty);
            }

            return base.GetColumnTypeString(column);
        }

        public override void SetDataTypeFromDbSchemaType(IColumn column, DatabaseInfo dbInfo)
        {
            // INTERVAL names are stripped here too, so "INTERVAL DAY(2) TO SECOND(6)" becomes
            // "INTERVAL DAY TO SECOND" before the base class maps the name to a data type.
            if (column.DbDataTypeName?.StartsWith("TIMESTAMP", StringComparison.CurrentCultureIgnoreCase) == true
                || column.DbDataTypeName?.StartsWith("INTERVAL", StringComparison.CurrentCultureIgnoreCase) == true)
            {
                column.DbDataTypeName = Regex.Replace(column.DbDataTypeName, ParenthesesPattern, string.Empty);
            }

            base.SetDataTypeFromDbSchemaType(column, dbInfo);
        }
    }
}
