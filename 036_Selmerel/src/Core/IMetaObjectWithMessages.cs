namespace Selmerel.Core;

public interface IMetaObjectWithMessages : IMetaObject
{
    /// <summary>
    /// Only used in building the DataObject (Martini only)
    /// </summary>
    IMetaObject Messages { get; }

    /// <summary>
    /// Property is determined dynamically when getting the value from the Meta
    /// </summary>
    bool IsReferencedCardinalityDifferent { get; }
}
