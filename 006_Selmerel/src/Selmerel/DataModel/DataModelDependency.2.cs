namespace Selmerel.DataModel
{
	public class DataModelDependency<T> where T : class
	{
		public string ObjectName { get; init; } = null!;
		public T? Data { get; set; }
		/// <summary>
		/// Keyed by parent object name; the map is never assigned here, so AddDependsOn relies on
		/// it being set elsewhere.
		/// </summary>
		public readonly Dictionary<string, DataModelDependency<T>> DependsOn;
	    
		public void AddDependsOn(string dependsOn, DataModelDependency<T> dependency)
		{
			// TryAdd keeps the first entry, so several relationships to the same parent count
			// once.
			DependsOn.TryAdd(dependsOn, dependency);
		}
    }
}
