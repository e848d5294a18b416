using System.Xml.Serialization;

namespace Selmerel.Core
{
    /// <summary>An enumeration of values for BulkInsertDataType.</summary>
    /// <remarks>
    /// <para>This enumeration specifies BulkInsertDataType value.
    /// </para>
    /// </remarks>
    [Serializable]
    public enum BulkInsertDataType
    {
        /// <summary>Unknown type</summary>
        [XmlEnum("UNKNOWN")]
        UNKNOWN,

        /// <summary>Integral</summary>
        [XmlEnum("BIT")]
        BIT,
        
        /// <summary>Integral</summary>
        [XmlEnum("TINYINT")]
        TINYINT,
        
        /// <summary>Integral</summary>
        [XmlEnum("SMALLINT")]
        SMALLINT,
        
        /// <summary>Integral</summary>
        [XmlEnum("INTEGER")]
        INTEGER,
        
        /// <summary>Integral</summary>
        [XmlEnum("BIGINT")]
        BIGINT,
        
        /// <summary>Float / Floating Point</summary>
        [XmlEnum("FLOAT")]
        FLOAT,
        
        /// <summary>Float / Floating Point</summary>
        [XmlEnum("REAL")]
        REAL,
        
        /// <summary>Float / Floating Point</summary>
        [XmlEnum("DOUBLE")]
        DOUBLE,
        
        /// <summary>Float / Floating Point</summary>
        [XmlEnum("NUMERIC")]
        NUMERIC,
        
        /// <summary>Float / Floating Point</summary>
        [XmlEnum("DECIMAL")]
        DECIMAL,
        
        /// <summary>Character based data types</summary>
        [XmlEnum("CHAR")]
        CHAR,
        
        /// <summary>Character based data types</summary>
        [XmlEnum("VARCHAR")]
        VARCHAR,
        
        /// <summary>Character based data types</summary>
        [XmlEnum("LONGVARCHAR")]
        LONGVARCHAR,

        /// <summary>Character based data types</summary>
        [XmlEnum("UNICODE_CHAR")]
        UNICODE_CHAR,
        
        /// <summary>Character based data types</summary>
        [XmlEnum("UNICODE_VARCHAR")]
        UNICODE_VARCHAR,
        
        /// <summary>Character based data types</summary>
        [XmlEnum("UNICODE_LONGVARCHAR")]
        UNICODE_LONGVARCHAR,
        
        /// <summary>Date and Time based types</summary>
        [XmlEnum("DATE")]
        DATE,
        
        /// <summary>Date and Time based types</summary>
        [XmlEnum("TIME")]
        TIME,
        
        /// <summary>Date and Time based types</summary>
        [XmlEnum("DATETIME")]
        DATETIME,
        
        /// <summary>Date and Time based types</summary>
        [XmlEnum("DATETIME_WITH_TZ")]
        DATETIME_WITH_TZ,
        
        /// <summary>Binary data types</summary>
        [XmlEnum("BINARY")]
        BINARY,

        /// <summary>Binary data types</summary>
        [XmlEnum("VARBINARY")]
        VARBINARY,

        /// <summary>Binary data types</summary>
        [XmlEnum("LONGVARBINARY")]
        LONGVARBINARY,

        /// <summary>Null type</summary>
        [XmlEnum("NULL")]
        NULL,

        /// <summary>Distinct type</summary>
        [XmlEnum("DISTINCT")]
        DISTINCT,

        /// <summary>Physical binary large object type</summary>
        [XmlEnum("BLOB")]
        BLOB,

        /// <summary>Physical character large object type</summary>
        [XmlEnum("CLOB")]
        CLOB,

        /// <summary>Reference type</summary>
        [XmlEnum("REF")]
        REF,

        /// <summary>Boolean type</summary>
        [XmlEnum("BOOLEAN")]
        BOOLEAN,

        /// <summary>RowID Type</summary>
        [XmlEnum("ROWID")]
        ROWID,

        /// <summary>NCharacter based data types</summary>
        [XmlEnum("NCHAR")]
        NCHAR,

        /// <summary>NCharacter based data types</summary>
        [XmlEnum("NVARCHAR")]
        NVARCHAR,

