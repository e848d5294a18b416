using System.Collections;
using Selmerel.Core;

namespace Selmerel.DataModel
{
	/// <summary>
	/// T is a model type runtime for each object name contained in entities.  
	/// </summary>
	/// <typeparam name="T">Runtime class for the object.</typeparam> 
	public class DataModelDependencyGraph<T> where T : class
    {
        /// <summary>
        /// Fixed at construction; every ordering call rebuilds the graph from this list.
        /// </summary>
        private readonly IReadOnlyList<string> EntityNames;
        protected readonly DataModelDependencyList<T> Entities = new();

        /// <summary>
        /// Keyed by child object name, so a table's parent relationships can be found without
        /// scanning all relationships.
        /// </summary>
        private readonly Dictionary<string, List<IRelationship>> _ChildHash = new();
        private readonly Dictionary<string, List<IRelationship>> _ParentHash = new();

        /// <summary>
        /// Creates a dependency graph using the model objects and relationships
        /// </summary>
        /// <param name="model"></param>
        /// <param name="entities">if null will out put based on all main entities in the model.  
        /// Else only builds a dependency graph for the objects in entities.  If entity does not match a main model object is ignored.</param>
        public DataModelDependencyGraph(IDataModel model, IEnumerable<string>? entities = null)
        {
            // With explicit entities, names with no matching main model object are dropped.
            var names = entities == null
                ? model.MetaObjects.OfType<IMetaObject>().Select(item => item!.Name)
                : entities.Where(item => model.MetaObjects[item] != null);

            EntityNames = names.ToList();

            // An empty selection falls back to every model object, so the graph is never built
            // over zero names.
            if (!EntityNames.Any())
                EntityNames = model.MetaObjects.Cast<DbMetaObject>().Select(meta => meta.Name).ToList();
            
	        // go through each relationship and store in dictionary on child and parent side
	        model.Relationships.Cast<IRelationship>().ForEach(AddToChildAndParentHashTables);
	        // Entities is cleared and rebuilt by each ordering call, so this result only lasts
	        // until the first one.
	        BuildDependencies(EntityNames);
        }

        /// <summary>
        /// Gets the item from the dictionary, or creates it if not found
        /// </summary>
        /// <param name="objectName"></param>
        /// <returns></returns>
        private DataModelDependency<T> Get(string objectName)
        {
            if (Entities.TryGetValue(objectName, out var dept))
                return dept;

            var dependency = new DataModelDependency<T> { ObjectName = objectName, Data = default(T) };
            Entities.Add(dependency.ObjectName, dependency);
            return dependency;
        }

        protected virtual T? CreateRuntimeInfo() => default(T);

        /// <summary>
        /// Creates table actions in order based on the dependencies between tables.
        /// The order will be correct to execute huge SQL bulk inserts.  Inserts parents first.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> OrderByDependency()
        {
            return OrderByDependency(EntityNames).ToArray();
        }

        /// <summary>
        /// Same as OrderByDependency: parents come before children.
        /// </summary>
        public IEnumerable<string> OrderByInsertDependency()
        {
            return OrderByDependency(EntityNames).ToArray();
        }


        /// <summary>
        /// Creates table actions in order based on the dependencies between tables.
        /// The order will be correct to execute huge SQL bulk deletes.  Deletes children first.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> OrderByDeleteDependency()
        {
            // Reversing the insert order puts children before their parents.
            return OrderByDependency(EntityNames).Reverse().ToArray();
        }

        private void AddToChildAndParentHashTables(IRelationship relationship)
        {
            if (!_ChildHash.TryGetValue(relationship.ChildObjectName, out var childHashList))
            {
                childHashList = new List<IRelationship>();
                _ChildHash.Add(relationship.ChildObjectName, childHashList);
            }
            childHashList.Add(relationship);

            if (!_ParentHash.TryGetValue(relationship.ParentObjectName, out var parentHashList))
            {
                parentHashList = new List<IRelationship>();
                _ParentHash.Add(relationship.ParentObjectName, parentHashList);
            }
            parentHashList.Add(relationship);
        }

        private IEnumerable<string> OrderByDependency(IEnumerable<string> objectNames)
        {
            BuildDependencies(objectNames);
            return BuildOrderedList();
        }

        /// <summary>
        /// Creates a dependency graph.  Note: only adds dependencies, this method is not complete
        /// the ordered list must be generate with BuildOrderedList
        /// </summary>
        private void BuildDependencies(IEnumerable<string> objectNames)
        {
            // Clearing first keeps entries from an earlier ordering out of this graph.
            Entities.Clear();
            foreach (var objectName in objectNames)
            {
                var thisTable = Get(objectName);
                BuildDependencies(objectName, thisTable);
            }
        }

        /// <summary>
        /// Builds the ordered list.  Assumes BuildDependency has built
        /// the graph
        /// </summary>
        /// <returns></returns>
        private IEnumerable<string> BuildOrderedList()
        {
            var list = new List<string>();
            // With a cycle between tables, no key qualifies, so the first remaining table is
            // taken to break the cycle.
            while (Entities.Count > 0)
            {
                // Takes the first remaining table whose parents are all already placed; e.g. with
                // Order -> Customer, Customer is taken first.
                var item = Entities.Keys.Where(HasNoDependencyToAnyInTheList).FirstOrDefault()
                    ?? Entities.Keys.First();
                list.Add(item);
                Entities.Remove(item);
            }

            return list.ToArray();
        }

        private bool HasNoDependencyToAnyInTheList(string objectName)
        {
            foreach (var item in Get(objectName).DependsOn)
            {
                // A self-reference never blocks a table from being placed.
                if (item.Key == objectName)
                    continue;
                
                if (Entities.ContainsKey(item.Key))
                    return false;
            }
            return true;
        }
        
        private IEnumerable<IRelationship> GetReferencedOrParents(string name)
        {
            return _ChildHash.TryGetValue(name, out var list) 
                ? list.ToArray()
                : Array.Empty<IRelationship>();
        }

        private void BuildDependencies(string objectName, DataModelDependency<T> dependency)
        {
            foreach (var item in GetReferencedOrParents(objectName))
            {
                // Self-referencing relationships are skipped so a table is not its own dependency.
                if (item.ParentObjectName == objectName)
                    continue;

                // Adding the parent through Get puts it in the graph even when it was not
                // requested.
                dependency.AddDependsOn(item.ParentObjectName, Get(item.ParentObjectName));
            }
        }
    }
}
