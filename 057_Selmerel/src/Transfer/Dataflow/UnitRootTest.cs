/*
 * Three lowercase unit root test names, each with an uppercase EnumDescription text.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum UnitRootTest
    {
        [EnumDescription("KPSS")]
        kpss,

        [EnumDescription("ADF")]
        adf,

        [EnumDescription("PP")]
        pp,
    }
}
