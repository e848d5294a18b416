namespace Selmerel.Core
{
    /// <summary>
    /// A named data model entity with its entity type, as walked by DataModelTraverser.
    /// </summary>
    public interface INamedHasEntityType : INamed
    {
        DataModelEntityType EntityType { get; }
    }
}
