/*
 * Pairs a parent element name with the child element name it links to.
 */
namespace Selmerel.Core;

public interface IRelationshipField
{
    string ParentElementName { get; }
    string ChildElementName { get; }
}
