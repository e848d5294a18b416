/*
 * Two U statistic variants whose descriptions repeat the member names exactly.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum TheilUStatisticType
    {
        [EnumDescription("U_1")]
        U_1,

        [EnumDescription("U_2")]
        U_2,
    }
}
