/*
 * Builds a SAP HANA connection string from DatabaseInfo with HanaConnectionStringBuilder, copying
 * only the fields that are not null and fixing pooling at 1 to 100 connections.
 */
using System;
using Selmerel.Core;
using Selmerel.Database;

namespace Selmerel.Database2
{
	public class SapHanaConnectionStringBuilder: ConnectionStringBuilder
	{
        protected override string BuildString(DatabaseInfo dbInfo)
        {
            Sap.Data.Hana.HanaConnectionStringBuilder sb = new Sap.Data.Hana.HanaConnectionStringBuilder();
            			if (dbInfo.Server != null)
			{
				// Host and port are joined as "host:port", for example "db1" and 30015 give
				// "db1:30015".
				sb.Server = dbInfo.Server + ":" + dbInfo.Port;
			}
			
			if (dbInfo.Database != null)
			{
				sb.Database = dbInfo.Database;
			}
			
			if (dbInfo.User != null)
			{
				sb.UserName = dbInfo.User;
			}
			
			if (dbInfo.Password != null)
			{
				sb.Password = dbInfo.Password;
			}

			sb.Pooling = true;
			sb.MinPoolSize = 1;
            sb.MaxPoolSize = 100;
            // Convert.ToInt32 throws if the stored timeout cannot be converted to an integer.
            sb.ConnectionTimeout = Convert.ToInt32(dbInfo.ConnectionTimeOut);
            return sb.ConnectionString;
        }		
	}
}
