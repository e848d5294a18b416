// Stand-in for the Vertica ADO.NET data provider (namespace Vertica.Data.VerticaClient): its
// connection-string builder and type enum, written from the calls this product makes. It is not the vendor's code.
using System.Data.Common;

namespace Vertica.Data.VerticaClient
{
    /// <summary>Builds and parses Vertica connection strings.</summary>
    public class VerticaConnectionStringBuilder : DbConnectionStringBuilder
    {
        public VerticaConnectionStringBuilder()
        {
        }

        public VerticaConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string Host { get => GetString("Host"); set => this["Host"] = value; }

        public int Port { get => GetInt("Port", 5433); set => this["Port"] = value; }

        public string Database { get => GetString("Database"); set => this["Database"] = value; }

        public string User { get => GetString("User"); set => this["User"] = value; }

        public string Password { get => GetString("Password"); set => this["Password"] = value; }

        public bool Pooling { get => GetBool("Pooling", false); set => this["Pooling"] = value; }

        public int MinPoolSize { get => GetInt("MinPoolSize", 1); set => this["MinPoolSize"] = value; }

        public int MaxPoolSize { get => GetInt("MaxPoolSize", 20); set => this["MaxPoolSize"] = value; }

        /// <summary>Seconds to wait for a connection.</summary>
        public int ConnectionTimeout { get => GetInt("Connection Timeout", 0); set => this["Connection Timeout"] = value; }

        internal string Target => string.IsNullOrEmpty(Host) ? string.Empty : $"{Host}:{Port}";

        internal string DatabaseTarget => Database;

        private string GetString(string keyword) => TryGetValue(keyword, out var value) ? Convert.ToString(value) : string.Empty;

        private int GetInt(string keyword, int defaultValue) => TryGetValue(keyword, out var value) ? Convert.ToInt32(value) : defaultValue;

        private bool GetBool(string keyword, bool defaultValue) => TryGetValue(keyword, out var value) ? Convert.ToBoolean(value) : defaultValue;
    }

    /// <summary>Vertica column and parameter types.</summary>
    public enum VerticaType
    {
        Binary,
        Bit,
        BigInt,
        Char,
        Date,
        Decimal,
        Double,
        Int32,
        IntervalDay,
        IntervalDayToHour,
        IntervalDayToMinute,
        IntervalDay2Second,
        IntervalHour,
        IntervalHourToMinute,
        IntervalHourToSecond,
        IntervalMinute,
        IntervalMinuteToSecond,
        IntervalMonth,
        IntervalSecond,
        IntervalYear,
        IntervalYearToMonth,
        LongVarBinary,
        LongVarChar,
        Numeric,
        Time,
        TimeWithTimeZone,
        Timestamp,
        TimestampWithTimeZone,
        Uuid,
        VarBinary,
        VarChar
    }
}
