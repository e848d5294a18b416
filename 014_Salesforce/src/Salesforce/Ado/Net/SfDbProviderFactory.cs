/*
 * Supplies the provider's ADO.NET objects through one shared Instance, which SfConnection returns
 * as its provider factory; each Create call returns a new, unconfigured object.
 */
using System.Data.Common;

namespace Salesforce.Ado.Net
{
    public class SfDbProviderFactory : DbProviderFactory
    {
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
