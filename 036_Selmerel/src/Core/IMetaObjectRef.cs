namespace Selmerel.Core;

public interface IMetaObjectRef : IMetaObject
{
    /// <summary>
    /// If this object is a reference it has a meta
    /// that points to the metatype
    /// </summary>
    IMetaObject TypeMeta { get; }
}
