using System.Data.Common;

namespace DynamicsCrm.Ado.Net
{
    /// <summary>
    /// A single shared instance, returned by the connection as its factory and given to the
    /// provider driver.
    /// </summary>
    public class DynDbProviderFactory : DbProviderFactory
    {
        public static readonly DynDbProviderFactory Instance = new DynDbProviderFactory();

        public override DbCommand CreateCommand()
        {
            return new DynCommand();
        }

        public override DbConnection CreateConnection()
        {
            return new DynConnection();
        }

        public override DbParameter CreateParameter()
        {
            return new DynParameter();
        }

        public override DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            return new DynConnectionStringBuilder();
        }
    }
}
