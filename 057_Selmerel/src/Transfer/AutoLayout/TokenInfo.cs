/*
 * Describes one token of a report line: its text, start column, length and type details. End is
 * exclusive and always Start plus the text length. DataStart falls back to Start while it is unset
 * or zero.
 */
using System.Diagnostics;
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer.AutoLayout;

[DebuggerDisplay("{Value} (Start={Start}, DataStart={DataStart}, Length={DataLength})")]
public class TokenInfo
{
    private int _dataStart;

    public string Value { get; init; } = string.Empty;
    public int Start { get; init; }
    public int End => Start + Value.Length;
    public int DataStart
    {
        get => _dataStart == 0 ? Start : _dataStart;
        set => _dataStart = value;
    }
    public int DataLength { get; init; }
    public bool IsMultilineField { get; set; }
    public AglAlignmentType AlignmentType { get; set; }
    public string HeaderText { get; set; }
    public DataType DataType { get; set; }

    public bool OverlapsWith(TokenInfo other)
    {
        // True when this token's span contains the other's; a token that only partly overlaps does
        // not count.
        return Start <= other.Start && End >= other.End;
    }

    public bool AreDataTypeEqual(TokenInfo tokenInfo)
    {
        // A value holding consecutive whitespace never matches, whatever its type; an Unknown type
        // here accepts any type, and any two numeric types match.
        if(tokenInfo.Value.ContainsConsecutiveWhitespaces())
        {
            return false;
        }

        return tokenInfo.DataType == DataType ||
            DataType == DataType.Unknown || (tokenInfo.DataType.IsNumeric() && DataType.IsNumeric());
    }
}
