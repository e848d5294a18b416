/*
 * A dependency graph node that holds an object name, optional data, and the nodes it depends on.
 */
namespace Selmerel.DataModel
{
	public class DataModelDependency<T> where T : class
	{
		public string ObjectName { get; init; } = null!;
		public T? Data { get; set; }
		/// <summary>
		/// Keyed by parent object name.
		/// </summary>
		public readonly Dictionary<string, DataModelDependency<T>> DependsOn = new();
	    
		public void AddDependsOn(string dependsOn, DataModelDependency<T> dependency)
		{
			// TryAdd keeps the first node added for a parent name and silently ignores later
			// duplicates.
			DependsOn.TryAdd(dependsOn, dependency);
		}
    }
}
