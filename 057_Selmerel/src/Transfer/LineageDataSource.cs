/*
 * A lineage data source node that owns its own action and shared-action lists.
 * LineageDataSourceList finds or creates sources by name, and removes them by name while reporting
 * what it removed.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class LineageDataSource : LineageItem
    {
        public LineageActionList LineageActions { get; } = new LineageActionList();

        public LineageSharedActionList SharedActions { get; } = new LineageSharedActionList();
        public LineageDataSource() { }

        public LineageDataSource(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Only Name is copied, so the clone starts with new, empty action, shared-action and
        /// dependency lists.
        /// </summary>
        public LineageDataSource CloneWithoutDependencies()
        {
            var clonedDataSource = new LineageDataSource
            {
                Name = Name,
            };

            return clonedDataSource;
        }
    }

    public class LineageDataSourceList : NamedObjectList<LineageDataSource>
    {
        public LineageDataSourceList() : base(false) { }

        /// <summary>
        /// Returns the existing source with this name, or creates, adds and returns a new one, so
        /// callers never get null.
        /// </summary>
        public LineageDataSource Get(string name)
        {
            if (TryGet(name, out var dataSource))
            {
                return dataSource;
            }

            dataSource = new LineageDataSource
            {
                Name = name
            };

            Add(dataSource);
            return dataSource;
        }

        public void RemoveDocument(string name, List<LineageItem> itemsRemoved)
        {
            if (TryGet(name, out var dataSource))
            {
                Remove(dataSource);
                itemsRemoved.Add(dataSource);
            }
        }
    }
}
