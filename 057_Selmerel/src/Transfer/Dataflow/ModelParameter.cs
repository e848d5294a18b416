/*
 * Link function choices; Identity is first, so it is the enum's default.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum ModelParameter
    {

        Identity,

        Log,
        Logit,
        Probit,
        Inverse,
        CLogLog,
        SquareRoot,
        InverseSquare


    }
}
