namespace Selmerel.Core;

public interface IMetaObjectWithIndicators : IMetaObject
{
    /// <summary>
    /// Indicates that the object has messages
    /// </summary>
    MetaObjectIndicators Indicator { get; }
}
