/*
 * A debugger type proxy for ReportLayout that shows the layout's fields, region type, pattern and
 * line count. It also shows its child and referenced layouts as flat arrays; RootHidden makes the
 * debugger list the array elements directly instead of a single collapsed property.
 */
using System.Diagnostics;
using System.Linq;

namespace Selmerel.Transfer;

public class ReportLayoutDebuggerView(ReportLayout layout)
{
    private readonly ReportLayout _layout = layout;

    [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
    public ReportLayoutField[] Fields
    {
        get
        {
            var fields = new ReportLayoutField[_layout.Fields.Count];
            _layout.Fields.Cast<ReportLayoutField>().ToArray().CopyTo(fields, 0);

            return fields;
        }
    }

    public RegionType RegionType => _layout.RegionType;

    public LinePatternBase Pattern => _layout.Pattern;

    public int LineCount => _layout.LineCount;

    [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
    public ReportLayout[] Members
    {
        get
        {
            // Children come first, followed by referenced layouts, so the array length is the sum
            // of both counts.
            var members = new ReportLayout[_layout.Children.Count + _layout.Referenced.Count];
            _layout.Children.Cast<ReportLayout>().Concat(_layout.Referenced.Cast<ReportLayout>()).ToArray().CopyTo(members, 0);

            return members;
        }
    }
}
