// Stand-in for the DataDirect Connect for ADO.NET DB2 data provider (namespace DDTek.DB2): its
// connection-string builder and enums, written from the calls this product makes. It is not the vendor's code.
using System.Data.Common;

namespace DDTek.DB2
{
    /// <summary>Builds and parses DB2 connection strings.</summary>
    public class DB2ConnectionStringBuilder : DbConnectionStringBuilder
    {
        public DB2ConnectionStringBuilder()
        {
        }

        public DB2ConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string Host { get => GetString("Host"); set => this["Host"] = value; }

        /// <summary>Host and port as one value, for example "db01:50000".</summary>
        public string Server { get => GetString("Server"); set => this["Server"] = value; }

        public int Port { get => GetInt("Port", 50000); set => this["Port"] = value; }

        public string DatabaseName { get => GetString("Database Name"); set => this["Database Name"] = value; }

        public string UserID { get => GetString("User ID"); set => this["User ID"] = value; }

        public string Password { get => GetString("Password"); set => this["Password"] = value; }

        internal string Target => !string.IsNullOrEmpty(Server) ? Server
            : string.IsNullOrEmpty(Host) ? string.Empty : $"{Host}:{Port}";

        internal string DatabaseTarget => DatabaseName;

        private string GetString(string keyword) => TryGetValue(keyword, out var value) ? Convert.ToString(value) : string.Empty;

        private int GetInt(string keyword, int defaultValue) => TryGetValue(keyword, out var value) ? Convert.ToInt32(value) : defaultValue;
    }

    /// <summary>DB2 column and parameter types.</summary>
    public enum DB2DbType
    {
        BigInt,
        Binary,
        Blob,
        Char,
        CharForBitData,
        Clob,
        Date,
        DbClob,
        Decimal,
        DecimalFloat,
        Double,
        Float,
        Graphic,
        Integer,
        LongVarChar,
        LongVarCharForBitData,
        LongVarGraphic,
        Numeric,
        Real,
        RowId,
        SmallInt,
        Time,
        Timestamp,
        VarBinary,
        VarChar,
        VarCharForBitData,
        VarGraphic,
        Xml
    }

    /// <summary>The outcome of one row of an array-bound execution.</summary>
    public enum DB2RowStatus
    {
        Success,
        Error,
        NoRowInserted
    }
}
