/*
 * Flag bits for virtual entity source kinds, each a distinct power of two from Excel = 1 to Json =
 * 2097152, so they can be combined with |.
 */
using System;

namespace Selmerel.Transfer;

[Flags]
public enum DataModelVirtualEntityType
{
    /// <summary>
    /// Delimited is 0, so it equals an empty combination, and HasFlag(Delimited) is true for every
    /// value.
    /// </summary>
    Delimited = 0,
    Excel = 1,
    Database = 2,
    SqlQuery = 4,
    Xml = 8,
    Cobol = 16,
    Email = 32,
    FileSystem = 64,
    FixedLength = 128,
    ADO = 256,
    FileDrop = 512,
    FTP = 1024,
    MessageQueue = 2048,
    MultiTable = 4096,
    PDF = 8192,
    ReportSource = 16384,
    WebService = 32768,
    REST = 65536,
    EDI = 131072,
    Subflow = 262144,
    Parquet = 524288,
    Avro = 1048576,
    Json = 2097152,
    All = 255
}
