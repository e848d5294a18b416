/*
 * Three shrinkage kinds with implicit values 0 to 2, Lasso first.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum ShrinkageType
    {
        Lasso,

        Ridge,

        ElasticNet
    }
}
