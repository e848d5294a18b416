/*
 * Phillips-Perron statistic choice, lowercase names pstatistic and tstatistic with capitalized
 * labels.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum PhillipsPerronTestType
    {
        [EnumDescription("P-statistic")]
        pstatistic,
        [EnumDescription("T-statistic")]
        tstatistic
    }
}
