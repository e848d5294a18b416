// Stand-in for the SAP .NET Connector (namespace SAP.Middleware.Connector), which no registry serves: the
// enums the product reads, written from its calls. It is not the vendor's code.
namespace SAP.Middleware.Connector
{
    /// <summary>The ABAP type of a field or parameter.</summary>
    public enum RfcDataType
    {
        CHAR,
        DATE,
        BCD,
        TIME,
        BYTE,
        TABLE,
        NUM,
        FLOAT,
        INT4,
        INT2,
        INT1,
        STRUCTURE,
        DECF16,
        DECF34,
        STRING,
        XSTRING,
        INT8,
        UTCLONG,
        UTCSECOND,
        UTCMINUTE,
        DTDAY,
        DTWEEK,
        DTMONTH,
        TSECOND,
        TMINUTE,
        CDAY,
        CLASS,
        UNKNOWN
    }

    /// <summary>The direction of a function parameter.</summary>
    public enum RfcDirection
    {
        IMPORT,
        EXPORT,
        CHANGING,
        TABLES
    }

    /// <summary>The kind of a data container.</summary>
    public enum RfcContainerType
    {
        FUNCTION,
        STRUCTURE,
        TABLE,
        ABAP_OBJECT
    }
}
