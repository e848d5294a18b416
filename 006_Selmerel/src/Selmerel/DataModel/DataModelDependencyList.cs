/*
 * A dictionary of dependency nodes keyed by object name, with no extra members.
 */
namespace Selmerel.DataModel
{
    public class DataModelDependencyList<T> : Dictionary<string, DataModelDependency<T>> where T : class
    {
    }
}
