/*
 * Describes one metadata node in a tree, with its children, elements, parent and referenced
 * objects, plus index lookups by name.
 */
namespace Selmerel.Core;

public interface IMetaObject : INamed
{
    IMetaObjectList Children { get; }
    IMetaElementList Elements { get; }
    IMetaObject Parent { get; }
    IMetaObjectList Referenced { get; }

    IDataObject NullObject { get; }

    bool HasElementsWithDefaultValues { get; }

    int GetElementIndex(string elementName);

    int GetChildIndex(string childName);

    int GetReferencedIndex(string memberName);

}
