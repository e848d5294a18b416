using System.Data.Common;
using Selmerel.Core;
using Selmerel.Database.Drivers;
using Selmerel.Packaging;

using Microsoft.Data.SqlClient;

namespace Selmerel.Database
{
    /// <summary>
    /// SQL Server driver over Microsoft.Data.SqlClient.
    /// </summary>
    [DbProvider("SqlServer", DataProviderType.SqlServer, "SQL Server",
        FactoryLocationType = DbProviderFactoryLocationType.Default,
        FactoryClassName = "Microsoft.Data.SqlClient.SqlClientFactory")]
    public class SqlDbProviderDriverMicrosoft : DbProviderDriverBase
    {
        public SqlDbProviderDriverMicrosoft()
            : this(new SqlServerDataTypes())
        {
        }

        public SqlDbProviderDriverMicrosoft(DbDataTypeList types)
            : base(types, SqlClientFactory.Instance)
        {
        }

        protected SqlDbProviderDriverMicrosoft(DbDataTypeList types, DbProviderFactory factory)
            : base(types, factory)
        {
        }

        protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
        {
            return new SqlServerConnectionStringBuilder();
        }

        protected override IDbProvider CreateProviderImp()
        {
            return new SqlDbProviderMicrosoft(this);
        }
    }
}
