/*
 * Text kinds for a segment element: values 0, 1 and 2 follow declared order, while Level3Note is
 * fixed at 4, skipping 3.
 */
using System.ComponentModel;

namespace Selmerel.Edi
{
    public enum SefTextSetsChangeSegmentElement
    {
        [Description("Level 1 note on segment element")]
        Level1Note,

        [Description("Level 2 note on segment element")]
        Level2Note,

        [Description("Name of element")]
        NameOfElement,

        [Description("Level 3 note on segment element")]
        Level3Note = 4
    }
}
