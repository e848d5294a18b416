using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents the sources (record definitions) supported in transfer.
    /// </summary>
    public enum RecordType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown,

        /// <summary>
        /// Represents a fixed length file.
        /// </summary>
        [EnumDescription("Fixed Length")]
        FixedLength,

        /// <summary>
        /// Represents a delimited file.
        /// </summary>
        Delimited,

        /// <summary>
        /// Markdown
        /// </summary>
        Markdown,

        /// <summary>
        /// Represents a NoSQL file format.
        /// </summary>
        NoSql,

        /// <summary>
        /// An entire database table.
        /// </summary>
        [EnumDescription("Database Table")]
        Database, 

        /// <summary>
        /// Represents a parquet file format.
        /// </summary>
        [EnumDescription("Parquet")]
        Parquet,

        /// <summary>
        /// A pre-defined Data Model which is saved in the application
        /// </summary>
        [EnumDescription("Data Model")]
        DataModel,

        /// <summary>
        /// Represents a worksheet within an excel file.
        /// </summary>
        [EnumDescription("Excel")]
        ExcelSheet,

        /// <summary>
        /// XML File
        /// </summary>
        [EnumDescription("XML")]
        Xml,

        /// <summary>
        /// Represents an avro file
        /// </summary>
        [EnumDescription("Avro")]
        Avro,

        /// <summary>
        /// Edi Definitions
        /// </summary>
        [EnumDescription("EDI")]
        Edi,

        /// <summary>
        /// Webservice
        /// </summary>
        [EnumDescription("Webservice")]
        Webservice,

        /// <summary>
        /// A lookup table in memory.
        /// </summary>
        Lookup,
        
        /// <summary>
        /// Data Model Query
        /// </summary>
        [EnumDescription("Data Model Query")]
        Query,

        /// <summary>
        /// SQL Query
        /// </summary>
        [EnumDescription("SQL Query")]
        SQLQuery,

        /// <summary>
        /// Report Definition.
        /// </summary>
        [EnumDescription("Text Report")]
        ReportMiningDefinition,

        /// <summary>
        /// CobolCopybook Definition
        /// </summary>
        [EnumDescription("Cobol Copybook")]
        Cobol,

        /// <summary>
        /// Message Queue
        /// </summary>
        [EnumDescription("Message Queue")]
        MessageQueue,

        /// <summary>
        /// A record layout.
        /// </summary>
        [EnumDescription("Record Field")]
        Record,
        
        /// <summary>
        /// The members from here on carry no EnumDescription attribute. Members may be stored by
        /// ordinal, so add new ones at the end.
        /// </summary>
        AggregateMapper,

        Scd,

        FieldProfile,

        QuickBooks,

        FuzzyLookup,

        Reconcile,

        RestParam,

        Dataprep,

        VectorDb,

        Json,
        Exception,
    }
}
