namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// BlankLine uses the maximum width as the number of blank lines.
    /// </summary>
    public enum GapType
    {
        None,
        PageBreak ,  // for vertical
        BlankLine // for vertical . maxwidth = blankLines
    }
}
