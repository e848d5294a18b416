// Stand-in for the DataDirect Connect for ADO.NET Sybase data provider (namespace DDTek.Sybase): its
// connection-string builder and enums, written from the calls this product makes. It is not the vendor's code.
using System.Data.Common;

namespace DDTek.Sybase
{
    /// <summary>Builds and parses Sybase connection strings.</summary>
    public class SybaseConnectionStringBuilder : DbConnectionStringBuilder
    {
        public SybaseConnectionStringBuilder()
        {
        }

        public SybaseConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string Host { get => GetString("Host"); set => this["Host"] = value; }

        public int Port { get => GetInt("Port", 5000); set => this["Port"] = value; }

        public string DatabaseName { get => GetString("Database Name"); set => this["Database Name"] = value; }

        public string UserID { get => GetString("User ID"); set => this["User ID"] = value; }

        public string Password { get => GetString("Password"); set => this["Password"] = value; }

        /// <summary>Seconds to wait for a connection.</summary>
        public int ConnectionTimeout { get => GetInt("Connection Timeout", 15); set => this["Connection Timeout"] = value; }

        internal string Target => string.IsNullOrEmpty(Host) ? string.Empty : $"{Host}:{Port}";

        internal string DatabaseTarget => DatabaseName;

        private string GetString(string keyword) => TryGetValue(keyword, out var value) ? Convert.ToString(value) : string.Empty;

        private int GetInt(string keyword, int defaultValue) => TryGetValue(keyword, out var value) ? Convert.ToInt32(value) : defaultValue;
    }

    /// <summary>Sybase column and parameter types.</summary>
    public enum SybaseDbType
    {
        BigInt,
        Binary,
        Bit,
        Char,
        Date,
        DateTime,
        Decimal,
        Double,
        Image,
        Int,
        Money,
        NChar,
        Numeric,
        NVarChar,
        Real,
        SmallDateTime,
        SmallInt,
        SmallMoney,
        Text,
        Time,
        Timestamp,
        TinyInt,
        UniChar,
        UniText,
        UniVarChar,
        UnsignedBigInt,
        UnsignedInt,
        UnsignedSmallInt,
        VarBinary,
        VarChar
    }

    /// <summary>The outcome of one row of an array-bound execution.</summary>
    public enum SybaseRowStatus
    {
        Success,
        Error,
        NoRowInserted
    }
}
