/*
 * Orders model object names so that each one comes after the parent objects it references through
 * relationships. OrderByDependency first gathers each name's parent names into DataModelDependency
 * entries, and then BuildOrderedList places objects one at a time, each time choosing one whose
 * remaining parents are already placed. The dependency map is cleared at the start of each call.
 */
using Selmerel.Core;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.DataModel
{
	internal class DataModelDependencyListBuilder
	{
		private readonly DbDataModel DataModel;
		private readonly Dictionary<string, DataModelDependency> Dependencies = new Dictionary<string, DataModelDependency>();


		public DataModelDependencyListBuilder(DbDataModel model)
		{
			DataModel = model;
		}


		/// <summary>
		/// Returns the entry for a name, creating and registering an empty one when it is missing.
		/// </summary>
		private DataModelDependency Get(string objectName)
		{
			if (Dependencies.ContainsKey(objectName))
				return Dependencies[objectName];

			var dependency = new DataModelDependency();
			dependency.ObjectName = objectName;
			Dependencies.Add(objectName, dependency);

			return dependency;
		}


		public string[] OrderByDependency()
		{
			return OrderByDependency(DataModel.MetaObjects.Cast<DbMetaObject>().Select(meta => meta.Name).ToArray());
		}


		/// <summary>
		/// Parents that are not in objectNames never get an entry, so they never hold an object
		/// back. For example, with B referencing A, A is placed first and then B.
		/// </summary>
		public string[] OrderByDependency(string[] objectNames)
		{
			Dependencies.Clear();

			foreach (string objectName in objectNames)
			{
				var dependency = Get(objectName);
				BuildDependencies(objectName, DataModel, dependency);
			}

			return BuildOrderedList();
		}


		private string[] BuildOrderedList()
		{
			var list = new List<string>();
			// Each pass removes exactly one entry, so the loop ends after as many passes as there
			// were names, even when dependencies form a cycle.
			while (Dependencies.Count > 0)
			{
				// Each pass takes the first remaining object whose parents are all placed. When the
				// remaining objects form a cycle, none can be placed first, so the first remaining
				// one is taken to break the cycle.
				string objectName = Dependencies.Keys.FirstOrDefault(HasNoDependencyToAnyInTheList)
					?? Dependencies.Keys.First();
				list.Add(objectName);
				Dependencies.Remove(objectName);
			}

			return list.ToArray();
		}


		private bool HasNoDependencyToAnyInTheList(string objectName)
		{
			foreach (string subObjectName in Get(objectName).DependsOn)
				if (subObjectName != objectName && Dependencies.ContainsKey(subObjectName))
					return false;

			return true;
		}


		private void BuildDependencies(string objectName, DbDataModel model, DataModelDependency dependency)
		{
			foreach (var rel in model.Relationships.GetReferencedOrParents(objectName))
			{
				// Self-relationships are left out of the dependency list.
				if (rel.ParentObjectName != objectName)
					dependency.AddDependsOn(rel.ParentObjectName);
			}
		}
	}
}
