/*
 * Specializes the base data type processor with its own DisallowedMappings table, keyed by
 * DataType; both constructors only forward to the base class.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Selmerel.Core;

namespace Selmerel.Database2
{
    public class MySqlTypeProcessor : DbDataTypeProcessor
    {
        public MySqlTypeProcessor() { }
        public MySqlTypeProcessor(IEnumerable<DbProviderDataType> types): base(types) { }
        
        /// <summary>
        /// The expression body builds a fresh dictionary on every read, so a caller that edits the
        /// returned table leaves later reads unchanged.
        /// </summary>
        public override Dictionary<DataType,CoreDbType[]> DisallowedMappings => 
            new() { 
                 { DataType.Image, new[] {CoreDbType.Unsupported}},
                 { DataType.Boolean, new[] {CoreDbType.Char, CoreDbType.Int32, CoreDbType.Int64, CoreDbType.LongText}},
                 { DataType.Date, new[] {CoreDbType.Blob, CoreDbType.Date}},
                 { DataType.String, new[] {CoreDbType.Boolean}},
                 { DataType.Geometry, new[] {CoreDbType.Boolean}}
            };
    }
}
