/*
 * Analysis option enums whose members carry EnumDescription display labels; MethodType,
 * CorrelationType and ContingencyType choose the statistic produced.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Holds a single member, Classification, at value 0.
/// </summary>
public enum AlgorithmType
{
    [EnumDescription("Classification")]
    Classification,
}

public enum MethodType
{
    [EnumDescription("Pearson's Coefficient")]
    PearsonsCorrelationCoefficient,
    [EnumDescription("Spearman Rank")]
    SpearmansRankCorrelationCoeffcient,
    [EnumDescription("Kendall Tau")]
    KendallTauCoefficient,
    [EnumDescription("Polyserial")]
    PolyserialCoefficient,
    [EnumDescription("Polychoric")]
    PolychoricCoefficient,
}

public enum CorrelationType
{
    [EnumDescription("Correlation")]
    Correlation,
    [EnumDescription("Covariance")]
    Covariance,
    [EnumDescription("Correlation - Significance levels")]
    CorrelationSigValues,
    [EnumDescription("Heterogeneous Correlation")]
    HeterogenousCorrelation,
    [EnumDescription("Partial Correlation")]
    PartialCorrelation
}

/// <summary>
/// Member names and labels do not line up: Contingency shows Frequency and ContingencyFrequency
/// shows Probability, so match on the member, not the label.
/// </summary>
public enum ContingencyType
{
    [EnumDescription("Frequency")]
    Contingency,
    [EnumDescription("Probability")]
    ContingencyFrequency,
    [EnumDescription("Percentage")]
    ContingencyPercentage,
}
