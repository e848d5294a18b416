/*
 * Five weight kinds with None last, so None is 4, not 0.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum WeightType
    {
        VarFixed,
        VarIdent,
        VarExp,
        VarPower,
        None,
    }
}
