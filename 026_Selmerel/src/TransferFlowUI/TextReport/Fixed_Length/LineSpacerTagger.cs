/*
 * Collects intra-line spacer tags over text ranges; each tag has zero top and bottom margins and
 * no key.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;

namespace Selmerel.TransferFlowUI.TextReport.Fixed_Length;

public class LineSpacerTagger : CollectionTagger<IIntraLineSpacerTag>
{
    public LineSpacerTagger(ICodeDocument document)
        : base("LineSpacerTagger", null, document, true)
    {
    }

    public void AddTag(TextSnapshotRange snapshotRange)
    {
        if (snapshotRange.IsZeroLength)
            return;

        // Converting to a version range lets the tag's range follow later document versions
        // instead of staying bound to one snapshot.
        var versionRange = snapshotRange.ToVersionRange(TextRangeTrackingModes.Default);

        Add(new TagVersionRange<IIntraLineSpacerTag>(versionRange, new LineSpaceTag()));
    }
}

public class LineSpaceTag : IIntraLineSpacerTag
{
    double IIntraLineSpacerTag.BottomMargin => 0;

    object IIntraLineSpacerTag.Key => null;

    double IIntraLineSpacerTag.TopMargin => 0;
}
