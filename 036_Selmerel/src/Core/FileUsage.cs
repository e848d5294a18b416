namespace Selmerel.Core;

public enum FileUsage
{
    /// <summary>
    /// Read is 0 and so is the default usage.
    /// </summary>
    Read,
    Write,
    Explore,
    Source,
    General,
    Destination,
    Output,
    Input,
    Open,
    Save,
    None,
    Undefined,
    BidirectionalAction,
    All,
    Any,
    BI,
    CadenceSettingsAddressFields,
    DataFlow,
    DataTransfer,
    Export,
    File,
    ForRead,
    Import,
    Intermediate,
    ReadFile,
    ReadOnly,
    Saving,
    SimpleRead,
    SimpleWrite,
    WriteCreate,
    WriteElseCreate,
    WriteTruncate
}
