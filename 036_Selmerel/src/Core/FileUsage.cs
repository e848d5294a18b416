/*
 * Describes how a file is used; None, Undefined, All and Any are separate values, not
 * combinations.
 */
namespace Selmerel.Core;

public enum FileUsage
{
    Read,
    Write,
    Explore,
    General,
    None,
    Undefined,
    BidirectionalAction,
    All,
    Any,
    BI,
    CadenceSettingsAddressFields,
    DataFlow,
    DataTransfer,
    File,
    Intermediate,
    WriteTruncate
}
