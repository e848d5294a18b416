namespace Selmerel.Transfer
{
    /// <summary>
    /// Marks a data model entity that is derived from other entities (an aggregate).
    /// </summary>
    public interface IDerivedEntity
    {
    }
}
