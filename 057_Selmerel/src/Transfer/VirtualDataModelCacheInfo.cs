/*
 * Holds one named collection of VirtualDataModelEntityInfo cache entries, each keyed by an action
 * name. Callers either fetch an entry or have one created on first request. The internal event
 * handlers keep the keys in step when flow actions are renamed or removed, and Replace swaps in a
 * whole entry. File and shared-resource paths are the flattened paths of every entry in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class VirtualDataModelCacheInfo : IHasSharedResourcePaths, INamed
    {
        public readonly DataModelEntityCacheInfoList Actions = new();

        public DataProviderType DatabaseProviderType { get; set; }

        public virtual IEnumerable<FilePath> FilePaths => Actions.SelectMany(item => item.FilePaths);
        public virtual IEnumerable<SharedResourceFilePath> SharedResourcePaths => Actions.SelectMany(item => item.SharedResourcePaths);

        #region Actions

        /// <summary>
        /// A null action yields null rather than creating an entry.
        /// </summary>
        public VirtualDataModelEntityInfo GetOrCreate(FlowDocumentItemAction action)
        {
            if (action == null)
            {
                return null;
            }

            return GetOrCreate(action.Name);
        }

        /// <summary>
        /// Creates an entry named after the action only when the name is absent, so repeated calls
        /// return the same instance.
        /// </summary>
        public VirtualDataModelEntityInfo GetOrCreate(string actionName)
        {
            if (Actions.TryGet(actionName, out var cacheData))
            {
                return cacheData;
            }

            cacheData = new VirtualDataModelEntityInfo { Name = actionName };
            Actions.Add(cacheData);
            return cacheData;
        }

        /// <summary>
        /// Unlike GetOrCreate, this overload reads action.Name without a null check and never
        /// creates an entry.
        /// </summary>
        public VirtualDataModelEntityInfo GetCacheInfo(FlowDocumentItemAction action)
        {
            return GetCacheInfo(action.Name);
        }

        public VirtualDataModelEntityInfo GetCacheInfo(string actionName)
        {
            if (Actions.TryGet(actionName, out var cacheData))
            {
                return cacheData;
            }

            return null;
        }
        #endregion

        #region Events

        /// <summary>
        /// Only existing keys are renamed, so an unknown old name is ignored.
        /// </summary>
        internal void ObjectRenamed(string newName, string oldName)
        {
            if (Actions.Contains(oldName))
            {
                Actions.Rename(oldName, newName);
            }
        }

        internal void ObjectRemoved(FlowDocumentItemAction action)
        {
            if (Actions.Contains(action.Name))
            {
                Actions.Remove(action.Name);
            }
        }

        internal void ObjectAdded(FlowDocumentItemAction action)
        {
            //Not necessary for the cache
        }

        /// <summary>
        /// Removal uses actionName, while the added entry keeps its own Name.
        /// </summary>
        internal void Replace(string actionName, VirtualDataModelEntityInfo cache)
        {
            if(Actions.Contains(actionName)) 
            {
                Actions.Remove(actionName);
            }

            Actions.Add(cache);
        }

        public string Name { get; set; }
        #endregion

    }

    public class DataModelEntityCacheInfoList : NamedObjectList<VirtualDataModelEntityInfo>
    {

    }
}
