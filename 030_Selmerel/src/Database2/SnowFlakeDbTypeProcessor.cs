using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Database2
{
    public class SnowFlakeDbTypeProcessor : DbDataTypeProcessor
    {
        /// <summary>
        /// Dictionary of <see cref="Selmerel.Core.DataType">DataTypes</see> and prohibited
        /// <see cref="Selmerel.Core.CoreDbType">DbTypes</see> specific to this RDBMS.
        /// </summary>
        public override Dictionary<DataType, CoreDbType[]> DisallowedMappings
        {
            get
            {
                // A new dictionary is built on every read, so callers may change the result
                // without affecting later reads.
                var dict = new Dictionary<DataType, CoreDbType[]>();

                dict.Add(DataType.ByteArray, new[] { CoreDbType.VarChar });
                dict.Add(DataType.Guid, new[] { CoreDbType.Binary });
                // Integer may not map to Binary or VarChar; any DbType not listed for a DataType
                // stays allowed.
                dict.Add(DataType.Integer, new[] { CoreDbType.Binary, CoreDbType.VarChar });

                return dict;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SnowFlakeDbTypeProcessor"/> class.
        /// </summary>
        public SnowFlakeDbTypeProcessor()
        {
        }

        /// <summary>
        /// Takes the provider's data types and hands them to the base processor unchanged.
        /// </summary>
        public SnowFlakeDbTypeProcessor(IEnumerable<DbProviderDataType> types) : base(types)
        {
        }
    }
}
