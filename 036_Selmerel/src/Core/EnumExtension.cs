/*
 * Declares shared core contracts: column type metadata, the REST content types (each MIME string
 * attached through EnumDescription), project parameter kinds, flag enums for tracing and for field
 * comparisons, dependency verification results, and the settings read by a file-drop watcher.
 */
using System;

namespace Selmerel.Core
{
    public interface IColumnBase
    {
        CoreDbType CoreDbType { get; set; }

        DataType DataType { get; set; }

        string DbDataTypeName { get; set; }

        long Length { get; set; }

        int DecimalLength { get; set; }
    }

    public enum RestContentType
    {
        [EnumDescription("*/*")] AllContentType,

        [EnumDescription("application/text")] TextContentType,

        [EnumDescription("application/json")] JsonContentType,

        [EnumDescription("application/xml")] XmlContentType,

        [EnumDescription("application/x-www-form-urlencoded")]
        ApplicationFormContentType
    }
    public enum ProjectParamewterType
    {
        DbInfo,
        Directory,
        Integer,
        Real,
        Date,
        Boolean,
        String
    }
    [Flags]
    public enum TraceOptions
    {
        Basic = 1,
        RecordReads = 2,
        RecordWrites = 4,
        /// <summary>
        /// The value is 6, the two record bits together, so HasFlag works for either of them.
        /// </summary>
        RecordReadsAndWrites = 2 | 4,
        /// <summary>
        /// 0xFFFF sets all of the low 16 bits, so Complete contains every other trace flag.
        /// </summary>
        Complete = 0xFFFF
    }

    public enum DepVerificationStatus
    {
        /// <summary>
        /// Numbering starts at 1, so default(DepVerificationStatus), which is 0, matches no named
        /// member.
        /// </summary>
        VerifiedSuccessfully = 1,
        VerifiedWithErrors = 2,
        VerifiedWithWarnings = 3,
    }

    public interface IFileDropSettings
    {
        string DirectoryToWatch { get; }

        string Filter { get; }

        bool IncludeSubdirectories { get; }

        bool UsePolling { get; }

        int PollingIntervalInSeconds { get; }
        
        bool WatchSubmission { get; }
    }

    [Flags]
    public enum FieldRegresionComparisonType
    {
        None = 0,
        /// <summary>
        /// Flags start at bit 1, so ValueCaseSensitive is 2 and ValueCaseInsensitive is 4.
        /// </summary>
        ValueCaseSensitive = 1<<1,
        ValueCaseInsensitive = 1<<2,
        /// <summary>
        /// 5 is bits 0 and 2: it contains ValueCaseInsensitive (4) but not ValueCaseSensitive (2).
        /// </summary>
        ValueEqual = 5,
        RealWithTolerance = 1 << 3,
        Sum = 1 << 4,
        Count = 1 << 5,
        Min = 1 << 6,
        Max = 1 << 7,
        Checksum = 1 << 8
    }
}
