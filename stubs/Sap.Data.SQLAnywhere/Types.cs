// Stand-in for the SAP SQL Anywhere .NET data provider (namespace Sap.Data.SQLAnywhere): its
// connection-string builder and type enum, written from the calls this product makes. It is not the vendor's code.
using System.Data.Common;

namespace Sap.Data.SQLAnywhere
{
    /// <summary>Builds and parses SQL Anywhere connection strings.</summary>
    public class SAConnectionStringBuilder : DbConnectionStringBuilder
    {
        public SAConnectionStringBuilder()
        {
        }

        public SAConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ServerName { get => GetString("ServerName"); set => this["ServerName"] = value; }

        public string DatabaseName { get => GetString("DatabaseName"); set => this["DatabaseName"] = value; }

        public string UserID { get => GetString("UserID"); set => this["UserID"] = value; }

        public string Password { get => GetString("Password"); set => this["Password"] = value; }

        /// <summary>Host name or address, optionally with ":port".</summary>
        public string Host { get => GetString("Host"); set => this["Host"] = value; }

        public string DatabaseFile { get => GetString("DatabaseFile"); set => this["DatabaseFile"] = value; }

        public string Encryption { get => GetString("Encryption"); set => this["Encryption"] = value; }

        public string DatabaseKey { get => GetString("DatabaseKey"); set => this["DatabaseKey"] = value; }

        /// <summary>The command line that starts a local database server.</summary>
        public string StartLine { get => GetString("StartLine"); set => this["StartLine"] = value; }

        public bool Pooling { get => GetBool("Pooling", true); set => this["Pooling"] = value; }

        public int MinPoolSize { get => GetInt("Min Pool Size", 0); set => this["Min Pool Size"] = value; }

        public int MaxPoolSize { get => GetInt("Max Pool Size", 100); set => this["Max Pool Size"] = value; }

        /// <summary>Seconds to wait for a connection.</summary>
        public int ConnectionTimeout { get => GetInt("Connection Timeout", 15); set => this["Connection Timeout"] = value; }

        internal string Target => !string.IsNullOrEmpty(Host) ? Host : ServerName;

        internal string DatabaseTarget => !string.IsNullOrEmpty(DatabaseName) ? DatabaseName : DatabaseFile;

        private string GetString(string keyword) => TryGetValue(keyword, out var value) ? Convert.ToString(value) : string.Empty;

        private int GetInt(string keyword, int defaultValue) => TryGetValue(keyword, out var value) ? Convert.ToInt32(value) : defaultValue;

        private bool GetBool(string keyword, bool defaultValue) => TryGetValue(keyword, out var value) ? Convert.ToBoolean(value) : defaultValue;
    }

    /// <summary>SQL Anywhere column and parameter types.</summary>
    public enum SADbType
    {
        BigInt,
        Binary,
        Bit,
        Char,
        Date,
        DateTime,
        DateTimeOffset,
        Decimal,
        Double,
        Float,
        Image,
        Integer,
        LongBinary,
        LongNVarchar,
        LongVarbit,
        LongVarchar,
        Money,
        NChar,
        NText,
        Numeric,
        NVarChar,
        Real,
        SmallDateTime,
        SmallInt,
        SmallMoney,
        SysName,
        Text,
        Time,
        TimeStamp,
        TimeStampWithTimeZone,
        TinyInt,
        UniqueIdentifier,
        UniqueIdentifierStr,
        UnsignedBigInt,
        UnsignedInt,
        UnsignedSmallInt,
        VarBinary,
        VarBit,
        VarChar,
        Xml
    }
}
