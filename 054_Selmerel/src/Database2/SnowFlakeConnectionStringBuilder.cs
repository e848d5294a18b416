/*
 * Fills an SfConnectionStringBuilder from DatabaseInfo. Null fields are skipped so their keys
 * never appear. The connection timeout is always written as text, for example 60 becomes "60", and
 * the resulting string is returned.
 */
using Selmerel.Core;
using Selmerel.Database;

namespace Selmerel.Database2
{
	public class SnowflakeConnectionStringBuilder: ConnectionStringBuilder
	{
        protected override string BuildString(DatabaseInfo dbInfo)
        {
            SfConnectionStringBuilder sb = new SfConnectionStringBuilder();
            
			if (dbInfo.Database != null)
			{
				sb.Database = dbInfo.Database;
			}
			
			if (dbInfo.User != null)
			{
				sb.User = dbInfo.User;
			}
			
			if (dbInfo.Password != null)
			{
				sb.Password = dbInfo.Password;
			}
			
			if (dbInfo.Server != null)
			{
                sb.Server = dbInfo.Server;
            }

            if (dbInfo.Account != null)
            {
                sb.Account = dbInfo.Account;
            }

            if (dbInfo.Schema != null)
            {
                sb.Schema = dbInfo.Schema;
            }

            if (dbInfo.Warehouse != null)
            {
                sb.Warehouse = dbInfo.Warehouse;
            }

            if (dbInfo.Role != null)
            {
                sb.Role = dbInfo.Role;
            }

            sb.ConnectionTimeout = dbInfo.ConnectionTimeOut.ToString();
            
            return sb.ConnectionString;
        }		
	}
}