        /// <summary>NCharacter based data types</summary>
        [XmlEnum("LONGNVARCHAR")]
        LONGNVARCHAR,

        /// <summary>Physical national character large object type</summary>
        [XmlEnum("NCLOB")]
        NCLOB,
       
        /// <summary>Unsigned Integral</summary>
        [XmlEnum("UNSIGNED_TINYINT")]
        UNSIGNED_TINYINT,
        
        /// <summary>Unsigned Integral</summary>
        [XmlEnum("UNSIGNED_SMALLINT")]
        UNSIGNED_SMALLINT,
        
        /// <summary>Unsigned Integral</summary>
        [XmlEnum("UNSIGNED_INTEGER")]
        UNSIGNED_INTEGER,
        
        /// <summary>Unsigned Integral</summary>
        [XmlEnum("UNSIGNED_BIGINT")]
        UNSIGNED_BIGINT,

        /// <summary>Floating Decimal Float / Floating Point</summary>
        [XmlEnum("DECFLOAT_16")]
        DECFLOAT_16,
        
        /// <summary>Floating Decimal Float / Floating Point</summary>
        [XmlEnum("DECFLOAT_34")]
        DECFLOAT_34,

        /// <summary>Float / Floating Point</summary>
        [XmlEnum("SINGLE_PRECISION")]
        SINGLE_PRECISION,
        
        /// <summary>Float / Floating Point</summary>
        [XmlEnum("DOUBLE_PRECISION")]
        DOUBLE_PRECISION,
      
        /// <summary>Intervals</summary>
        [XmlEnum("INTERVAL_MONTH")]
        INTERVAL_MONTH,
        
        /// <summary>Intervals</summary>
        [XmlEnum("INTERVAL_YEAR")]
        INTERVAL_YEAR,
        
        /// <summary>Intervals</summary>
        [XmlEnum("INTERVAL_YEAR_TO_MONTH")]
        INTERVAL_YEAR_TO_MONTH,
        
        /// <summary>Intervals</summary>
        [XmlEnum("INTERVAL_DAY")]
        INTERVAL_DAY,
        
        /// <summary>Intervals</summary>
        [XmlEnum("INTERVAL_HOUR")]
        INTERVAL_HOUR,
        
        /// <summary>Intervals</summary>
        [XmlEnum("INTERVAL_MINUTE")]
        INTERVAL_MINUTE,
        
        /// <summary>Intervals</summary>
        [XmlEnum("INTERVAL_SECOND")]
        INTERVAL_SECOND,
        
        /// <summary>Intervals</summary>
        [XmlEnum("INTERVAL_DAY_TO_HOUR")]
        INTERVAL_DAY_TO_HOUR,
        
        /// <summary>Intervals</summary>
        [XmlEnum("INTERVAL_DAY_TO_MINUTE")]
        INTERVAL_DAY_TO_MINUTE,
        
        /// <summary>Intervals</summary>
        [XmlEnum("INTERVAL_DAY_TO_SECOND")]
        INTERVAL_DAY_TO_SECOND,
        
        /// <summary>Intervals</summary>
        [XmlEnum("INTERVAL_HOUR_TO_MINUTE")]
        INTERVAL_HOUR_TO_MINUTE,
        
        /// <summary>Intervals</summary>
        [XmlEnum("INTERVAL_HOUR_TO_SECOND")]
        INTERVAL_HOUR_TO_SECOND,
        
        /// <summary>Intervals</summary>
        [XmlEnum("INTERVAL_MINUTE_TO_SECOND")]
        INTERVAL_MINUTE_TO_SECOND,
        
        /// <summary>Unique ID data types</summary>
        [XmlEnum("GUID")]
        GUID,
        
        /// <summary>XML data types</summary>
        [XmlEnum("XML_TEXT")]
        XML_TEXT,
        
        /// <summary>XML data types</summary>
        [XmlEnum("XML_BINARY")]
        XML_BINARY,

        /// <summary>Geographic data types</summary>
        [XmlEnum("GEOGRAPHY")]
        GEOGRAPHY,

        /// <summary>Geometric data types</summary>
        [XmlEnum("GEOMETRY")]
        GEOMETRY
    }
}
