/*
 * Holds a token's line and column in the report lines; -1 marks not found.
 */
namespace Selmerel.TransferControls.TextReport.AutoLayoutAI.TokenFinders;

public struct AutoLayoutTokenPosition
{
    public int LineIndex;
    public int ColumnIndex;
    public AutoLayoutTokenPosition(int lineIndex, int columnIndex)
    {
        LineIndex = lineIndex;
        ColumnIndex = columnIndex;
    }
}
