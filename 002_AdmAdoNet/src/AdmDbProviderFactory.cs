/*
 * ADO.NET factory for this provider. AdmConnection returns the single shared Instance as its
 * DbProviderFactory, and each Create method returns a new object of the matching Adm type.
 */
using System.Data.Common;

namespace Adm.Ado.Net
{
    public class AdmDbProviderFactory : DbProviderFactory
    {
        public static readonly AdmDbProviderFactory Instance = new AdmDbProviderFactory();

        public override DbCommand CreateCommand()
        {
            return new AdmCommand();
        }

        public override DbConnection CreateConnection()
        {
            return new AdmConnection();
        }

        public override DbParameter CreateParameter()
        {
            return new AdmParameter();
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new AdmDataAdapter();
        }

        public override DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            return new AdmConnectionStringBuilder();
        }
    }
}
