// Stand-in for the SAP HANA client for .NET (namespace Sap.Data.Hana): its connection-string builder and
// type enum, written from the calls this product makes. It is not the vendor's code.
using System.Data.Common;

namespace Sap.Data.Hana
{
    /// <summary>Builds and parses HANA connection strings.</summary>
    public class HanaConnectionStringBuilder : DbConnectionStringBuilder
    {
        public HanaConnectionStringBuilder()
        {
        }

        public HanaConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>Host and port, for example "h:30015".</summary>
        public string Server { get => GetString("Server"); set => this["Server"] = value; }

        public string Database { get => GetString("Database"); set => this["Database"] = value; }

        public string UserName { get => GetString("UserName"); set => this["UserName"] = value; }

        public string Password { get => GetString("Password"); set => this["Password"] = value; }

        public bool Pooling { get => GetBool("Pooling", true); set => this["Pooling"] = value; }

        public int MinPoolSize { get => GetInt("Min Pool Size", 0); set => this["Min Pool Size"] = value; }

        public int MaxPoolSize { get => GetInt("Max Pool Size", 100); set => this["Max Pool Size"] = value; }

        /// <summary>Seconds to wait for a connection.</summary>
        public int ConnectionTimeout { get => GetInt("Connect Timeout", 15); set => this["Connect Timeout"] = value; }

        internal string Target => Server;

        internal string DatabaseTarget => Database;

        private string GetString(string keyword) => TryGetValue(keyword, out var value) ? Convert.ToString(value) : string.Empty;

        private int GetInt(string keyword, int defaultValue) => TryGetValue(keyword, out var value) ? Convert.ToInt32(value) : defaultValue;

        private bool GetBool(string keyword, bool defaultValue) => TryGetValue(keyword, out var value) ? Convert.ToBoolean(value) : defaultValue;
    }

    /// <summary>HANA column and parameter types.</summary>
    public enum HanaDbType
    {
        AlphaNum,
        BigInt,
        Blob,
        Boolean,
        Clob,
        Date,
        Decimal,
        Double,
        Integer,
        NClob,
        NVarChar,
        Real,
        SecondDate,
        ShortText,
        SmallDecimal,
        SmallInt,
        Text,
        Time,
        TimeStamp,
        TinyInt,
        VarBinary,
        VarChar
    }
}
