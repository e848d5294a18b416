/*
 * Singleton factory that links the provider's types so generic ADO.NET code can create them;
 * SfConnection.DbProviderFactory returns Instance. Each Create method returns a new, unconfigured
 * object.
 */
using System.Data.Common;

namespace Salesforce.Ado.Net.Legacy
{
    public class SfDbProviderFactory : DbProviderFactory
    {
        /// <summary>
        /// DbProviderFactories looks for a public static field named Instance when a factory is
        /// registered by type.
        /// </summary>
        public static readonly SfDbProviderFactory Instance = new SfDbProviderFactory();

        public override DbCommand CreateCommand()
        {
            return new SfCommand();
        }

        public override DbConnection CreateConnection()
        {
            return new SfConnection();
        }

        public override DbParameter CreateParameter()
        {
            return new SfParameter();
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new SfDataAdapter();
        }

        public override DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            return new SfConnectionStringBuilder();
        }
    }
}
