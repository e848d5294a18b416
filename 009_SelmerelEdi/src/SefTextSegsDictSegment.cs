/*
 * Kinds of text attached to a segment entry, each with a Description label, numbered implicitly 0
 * to 4 from NameForSegment to Level3NoteOnSegment.
 */
using System.ComponentModel;

namespace Selmerel.Edi
{
    public enum SefTextSegsDictSegment
    {
        [Description("Segment name")]
        NameForSegment,
        
        [Description("Segment purpose")]
        PurposeForSegment,
        
        [Description("Level 1 note on segment")]
        LevelNoteOnSegment,
        
        [Description("Level 2 note on segment")]
        evel2NoteOnSegment,
        
        [Description("Level 3 note on segment")]
        Level3NoteOnSegment
    }
}
