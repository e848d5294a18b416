/*
 * Records an object name and the names of the objects it depends on.
 */
using System.Collections.Generic;


namespace Selmerel.DataModel
{
	internal class DataModelDependency
	{
		public string ObjectName;
		public List<string> DependsOn = new List<string>();

		public void AddDependsOn(string dependsOn)
		{
			DependsOn.Add(dependsOn);
		}
	}
}
