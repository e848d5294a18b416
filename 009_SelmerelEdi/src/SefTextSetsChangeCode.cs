/*
 * Note levels for codes; the first two take 0 and 1 implicitly, then Level3Note is set to 4,
 * leaving 2 and 3 unused.
 */
using System;
using System.ComponentModel;

namespace Selmerel.Edi
{
    [Serializable]
    public enum SefTextSetsChangeCode
    {
        [Description("Level 1 note on code")]
        Level1Note,

        [Description("Level 2 note on code")]
        Level2Note,

        [Description("Level 3 note on code")]
        Level3Note = 4
    }
}
