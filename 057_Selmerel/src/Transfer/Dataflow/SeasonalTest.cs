/*
 * Lowercase seasonal test identifiers, each paired through EnumDescription with an uppercase name
 * text.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum SeasonalTest
    {
        [EnumDescription("SEAS")]
        seas,

        [EnumDescription("OCSB")]
        ocsb,

        [EnumDescription("HEGY")]
        hegy,

        [EnumDescription("CH")]
        ch,
    }
}
