/*
 * Supplies a PostgreSQL type processor whose two constructors pass straight to
 * DbDataTypeProcessor, one of them with a list of provider data types. Its only override names,
 * for each listed DataType, the CoreDbType values that may not be mapped to it.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Database2
{
    public class PostgreSqlTypeProcessor : DbDataTypeProcessor
    {
        public PostgreSqlTypeProcessor()
        {
        }

        public PostgreSqlTypeProcessor(IEnumerable<DbProviderDataType> types) : base(types)
        {
        }

        /// <summary>
        /// A new dictionary is built on every read, so a caller that edits the result does not
        /// change what later reads see.
        /// </summary>
        public override Dictionary<DataType, CoreDbType[]> DisallowedMappings => new Dictionary<DataType, CoreDbType[]>
        {
            {
                DataType.String, new[]
                {
                    CoreDbType.NText, CoreDbType.NVarChar, CoreDbType.NChar
                }
            },
            {
                DataType.Integer, new[]
                {
                    CoreDbType.NVarChar, CoreDbType.UByte, CoreDbType.NChar, CoreDbType.VarChar, CoreDbType.Single
                }
            },
            {DataType.Date, new[] {CoreDbType.Single}},
            {DataType.Guid, new[] {CoreDbType.Int64}}
        };
    }
}
