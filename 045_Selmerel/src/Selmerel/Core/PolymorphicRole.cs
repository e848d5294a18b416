namespace Selmerel.Core;

/// <summary>
/// Defines polymorphic role for the meta object member of a <see cref="IMetaType" />
/// </summary>
public enum PolymorphicRole
{
    /// <summary>
    /// No polymorphic role specified, meta object member with this one is used for storing object in .NET native form
    /// </summary>
    None,

    /// <summary>
    /// Meta object member stores the collection wrapper for the input type
    /// </summary>
    CollectionWrapper,

    /// <summary>
    /// Meta object member stores the referenced object wrapper
    /// </summary>
    ReferencedWrapper,
}
