namespace Selmerel.Transfer;

/// <summary>
/// Type of dimension modelling operation for an entity
/// </summary>
public enum DimensionModelBuilderEntityOptionType
{
    /// <summary>
    /// Default applies the builder's own rule for choosing fact or dimension.
    /// </summary>
    Default, 
    DoNotProcess, 
    SetToFact, 
    SetToDimension,
    NoChange
}
