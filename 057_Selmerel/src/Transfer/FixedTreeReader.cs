/*
 * Fixed-width tree reader: SetValues cuts a line into fields using the node's fixed layout, and
 * IsMatch tests whether the node's match value appears at its start index in the line.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

internal class FixedTreeReader : TreeFileReader
{
    public FixedTreeReader(FixedLayout layout, IFlowRuntimeContext context) : base(layout, context)
    {
        Reader = new FixedReader(layout, layout.ReaderOptions.FilePath, context);
    }

    private FixedReader FixedReader
    {
        get { return (FixedReader)Reader; }
    }

    protected override void SetValues(RecordObject obj, string text)
    {
        obj.SetValues(FixedReader.BreakRecord(text, obj.Meta as FixedLayout));
        Reader.ConvertObject(obj);
    }

    protected override bool IsMatch(string text, IMetaObject meta)
    {
        var fixedLayout = (FixedLayout)meta;
        
        if (fixedLayout.HierarchicalProperties == null || string.IsNullOrWhiteSpace(fixedLayout.HierarchicalProperties.MatchValue))
        {
            return false;
        }

        var matchValue = fixedLayout.HierarchicalProperties.MatchValue;
        if (string.IsNullOrEmpty(matchValue) || string.IsNullOrEmpty(text))
        {
            return false;
        }

        // The line must reach past the match, so a three-character match at index 4 needs at least
        // 7 characters.
        if (text.Length < matchValue.Length + fixedLayout.HierarchicalProperties.MatchStartIndex)
        {
            return false;
        }

        // Compares matchValue.Length characters case-sensitively, so "0012HDR" matches "HDR" at
        // index 4.
        return string.Compare(matchValue, 0, text, fixedLayout.HierarchicalProperties.MatchStartIndex, matchValue.Length) == 0;
    }
}
