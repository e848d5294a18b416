/*
 * Split criteria kept as lowercase names such as friedman_mse, with readable EnumDescription
 * labels; gini is the default value.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public enum Criterion
{
    [EnumDescription("Gini")] gini,
    [EnumDescription("Entropy")] entropy,
    [EnumDescription("Mean Squared Error")] mse,
    [EnumDescription("Friedman Mean Squared Error")] friedman_mse,
    [EnumDescription("Mean Average Error")] mae,
    [EnumDescription("Poisson")] poisson
}
