/*
 * Lets ADO.NET code obtain the SAP command, connection, parameter, data adapter and
 * connection-string builder through DbProviderFactory, with each call returning a new instance.
 * Instance is a single shared factory, and configuration is only stored here.
 */
using Sap.Ado.Net;
using System.Data.Common;

namespace Sap.Ado.Net
{
    public class SapDbProviderFactory : DbProviderFactory
    {
        public static readonly SapDbProviderFactory Instance = new SapDbProviderFactory();
        public SapRfcConfiguration configuration { get; set; }

        public override DbCommand CreateCommand()
        {
            return new SapCommand();
        }

        public override DbConnection CreateConnection()
        {
            return new SapConnection();
        }

        public override DbParameter CreateParameter()
        {
            return new SapParameter();
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new SapDataAdapter();
        }

        public override DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            return new SapConnectionStringBuilder();
        }
    }
}
