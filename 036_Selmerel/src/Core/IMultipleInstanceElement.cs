namespace Selmerel.Core;

/// <summary>
/// Indicates that the field/element can accept
/// multiple instances.  They are based on the actual
/// metadata being passed in.  This isn't an explicit
/// requirement by the runtime, we just don't want
/// to force the user to have to create the
/// multiple instances first
/// </summary>
public interface IMultipleInstanceElement
{
    /// <summary>
    /// Metadata describing each instance that the element can accept.
    /// </summary>
    IMetaObject MultiInstanceMeta { get; }
    bool IsCollection { get; }
}
