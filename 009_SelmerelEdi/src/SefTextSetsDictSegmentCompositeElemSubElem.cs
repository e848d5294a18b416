/*
 * Text kinds for composite subelements with explicit values 3, 4, 5 and 7; none is 0, so the
 * default value matches no member.
 */
using System.ComponentModel;

namespace Selmerel.Edi
{
    public enum SefTextSetsDictSegmentCompositeElemSubElem
    {
        [Description("Level 1 note on composite element")]
        tLevel1Note = 3,

        [Description("Level 2 note on composite element")]
        tLevel2Note = 4,

        [Description("Name of subelement")]
        tSubelementName = 5,

        [Description("Level 3 note on composit element")]
        tLevel3Note = 7
    }
}
