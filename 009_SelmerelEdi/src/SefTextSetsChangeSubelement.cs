/*
 * Text kinds for a subelement: Level1Note is 0, Level2Note 1 and NameOfSubElement 2, while
 * Level3Note is fixed at 4, so 3 is unused.
 */
using System.ComponentModel;

namespace Selmerel.Edi
{
    public enum SefTextSetsChangeSubelement
    {
        [Description("Level 1 note on composite element")]
        Level1Note,

        [Description("Level 2 note on composite element")]
        Level2Note,

        [Description("Name of subelement")]
        NameOfSubElement,

        [Description("Level 3 note on composit element")]
        Level3Note = 4
    }
}
