// Stand-in for the DataDirect Connect for ADO.NET SQL Server data provider (namespace DDTek.SQLServer):
// its connection-string builder and enums, written from the calls this product makes. It is not the vendor's code.
using System.Data.Common;

namespace DDTek.SQLServer
{
    /// <summary>Builds and parses SQL Server connection strings.</summary>
    public class SQLServerConnectionStringBuilder : DbConnectionStringBuilder
    {
        public SQLServerConnectionStringBuilder()
        {
        }

        public SQLServerConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>Host, "host\instance" or "host,port".</summary>
        public string Server { get => GetString("Server"); set => this["Server"] = value; }

        public string DatabaseName { get => GetString("Database Name"); set => this["Database Name"] = value; }

        public string UserID { get => GetString("User ID"); set => this["User ID"] = value; }

        public string Password { get => GetString("Password"); set => this["Password"] = value; }

        public bool IntegratedSecurity { get => GetBool("Integrated Security", false); set => this["Integrated Security"] = value; }

        /// <summary>Seconds to wait for a connection.</summary>
        public int ConnectionTimeout { get => GetInt("Connection Timeout", 15); set => this["Connection Timeout"] = value; }

        internal string Target => Server;

        internal string DatabaseTarget => DatabaseName;

        private string GetString(string keyword) => TryGetValue(keyword, out var value) ? Convert.ToString(value) : string.Empty;

        private int GetInt(string keyword, int defaultValue) => TryGetValue(keyword, out var value) ? Convert.ToInt32(value) : defaultValue;

        private bool GetBool(string keyword, bool defaultValue) => TryGetValue(keyword, out var value) ? Convert.ToBoolean(value) : defaultValue;
    }

    /// <summary>SQL Server column and parameter types.</summary>
    public enum SQLServerDbType
    {
        BigInt,
        Binary,
        Bit,
        Char,
        Date,
        DateTime,
        DateTime2,
        DateTimeOffset,
        Decimal,
        Float,
        Image,
        Int,
        Money,
        NChar,
        NText,
        NVarChar,
        Real,
        SmallDateTime,
        SmallInt,
        SmallMoney,
        Text,
        Time,
        Timestamp,
        TinyInt,
        UniqueIdentifier,
        VarBinary,
        VarChar,
        Variant,
        Xml
    }

    /// <summary>How one row's value of an array-bound parameter is sent.</summary>
    public enum SQLServerParameterStatus
    {
        Default,
        Null
    }

    /// <summary>The outcome of one row of an array-bound execution.</summary>
    public enum SQLServerRowStatus
    {
        Success,
        Error,
        NoRowInserted
    }
}
