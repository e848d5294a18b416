/*
 * Kinds of segment text, each with a Description label, numbered implicitly in declared order from
 * 0 to 7, so SegmentPurpose is 6 and Level3Note is 7; inserting or reordering members shifts every
 * later number.
 */
using System.ComponentModel;

namespace Selmerel.Edi
{
    public enum SefTextSetsChangeSegment
    {
        [Description("Segment reference note from X12")]
        SegmentReferenceNoteFromX12,

        [Description("Segment reference notes within segment")]
        SegmentReferenceNodesWithinSegment,

        [Description("Segment reference comment within transaction set")]
        SegmentReferenceCommentInTransactionSet,

        [Description("Segment name")]
        SsegmentName,

        [Description("Level 1 note on segment")]
        Level1Note,

        [Description("Level 2 note on segment")]
        Level2Note,

        [Description("Segment purpose")]
        SegmentPurpose,

        [Description("Level 3 note on segment")]
        Level3Note
    }
}
