using System.Data.Common;

namespace BigQuery.Ado.Net
{
    /// <summary>
    /// Supplies this provider's ADO.NET objects to generic DbProviderFactory code through the
    /// shared Instance. Each call returns a new, unconfigured object, so a created command has no
    /// connection until one is assigned.
    /// </summary>
    public class BqDbProviderFactory : DbProviderFactory
	{
		public static readonly BqDbProviderFactory Instance = new BqDbProviderFactory();

        public override DbCommand CreateCommand()
        {
            return new BqCommand();
        }

        public override DbConnection CreateConnection()
        {
            return new BqConnection();
        }

        public override DbParameter CreateParameter()
        {
            return new BqParameter();
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new BqDataAdapter();
        }

        public override DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            return new BqConnectionStringBuilder();
        }
    }
}
