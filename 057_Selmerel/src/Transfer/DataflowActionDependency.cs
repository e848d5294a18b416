using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// The node of one action in the dependency graph of a document: the actions it depends on
    /// and those that depend on it, the maps coming into it and the paths it reads and writes.
    /// </summary>
    internal class DataflowActionDependency
    {
        public FlowDocumentItemAction Action { get; set; }

        public string Name => Action.Name;

        /// <summary>
        /// Set when the action runs in a transformation scope.
        /// </summary>
        public bool IsScoped { get; set; }

        public DependencyGraphHash DependsOn { get; } = new();

        public DependencyGraphHash Dependents { get; } = new();

        /// <summary>
        /// The maps whose destination is this action.
        /// </summary>
        public FlowDocumentMapList Maps { get; } = new();

        public ObjectPathDictionary<ObjectPath> PathsUsedAsSource { get; } = new();

        public ObjectPathDictionary<ObjectPath> PathsUsedAsDestination { get; } = new();

        /// <summary>
        /// The source paths of the maps coming into this action.
        /// </summary>
        public ObjectPathDictionary<ObjectPath> SourcePathsForIncomingMaps { get; } = new();

        /// <summary>
        /// The nearest non-scoped set processors upstream: other actions on the way are passed
        /// through, so S1 -> X -> S2 gives S1 for S2.
        /// </summary>
        public DataflowActionDependency[] DependsOnSetItems
        {
            get
            {
                var found = new Dictionary<string, DataflowActionDependency>();
                var visited = new HashSet<string>();
                AddDependsOnSetItems(this, found, visited);
                return found.Values.ToArray();
            }
        }

        private static void AddDependsOnSetItems(DataflowActionDependency dependency,
            Dictionary<string, DataflowActionDependency> found, HashSet<string> visited)
        {
            foreach (var dependsOn in dependency.DependsOn.Values)
            {
                if (!visited.Add(dependsOn.Name))
                {
                    continue;
                }

                if (dependsOn.Action.IsSetProcessor && !dependsOn.IsScoped)
                {
                    found.Add(dependsOn.Name, dependsOn);
                }
                else
                {
                    AddDependsOnSetItems(dependsOn, found, visited);
                }
            }
        }

        public override string ToString() => Name;
    }
}
