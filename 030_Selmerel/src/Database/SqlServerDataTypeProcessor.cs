/*
 * Maps SQL Server column types for the provider. It lists source and target type pairs that may
 * not be mapped, and it turns schema-reported MAX lengths into explicit "(max)" type names before
 * the base processor maps the column.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Database
{
    public class SqlServerDataTypeProcessor : DbDataTypeProcessor
    {
        /// <summary>
        /// Each key is a source DataType, and its values are the CoreDbType targets it may not map
        /// to. The getter builds a new dictionary on every access, so changes made to the result
        /// are not kept.
        /// </summary>
        public override Dictionary<DataType, CoreDbType[]> DisallowedMappings => new()
        {
            {
                DataType.Boolean,
                [CoreDbType.Int16, CoreDbType.UByte, CoreDbType.Date]
            },
            {
                DataType.ByteArray,
                [CoreDbType.Char, CoreDbType.VarChar, CoreDbType.NVarChar, CoreDbType.NText]
            },
            {
                DataType.Geography,
                [CoreDbType.Char, CoreDbType.VarChar, CoreDbType.NVarChar]
            },
            {
                DataType.Integer,
                [CoreDbType.Boolean, CoreDbType.Binary, CoreDbType.Char, CoreDbType.Xml, CoreDbType.Text, CoreDbType.NText]
            }
        };

        public SqlServerDataTypeProcessor(IEnumerable<DbProviderDataType> types) : base(types)
        {
        }

        public override void SetDataTypeFromDbSchemaType(IColumn column, DatabaseInfo dbInfo)
        {
            // A length of -1 marks a MAX column here. Only varchar, varbinary and nvarchar are
            // renamed to their "(max)" form, with the length reset to 0; other types and lengths
            // pass through unchanged.
            switch (column.DbDataTypeName)
            {
                case "varchar" when column.Length == -1:
                    column.DbDataTypeName = "varchar(max)";
                    column.Length = 0;
                    break;
                case "varbinary" when column.Length == -1:
                    column.DbDataTypeName = "varbinary(max)";
                    column.Length = 0;
                    break;
                case "nvarchar" when column.Length == -1:
                    column.DbDataTypeName = "nvarchar(max)";
                    column.Length = 0;
                    break;
            }

            // Runs after the rename, so the base mapping sees the "(max)" name and a length of 0
            // instead of -1.
            base.SetDataTypeFromDbSchemaType(column, dbInfo);
        }
    }
}
