/*
 * Supports Netezza and generic ODBC data sources through System.Data.Odbc.
 * NetezzaConnectionStringBuilder assembles a keyword connection string for the NetezzaSQL driver
 * from DatabaseInfo and checks that DSN-mode settings name a DSN. NetezzaDataTypes maps Netezza
 * type names to core types and OdbcType values. The Netezza driver wires the type list, the
 * builder and the provider together on top of the generic ODBC driver.
 * GenericOdbcConnectionStringBuilder either passes through a full connection string or builds one
 * from a DSN with optional credentials, and its Verify method requires whichever of the two the
 * mode needs.
 */
#pragma warning disable 1591
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Oql;
using Selmerel.Packaging;
using System;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
namespace Selmerel.Database
{

    public class NetezzaConnectionStringBuilder : ConnectionStringBuilder
    {
        /// <summary>
        /// Server and database are added only when they are non-null, while user, password and DSN
        /// are skipped when null or empty. The port and the driver keyword are always written.
        /// </summary>
        protected override string BuildString(DatabaseInfo dbInfo)
        {
            var builder = new OdbcConnectionStringBuilder();

            if (dbInfo.Server != null)
            {
                builder["servername"] = dbInfo.Server;
            }

            if (dbInfo.Database != null)
            {
                builder["database"] = dbInfo.Database;
            }

            builder["port"] = Convert.ToUInt32(dbInfo.Port);

            if (!String.IsNullOrEmpty(dbInfo.OdbcDataSource))
            {
                builder.Dsn = dbInfo.OdbcDataSource;
            }

            if (!String.IsNullOrEmpty(dbInfo.User))
            {
                builder["username"] = dbInfo.User;
            }

            if (!String.IsNullOrEmpty(dbInfo.Password))
            {
                builder["password"] = dbInfo.Password;
            }

            // Always names the NetezzaSQL ODBC driver, even when a DSN is also set.
            builder["Driver"] = "{NetezzaSQL}";
            return builder.ConnectionString;
        }

        /// <summary>
        /// Only DSN mode is checked here; in that mode a missing or empty data source name is
        /// rejected.
        /// </summary>
        protected override void Verify(DatabaseInfo info)
        {
            if (info.OdbcConnectionInfoType == OdbcConnectionInfoType.DSN &&
               (String.IsNullOrEmpty(info.OdbcDataSource)))
            {
                throw new DbProviderException(Messages.ConnectionInformationMustHaveADSN.Text);
            }
        }
    }
    /// <summary>
    /// Every entry passes 0 where the DB2 list gives type sizes. Several names share a core type:
    /// float and real both map to Single with OdbcType.Real, and byteint maps to Int16.
    /// </summary>
    public class NetezzaDataTypes : DbDataTypeList
    {

        public NetezzaDataTypes()
            : base(typeof(OdbcType))
        {
            Add("boolean", CoreDbType.Boolean, OdbcType.Bit, 0, true, 0, 0, null, false, false);

            Add("numeric", CoreDbType.Decimal, OdbcType.Decimal, 0, true, 0, 0, null, true, false);

            Add("float", CoreDbType.Single, OdbcType.Real, 0, true, 0, 0, null, false, false);
            Add("real", CoreDbType.Single, OdbcType.Real, 0, true, 0, 0, null, false, false);
            Add("double", CoreDbType.Double, OdbcType.Double, 0, true, 0, 0, null, false, false);

            Add("smallint", CoreDbType.Int16, OdbcType.SmallInt, 0, true, 0, 0, null, false, false);
            Add("integer", CoreDbType.Int32, OdbcType.Int, 0, true, 0, 0, null, false, false);
            Add("bigint", CoreDbType.Int64, OdbcType.BigInt, 0, true, 0, 0, null, false, false);

            Add("char", CoreDbType.Char, OdbcType.Char, 0, true, 0, 0, null, false, false);
            Add("varchar", CoreDbType.NVarChar, OdbcType.VarChar, 0, true, 0, 0, null, false, false);
            Add("nchar", CoreDbType.NChar, OdbcType.NChar, 0, true, 0, 0, null, false, false);
            Add("nvarchar", CoreDbType.NVarChar, OdbcType.NVarChar, 0, true, 0, 0, null, false, false);

            Add("timestamp", CoreDbType.Timestamp, OdbcType.Timestamp, 0, true, 0, 0, null, false, false);

            Add("byteint", CoreDbType.Int16, OdbcType.TinyInt, 0, true, 0, 0, null, false, false);
            Add("date", CoreDbType.Date, OdbcType.Date, 0, true, 0, 0, null, false, false);
            Add("time", CoreDbType.DateTime, OdbcType.Time, 0, true, 0, 0, null, false, false);
            Add("decimal", CoreDbType.Decimal, OdbcType.Decimal, 0, true, 0, 0, null, false, false);
            // TIMETZ is matched by its upper-case name and stored as a DateTime.
            Add("TIMETZ", CoreDbType.DateTime, OdbcType.DateTime, 0, true, 0, 0, null, false, false);
        }
    }

