/*
 * Returns the metadata object tree for a given name.
 */
namespace Selmerel.Core;

public interface IQueryMetaProvider
{
    IMetaObject GetMetaObjectTree(string name);
}
