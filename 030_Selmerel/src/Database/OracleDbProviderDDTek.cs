/*
 * Oracle provider for a legacy driver that uses positional '?' parameter markers and a three-slot
 * restriction array when listing tables. After a connection opens, it switches the session's
 * current schema whenever the database info names one, so unqualified names resolve there. The
 * display details name the server and user, plus the database when asked.
 */
using System;
using System.Data;
using Selmerel.Core;
using Selmerel.Localization;


namespace Selmerel.Database
{
	public class OracleDbProviderDDTek : OracleDbProviderBase
	{
		public OracleDbProviderDDTek(IDbProviderDriver driver) : base(driver) 
		{
			_ProviderType = DataProviderType.Oracle;
		}
        public string LicenseCode { get { return "Oracle"; } }
		public override string GetDetail(DatabaseInfo info, bool includeDatabase = true)
		{
            if (!includeDatabase)
            {
                return string.Format(Selmerel.Localization.Localizable.Strings.OracleLegacyP0_UserP1, info.Server, info.User);
            }
            else
            {
                return string.Format(Selmerel.Localization.Localizable.Strings.OracleLegacyP0_DBP1UserP2, info.Server, info.Database, info.User);
            }
        }

		public override string GetParameterMarker(string name)
		{
			return "?";
		}

		public override IDbConnection CreateAndOpenConnection(DatabaseInfo dbInfo, IServerComponentHost host = null, HostConnectionUsage usage = HostConnectionUsage.None)
		{
			// Only the connection info is passed to the base; the host and usage arguments are not
			// forwarded. The session change runs on the connection that was just opened.
			IDbConnection connection = base.CreateAndOpenConnection(dbInfo);
			if (!string.IsNullOrWhiteSpace(dbInfo.Schema))
			{
				var result = ExecuteNonQuery("ALTER SESSION SET CURRENT_SCHEMA=" +
				                             BuildTableName(dbInfo.Schema), connection);
			}


			return connection;
		}

		public override string[] GetTableListRestrictions(DatabaseInfo info, TableInfo tableInfo)
		{
            // Owner goes in slot 0 and table name in slot 1, both upper-cased; slot 2 is never
            // set, so it stays null and does not filter.
            var restrictionValues = new string[3];
            if (tableInfo != null)
			{
				if (string.IsNullOrEmpty(tableInfo.Schema))
				{
					if (string.IsNullOrEmpty(info.User))
						restrictionValues[0] = null;
					else
						restrictionValues[0] = info.User.ToUpper();
				}
                else
				{
					restrictionValues[0] = tableInfo.Schema.ToUpper();
				}
				if (!string.IsNullOrEmpty(tableInfo.Name))
					restrictionValues[1] = tableInfo.Name.ToUpper();
			}
			else
			{
				if (!string.IsNullOrEmpty(info.Schema))
					restrictionValues[0] = info.Schema.ToUpper();
			}


			return restrictionValues;
		}
		
		public override object ProcessParamValue(object value, DataType dataType=DataType.Unknown)
		{
			// A DateTimeOffset is sent as its UTC DateTime; every other value passes through
			// unchanged.
			if (value is DateTimeOffset)
				return ((DateTimeOffset)value).UtcDateTime;
			else
				return value;
		}


    }
}
