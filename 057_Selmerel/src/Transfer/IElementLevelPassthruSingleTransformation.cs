namespace Selmerel.Transfer
{
    /// <summary>
    /// Marks a single transformation whose outputs pass each input element through on its own, so
    /// lineage follows its elements one by one.
    /// </summary>
    public interface IElementLevelPassthruSingleTransformation
    {
    }
}
