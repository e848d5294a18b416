/*
 * Orders data model object names so that each object comes after the objects it depends on.
 * BuildDependencies fills a shared dictionary with each object's parents, taken from the model's
 * relationships where that object is the child. BuildOrderedList then empties the same dictionary
 * while it emits names. Because of this, BuildDependencies must run before each ordering, and the
 * dictionary is empty after OrderByDependency returns.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class DataModelDocumentDependencyListBuilder
    {
        private readonly IDataModel DataModel;
        /// <summary>
        /// Keyed by object name. It is filled by BuildDependencies and emptied by BuildOrderedList.
        /// </summary>
        private readonly Dictionary<string, DataModelDependency> Dependencies = new Dictionary<string, DataModelDependency>();

        public DataModelDocumentDependencyListBuilder(IDataModel model)
        {
            DataModel = model;
        }

        /// <summary>
        /// Returns the existing entry or creates and stores a new one. A duplicate name therefore
        /// shares a single entry.
        /// </summary>
        private DataModelDependency Get(string objectName)
        {
            if (Dependencies.ContainsKey(objectName))
            {
                return Dependencies[objectName];
            }

            var dependency = new DataModelDependency
            {
                ObjectName = objectName,
            };
            Dependencies.Add(objectName, dependency);
            return dependency;
        }
        public string[] OrderByDependency()
        {
            return OrderByDependency(DataModel.MetaObjects.Cast<IMetaObject>().Select(meta => meta.Name));
        }

        public string[] OrderByDependency(IEnumerable<string> objectNames)
        {
            BuildDependencies(objectNames);
            return BuildOrderedList();
        }

        public Dictionary<string, DataModelDependency> BuildDependencies(IEnumerable<string> objectNames)
        {
            // Clearing first stops entries from an earlier call from mixing into this one.
            Dependencies.Clear();
            foreach (string objectName in objectNames)
            {
                DataModelDependency dependency = Get(objectName);
                BuildDependencies(objectName, dependency);
            }

            return Dependencies;
        }

        private string[] BuildOrderedList()
        {
            var result = new List<string>();
            // Each pass takes the first object whose parents are all already placed, then restarts
            // the scan. With A depending on B, B is emitted first, then A. A cycle among the
            // remaining objects leaves no candidate, so the first remaining object is taken instead.
            while (Dependencies.Count > 0)
            {
                string t = Dependencies.Keys.FirstOrDefault(HasNoDependencyToAnyInTheList) ?? Dependencies.Keys.First();
                result.Add(t);
                Dependencies.Remove(t);
            }

            return result.ToArray();
        }

        private bool HasNoDependencyToAnyInTheList(string objectName)
        {
            DataModelDependency dependency = Get(objectName);
            // Self-references are ignored. Parents that are absent from the dictionary, because
            // they were not requested or were already emitted, do not block the object.
            bool result = dependency.DependsOn
                                    .Where(dependsOn => dependsOn != objectName)
                                    .All(dependsOn => !Dependencies.ContainsKey(dependsOn));
            return result;
        }

        private void BuildDependencies(string objectName, DataModelDependency dependency)
        {
            // With no model, every object keeps an empty parent list, so no object blocks another.
            if (DataModel == null)
            {
                return;
            }

            // Self-relationships are left out. A parent reached through several relationships is
            // added once per relationship.
            foreach (IRelationship rel in DataModel.Relationships
                                                   .Cast<IRelationship>()
                                                   .Where(rel => rel.ChildObjectName == objectName && rel.ParentObjectName != objectName))
            {
                dependency.AddDependsOn(rel.ParentObjectName);
            }
        }

    }
}
