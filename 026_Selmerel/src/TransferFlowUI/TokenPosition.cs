/*
 * Holds a token's start line and column, length, line count and field position type as a mutable
 * record.
 */
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.TransferControls.TextReport;

namespace Selmerel.TransferFlowUI;

public record TokenPosition
{
    public int StartLine { get; set; }
    public int StartColumn { get; set; }
    public int Length { get; set; }
    public int LineCount { get; set; }
    public FieldPositionType FieldPositionType { get; set; }
}
