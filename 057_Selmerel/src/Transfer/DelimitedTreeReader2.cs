/*
 * Reads delimited lines into tree-shaped records for the base tree reader. The base reader calls
 * SetValues to fill a node from a line and IsMatch to decide which node type a line starts. Both
 * split the line with the inner DelimitedReader, and matching looks only at the first field.
 */
using System;
using System.Collections;
using Selmerel.Core;

namespace Selmerel.Transfer;

internal class DelimitedTreeReader2 : TreeFileReader
{
    public DelimitedTreeReader2(DelimitedLayout layout, IFlowRuntimeContext context) : base(layout, context)
    {
        Reader = new DelimitedReader(layout, context, 0,0);
    }

    private DelimitedReader DelimitedReader
    {
        get { return (DelimitedReader)Reader; }
    }

    private static readonly System.StringComparer stringComparer = JaldaLinContext.Comparers.CaseInsensitiveComparer;

    protected override void SetValues(RecordObject obj, string text)
    {
        var values = new ArrayList();
        // A non-empty error string from the split stops the read with a ReaderException before any
        // values are set.
        var error = DelimitedReader.BreakAtDelimiters(values, text);
        if (!string.IsNullOrEmpty(error))
        {
            throw new ReaderException(error);
        }
        obj.SetValues(values);
        Reader.ConvertObject(obj);
    }

    protected override bool IsMatch(string text, IMetaObject meta)
    {
        var values = new ArrayList();
        DelimitedReader.BreakAtDelimiters(values, text);

        var hierarchicalProperties = ((DelimitedLayout) meta).HierarchicalProperties;

        if (hierarchicalProperties == null)
        {
            return false;
        }

        if (values[0] == null)
        {
            return false;   
        }

        // Without case sensitivity, a first field of "hdr" matches a match value of "HDR"; with
        // it, only "HDR" matches.
        return !hierarchicalProperties.IsCaseSensitive ? 
            stringComparer.Compare(values[0], hierarchicalProperties.MatchValue) == 0 
            : string.Compare(values[0].ToString(), hierarchicalProperties.MatchValue, 
                JaldaLinContext.Comparers.CaseSensitiveStringComparison) == 0;
    }
}
