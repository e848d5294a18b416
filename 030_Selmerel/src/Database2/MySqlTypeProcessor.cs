using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Selmerel.Core;

namespace Selmerel.Database2
{
    public class MySqlTypeProcessor : DbDataTypeProcessor
    {
        public MySqlTypeProcessor() { }
        /// <summary>
        /// Builds the processor from the provider's own column type list.
        /// </summary>
        public MySqlTypeProcessor(IEnumerable<DbProviderDataType> types): base(types) { }
        
        /// <summary>
        /// Builds a new dictionary on every read, so callers may change the result without
        /// affecting later reads. Each key lists the provider types a value of that kind must never
        /// map to.
        /// </summary>
        public override Dictionary<DataType,CoreDbType[]> DisallowedMappings => 
            new() { 
                 { DataType.Image, new[] {CoreDbType.Set, CoreDbType.Unknown}},
                 { DataType.Boolean, new[] {CoreDbType.Char, CoreDbType.Integer, CoreDbType.BigInt, CoreDbType.Clob}},
                 { DataType.DateTime, new[] {CoreDbType.Blob, CoreDbType.Date}},
                 { DataType.Char, new[] {CoreDbType.Boolean}},
                 { DataType.Dimensional, new[] {CoreDbType.Boolean}}
            };
    }
}
