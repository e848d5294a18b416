/*
 * Log levels with explicit values; the first seven named values carry display descriptions, and
 * some numbers such as 10 are skipped.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public enum LogLevelType
{
    [EnumDescription("Off")]
    Off = 0,

    [EnumDescription("Errors")]
    Error = 1,

    [EnumDescription("Errors and Warnings")]
    ErrorsAndWarnings = 2,

    /// <summary>
    /// Alias of ErrorsAndWarnings, so both names have the value 2; formatting the value 2 may give
    /// either name.
    /// </summary>
    ErrorAndWarnings = ErrorsAndWarnings,

    [EnumDescription("All")]
    All = 3,

    [EnumDescription("Success")]
    Success = 4,

    [EnumDescription("Warnings")]
    Warnings = 5,

    [EnumDescription("Skipped")]
    Skipped = 6,
    Audit = 7,
    Complete = 8,
    Debug = 9,
    Info = 11,
    Information = 12,
    Level3 = 13,
    Minimal = 14,
    Moderate = 15,
    NoFilter = 16,
    None = 17,
    Normal = 18,
    PreviewReadSize = 22,
    Statistics = 23,
    Verbose = 26,
    Warning = 27
}
