// Stand-in for the DataDirect Connect for ADO.NET Oracle data provider (namespace DDTek.Oracle): its
// connection-string builder and enums, written from the calls this product makes. It is not the vendor's code.
using System.Data.Common;

namespace DDTek.Oracle
{
    /// <summary>Builds and parses Oracle connection strings.</summary>
    public class OracleConnectionStringBuilder : DbConnectionStringBuilder
    {
        public OracleConnectionStringBuilder()
        {
        }

        public OracleConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string UserID { get => GetString("User ID"); set => this["User ID"] = value; }

        public string Password { get => GetString("Password"); set => this["Password"] = value; }

        /// <summary>For example "NTLM" for Windows authentication.</summary>
        public string AuthenticationMethod { get => GetString("Authentication Method"); set => this["Authentication Method"] = value; }

        public string TNSNamesFile { get => GetString("TNSNames File"); set => this["TNSNames File"] = value; }

        /// <summary>A net service name of the TNS names file.</summary>
        public string DataSource { get => GetString("Data Source"); set => this["Data Source"] = value; }

        public string Host { get => GetString("Host"); set => this["Host"] = value; }

        public int Port { get => GetInt("Port", 1521); set => this["Port"] = value; }

        public string ServiceName { get => GetString("Service Name"); set => this["Service Name"] = value; }

        /// <summary>Seconds to wait for a connection.</summary>
        public int ConnectionTimeout { get => GetInt("Connection Timeout", 15); set => this["Connection Timeout"] = value; }

        public bool CursorDescriptionCache { get => GetBool("Cursor Description Cache", true); set => this["Cursor Description Cache"] = value; }

        internal string Target => !string.IsNullOrEmpty(DataSource) ? DataSource
            : string.IsNullOrEmpty(Host) ? string.Empty : $"{Host}:{Port}";

        internal string DatabaseTarget => ServiceName;

        private string GetString(string keyword) => TryGetValue(keyword, out var value) ? Convert.ToString(value) : string.Empty;

        private int GetInt(string keyword, int defaultValue) => TryGetValue(keyword, out var value) ? Convert.ToInt32(value) : defaultValue;

        private bool GetBool(string keyword, bool defaultValue) => TryGetValue(keyword, out var value) ? Convert.ToBoolean(value) : defaultValue;
    }

    /// <summary>Oracle column and parameter types; 0 is left free, callers use it for "no type".</summary>
    public enum OracleDbType
    {
        BFile = 1,
        Blob,
        Char,
        Clob,
        Cursor,
        Date,
        Decimal,
        Double,
        Float,
        Int16,
        Int32,
        Int64,
        IntervalDayToSecond,
        IntervalYearToMonth,
        Long,
        LongRaw,
        NChar,
        NClob,
        Number,
        NVarchar2,
        Raw,
        RowId,
        Single,
        TimeStamp,
        TimeStampLocal,
        TimeStampTZ,
        VarChar,
        XmlType
    }

    /// <summary>The outcome of one row of an array-bound execution.</summary>
    public enum OracleRowStatus
    {
        Success,
        Error,
        NoRowInserted
    }
}
