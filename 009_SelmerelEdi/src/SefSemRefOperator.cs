/*
 * Comparison and existence operators for semantic references, each with Description text; EQ
 * through LE are 0 to 5, and EXISTS and NEXIST, which test only presence, are 6 and 7.
 */
using System;
using System.ComponentModel;

namespace Selmerel.Edi
{
    [Serializable]
    public enum SefSemRefOperator
    {
        [Description("Equal to")]
        EQ,
        [Description("Not Equal to")]
        NE,
        [Description("Greter than")]
        GT,
        [Description("Greater than or Equal to")]
        GE,
        [Description("Less than")]
        LT,
        [Description("Less than or Equal to")]
        LE,
        [Description("Exists")]
        EXISTS,
        [Description("Does not Exist")]
        NEXIST
    }
}
