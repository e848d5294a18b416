/*
 * Single shared factory, returned by SfConnection's DbProviderFactory, that creates the
 * connector's command, connection, parameter, adapter and builder types. Commands it creates have
 * no connection until one is assigned.
 */
using System.Data.Common;
using System.Security;

namespace Salesforce.Ado.Net.SalesforceRestV1
{
    public class SfDbProviderFactory : DbProviderFactory
    {
        public static readonly SfDbProviderFactory Instance = new SfDbProviderFactory();

        public override DbCommand CreateCommand() => new SfCommand();

        public override DbConnection CreateConnection() => new SfConnection();

        public override DbParameter CreateParameter() => new SfParameter();

        public override DbDataAdapter CreateDataAdapter() => new SfDataAdapter();

        public override DbConnectionStringBuilder CreateConnectionStringBuilder() => new SfConnectionStringBuilder();
    }
}
