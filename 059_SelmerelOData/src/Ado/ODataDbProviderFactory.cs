/*
 * Gives generic ADO.NET code one shared factory that hands out this provider's command,
 * connection, parameter, data adapter and connection-string builder.
 */
using System.Data.Common;
using Selmerel.Database;

namespace Selmerel.OData.Ado
{
    public class ODataDbProviderFactory : DbProviderFactory
    {
        /// <summary>
        /// Each Create method on this instance returns a new object.
        /// </summary>
        public static readonly ODataDbProviderFactory Instance = new ODataDbProviderFactory();
        static readonly object _Locker = new object();

        public override DbCommand CreateCommand()
        {
            return new ODataCommand();
        }

        public override DbConnection CreateConnection()
        {
            return new ODataConnection();
        }

        public override DbParameter CreateParameter()
        {
            return new ODataParameter();
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new ODataDataAdapter();
        }
        
        public override DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            return new ODataConnectionStringBuilder();
        }
    }
}
