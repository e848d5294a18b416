/*
 * Note levels for codes with explicit values 1, 2 and 4; no member is 0, so the enum's default
 * value matches none of them.
 */
using System;
using System.ComponentModel;

namespace Selmerel.Edi
{
    [Serializable]
    public enum SefTextSegsDictSegmentCode
    {
        [Description("Level 1 note on code")]
        SegmentDictLevel1NoteOnCode = 1,
        
        [Description("Level 2 note on code")]
        SegmentDictLevel2NoteOnCode = 2,
        
        [Description("Level 3 note on composite element")]
        SegmentDictLevel3NoteOnCode = 4
    }
}
