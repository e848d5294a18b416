/*
 * Counter kinds; the four members other than None match the $ counter strings in ClipboardFormats.
 */
namespace Selmerel.Transfer;

public enum CounterType
{
    None,
    InputCount,
    ProcessedCount,
    ErrorCount,
    WarningCount
}
