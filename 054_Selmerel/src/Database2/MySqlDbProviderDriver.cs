/*
 * Registers MySQL with the provider framework through the attribute and hands the base the MySQL
 * type catalogue and a client factory. From these the base builds providers, connection string
 * builders and parameters. MySQL-specific escaping of strings and timestamp parameters is added by
 * overrides.
 */
using System;
using System.Data.Common;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Packaging;
using MySql.Data.MySqlClient;

namespace Selmerel.Database2
{
    [DbProviderAttribute("MySql", DataProviderType.MySql, "MySQL")]
    public class MySqlDbProviderDriver : DbProviderDriverBase
    {
        public MySqlDbProviderDriver()
            : base(new MySqlDataTypes(), MySqlClientFactory.Instance)
        {
        }
        /// <summary>
        /// Lets a subclass supply another factory while keeping the MySQL type catalogue.
        /// </summary>
        protected MySqlDbProviderDriver(DbProviderFactory factory)
            : base(new MySqlDataTypes(), factory)
        {
        }

        protected override IDbProvider CreateProviderImp()
        {
            return new MySqlDbProvider(this);
        }

        protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
        {
            return new MySqlConnectionStringBuilder();
        }

        public override string EscapeString(string str)
        {
            // A string starting with a double quote goes to MySqlHelper.DoubleQuoteString; any
            // other string has each single quote doubled, so it's becomes it''s, and an empty
            // string comes back empty.
            return str.Length > 0 && str[0] == '"' ? MySqlHelper.DoubleQuoteString(str) : str.Replace("'", "''");
        }

        public override DbParameter CreateParameter(string parameterName, CoreDbType type)
        {
            var p = (MySqlParameter)base.CreateParameter(parameterName, type);

            // Only Timestamp is overridden; every other type keeps the parameter type the base
            // set.
            switch (type)
            {
                case CoreDbType.Timestamp:
                    p.MySqlDbType = MySqlDbType.Timestamp;
                    break;
            }

            return p;
        }
    }
}
