/*
 * Model family choices Gaussian, Binomial, Poisson and Gamma, without description labels.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum FamilyParameter
    {
        Gaussian,
        Binomial,
        Poisson,
        Gamma,
    }
}