    [DbProvider("Netezza", DataProviderType.Netezza, "Netezza",
                 FactoryClassName = "System.Data.Odbc.OdbcFactory",
                 FactoryLocationType = DbProviderFactoryLocationType.GAC)]
    public class NetezzaDbProviderDriver : OdbcProviderDriverGeneric
    {
        public NetezzaDbProviderDriver()
                : base(new NetezzaDataTypes())
        {
        }

        /// <summary>
        /// Returns default attributes whatever the database or connection.
        /// </summary>
        public override OdbcDriverAttributes GetDriverAttributes(DatabaseInfo dbInfo, IDbConnection connection)
        {
            return new OdbcDriverAttributes();
        }

        protected override IDbProvider CreateProviderImp()
        {
            return new NetezzaDbProvider(this);
        }

        protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
        {
            return new NetezzaConnectionStringBuilder();
        }
    }

    /// <summary>
    /// Outside DSN mode the user's connection string is used as given. In DSN mode the string is
    /// built from the DSN name and any credentials supplied.
    /// </summary>
    public class GenericOdbcConnectionStringBuilder : ConnectionStringBuilder
    {
        protected override string BuildString(DatabaseInfo info)
        {
            try
            {
                var builder = new OdbcConnectionStringBuilder();
                if (info.OdbcConnectionInfoType != OdbcConnectionInfoType.DSN)
                {
                    // Round-tripping the string through the ODBC builder parses it and re-emits it
                    // in the builder's normalized form.
                    builder.ConnectionString = info.ConnectionString;
                    return builder.ConnectionString;
                }
                if (!String.IsNullOrEmpty(info.OdbcDataSource))
                {
                    builder.Dsn = info.OdbcDataSource;
                }

                if (!String.IsNullOrEmpty(info.User))
                {
                    // Uses the standard ODBC Uid and Pwd keywords, added only when the values are
                    // non-empty.
                    builder["Uid"] = info.User;
                }

                if (!String.IsNullOrEmpty(info.Password))
                {
                    builder["Pwd"] = info.Password;
                }

                return builder.ConnectionString;
            }
            catch (Exception ex)
            {
                // Malformed strings rejected by the ODBC builder surface as a DbProviderException
                // with the original as its inner exception.
                throw new DbProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Exactly one requirement applies per mode: a connection string outside DSN mode, or a
        /// data source name in DSN mode.
        /// </summary>
        protected override void Verify(DatabaseInfo info)
        {
            if (info.OdbcConnectionInfoType != OdbcConnectionInfoType.DSN)
                if (String.IsNullOrEmpty(info.ConnectionString))
                    throw new DbProviderException(Messages.ConnectionInformationMustHaveAConnectionString.Text);
            if (info.OdbcConnectionInfoType == OdbcConnectionInfoType.DSN)
                if (String.IsNullOrEmpty(info.OdbcDataSource))
                    throw new DbProviderException(Messages.ConnectionInformationMustHaveADSN.Text);
        }
    }
}
#pragma warning disable 1591
