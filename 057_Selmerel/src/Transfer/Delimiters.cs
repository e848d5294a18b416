/*
 * Carries one detected candidate: separators, quote, parsed sample, layout and header guess.
 */
namespace Selmerel.Transfer;

public class Delimiters
{
    public string Field;
    public string Record;
    public char QuoteChar;
    public bool FirstRowHasHeader;
    public DelimitedLayout Layout;
    public DelimitedLine[] DelimitedLines;
}
