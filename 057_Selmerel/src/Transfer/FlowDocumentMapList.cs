/*
 * Holds a flow document's maps as a list, with a dictionary from each map's end path to its map
 * kept alongside. Add, Remove, RemoveAt and the transaction rename keep the two in step, and
 * RebuildHash recreates the dictionary from the list contents. The queries filter maps by the
 * action at the top of the start or end path, or by path prefix, and group maps by start or end.
 * The path-rewriting helpers work on copies and return them, while removals return what they took
 * out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
namespace Selmerel.Transfer
{
    [Serializable]
    public class FlowDocumentMapList : List<FlowDocumentItemMap>
    {
        /// <summary>
        /// Key is each map's End; only Add, the hidden Remove/RemoveAt, the transaction rename and
        /// RebuildHash update it, so changes made through other List members show up here only
        /// after RebuildHash.
        /// </summary>
        private Dictionary<string, FlowDocumentItemMap> destinationFieldMap = new();
        /// <summary>
        /// Returns null rather than throwing when no map ends at the given path.
        /// </summary>
        public FlowDocumentItemMap this[string destinationPath] =>
            destinationFieldMap.TryGetValue(destinationPath, out var map) ? map : null;

        /// <summary>
        /// Gets all maps that are defined inside scopes
        /// </summary>
        internal IEnumerable<FlowDocumentItemMap> ScopeMaps
            => this.Where(map => map.MapLinkType == MapType.Scope);

        #region Mutate map list

        /// <summary>
        /// Adds a map to list.
        /// If map destination path already exists, it will override the old map with the new one.
        /// </summary>
        public new void Add(FlowDocumentItemMap item)
        {
            // Dropping the earlier map from both list and dictionary keeps one map per end path;
            // adding A.x→B.f and then C.y→B.f leaves only C.y→B.f.
            if (destinationFieldMap.ContainsKey(item.End))
            {
                Remove(destinationFieldMap[item.End]);
            }

            destinationFieldMap[item.End] = item;
            base.Add(item);
        }

        /// <summary>
        /// Rebuilds the hash for the list using their end map paths
        /// </summary>
        public void RebuildHash()
        {
            // ToDictionary throws if two maps in the list share an end path.
            destinationFieldMap = this.ToDictionary(item => item.End, item => item);
        }

        /// <summary>
        /// Adds a non-existing map to list
        /// </summary>
        /// <param name="start">Map start path</param>
        /// <param name="end">Map end path</param>
        /// <param name="mapType">Map link type</param>
        public void Add(string start, string end, MapType mapType = MapType.Data)
        {
            // Goes through Add, so a map already ending at the same path is replaced, not kept.
            Add(new FlowDocumentItemMap(start, end) { MapLinkType = mapType });
        }

        public void AddRange(IEnumerable<FlowDocumentItemMap> maps)
        {
            // Each map is passed to Add, so a later map in the sequence wins over an earlier one
            // with the same end path.
            maps.ForEach(Add);
        }
        #endregion

        #region Renaming source and destination of action

        /// <summary>
        /// A map whose top start node matches is renamed on the source side only, even if its end
        /// also matches. Each change goes into the transaction as an Update, with a copy of the map
        /// made before renaming as the previous value.
        /// </summary>
        internal void ObjectRenamed(string oldName, string newName, FlowDocumentTransaction transaction)
        {
            foreach (var map in this)
            {
                if (map.TopStartNode == oldName)
                {
                    var oldMap = new FlowDocumentItemMap(map);
                    map.SourceRenamed(newName);
                    transaction.Items.Add(map, TransactionActionType.Update, oldMap);
                }
                else if (map.TopEndNode == oldName)
                {
                    // The rename changes End, which is the dictionary key, so the entry is removed
                    // under the old path and stored again under the new one; the source branch
                    // needs no re-keying.
                    destinationFieldMap.Remove(map.End);
                    var oldMap = new FlowDocumentItemMap(map);
                    map.DestinationRenamed(newName);
                    transaction.Items.Add(map, TransactionActionType.Update, oldMap);
                    destinationFieldMap[map.End] = map;
                }
            }
        }

        /// <summary>
        /// Renames in place without a transaction and without re-keying the end-path dictionary,
        /// returning the changed maps.
        /// </summary>
        internal FlowDocumentItemMap[] ObjectRenamed(string oldName, string newName)
        {
            return ObjectRenamed(this, oldName, newName);
        }

        /// <summary>
        /// As in the transaction overload, a source match takes precedence over a destination match
        /// for the same map.
        /// </summary>
        internal static FlowDocumentItemMap[] ObjectRenamed(IEnumerable<FlowDocumentItemMap> maps, string oldName, string newName)
        {
            var outdated = new List<FlowDocumentItemMap>();
            
            foreach (var map in maps)
            {
                if (map.TopStartNode == oldName)
                {
                    map.SourceRenamed(newName);
                    outdated.Add(map);
                }
                else if (map.TopEndNode == oldName)
                {
                    map.DestinationRenamed(newName);
                    outdated.Add(map);
                }
            }
            return outdated.ToArray();
        }

        #endregion

        internal void Verify(Dataflow.DataflowVerifier verifier)
        {
            foreach (var map in this)
            {
                map.Verify(verifier);
            }
        }

        /// <summary>
        /// With dataOnly true, only MapType.Data maps are returned; either end matching the action
        /// is enough.
        /// </summary>
        public FlowDocumentItemMap[] GetAllForAction(string actionName, bool dataOnly = true)
        {
            return this
                .Where(map => (map.TopStartNode == actionName || map.TopEndNode == actionName) && (!dataOnly || map.MapLinkType == MapType.Data))
                .ToArray();
        }

        /// <summary>
        /// Deferred query: it runs when enumerated, so it reflects the list at that time, not at
        /// the call.
        /// </summary>
        internal IEnumerable<FlowDocumentItemMap> GetAllIncomingForAction(string actionName, bool dataOnly = true)
        {
            return this.Where(map => map.TopEndNode == actionName && (!dataOnly || map.MapLinkType == MapType.Data));
        }

        internal FlowDocumentItemMap[] GetAllOutgoingForAction(string actionName, bool dataOnly = true)
        {
            return this
                .Where(map => map.TopStartNode == actionName && (!dataOnly || map.MapLinkType == MapType.Data))
                .ToArray();
        }

        /// <summary>
        /// Appending a dot before the prefix test matches the path and its descendants only: "A.b"
        /// matches "A.b" and "A.b.c" but not "A.bc". Maps with a null Start never match.
        /// </summary>
        internal IEnumerable<FlowDocumentItemMap> GetAllOutgoingStartingWith(string startsWith, bool dataOnly = true)
        {
            return this
                .Where(map =>
                {
                    if (map.Start != null)
                    {
                        if (map.Start == startsWith || map.Start.StartsWith(startsWith + "."))
                        {
                            return !dataOnly || map.MapLinkType == MapType.Data;
                        }
                    }
                    return false;
                });
        }
        /// <summary>
        /// Compares End for exact equality with the argument and keeps only UserAnchor maps.
        /// </summary>
        internal IEnumerable<FlowDocumentItemMap> GetAllIncomingUserAnchorMapStartsWith(string startsWith)
        {
            return this.Where(map => map.End == startsWith && map.MapLinkType == MapType.UserAnchor);
        }
        /// <summary>
        /// Only strict descendants match: with "A.b", End "A.b.c" is included but "A.b" itself is
        /// not.
        /// </summary>
        internal IEnumerable<FlowDocumentItemMap> GetAllIncomingForEndPathStartingWith(string startsWith)
        {
            return this.Where(map => map.End.StartsWith(startsWith + "."));
        }

        /// <summary>
        /// Groups maps under the action at the top of their start path.
        /// </summary>
        public IDictionary<string,FlowDocumentItemMap[]> GetMapsBySourceAction()
        {
            return GetMapsBySourceImp(null, map => map.TopStartNode);
        }
        
        public IDictionary<string, FlowDocumentItemMap[]> GetMapsBySource(Func<FlowDocumentItemMap, bool> filter = null)
        {
            return GetMapsBySourceImp(filter, null);
        }

        /// <summary>
        /// Keys come from getKey, or from Start when getKey is null. Each further hit rebuilds the
        /// group by concatenation, so three maps from "A.x" give arrays of one, two and then three
        /// entries, in list order.
        /// </summary>
        private IDictionary<string, FlowDocumentItemMap[]> GetMapsBySourceImp(Func<FlowDocumentItemMap, bool> filter, Func<FlowDocumentItemMap, string> getKey)
        {
            var dic = new Dictionary<string, FlowDocumentItemMap[]>();
            foreach (var map in this)
            {
                if (filter == null || filter(map))
                {
                    var newMaps = new[] { map };
                    var key = getKey == null ? map.Start : getKey(map);
                    if (dic.TryGetValue(key, out var existingMaps))
                    {
                        dic[key] = existingMaps.Concat(newMaps).ToArray();
                    }
                    else
                    {
                        dic[key] = newMaps;
                    }
                }
            }
            return dic;
        }

        
        public IDictionary<string, FlowDocumentItemMap[]> GetMapsByDestination(Func<FlowDocumentItemMap, bool> filter = null)
        {
            return GetMapsByDestinationImp(filter, null);
        }

        /// <summary>
        /// Same grouping as the source version, keyed by End when getKey is null.
        /// </summary>
        public IDictionary<string, FlowDocumentItemMap[]> GetMapsByDestinationImp(Func<FlowDocumentItemMap, bool> filter, Func<FlowDocumentItemMap, string> getKey)
        {
            var dic = new Dictionary<string, FlowDocumentItemMap[]>();
            foreach (var map in this)
            {
                if (filter == null || filter(map))
                {
                    var newMaps = new[] { map };
                    var key = getKey == null ? map.End : getKey(map);
                    if (dic.TryGetValue(key, out var existingMaps))
                    {
                        dic[key] = existingMaps.Concat(newMaps).ToArray();
                    }
                    else
                    {
                        dic[key] = newMaps;
                    }
                }
            }
            return dic;
        }

        /// <summary>
        /// Rewrites the prefix on maps built with the FlowDocumentItemMap(map) constructor, leaving
        /// the passed maps as they are; only descendants of oldPath match. With oldPath "A.b" and
        /// newPath "C", "A.b." has length 4, so start "A.b.x.y" keeps "x.y" and becomes "C.x.y".
        /// </summary>
        public static FlowDocumentItemMap[] ChangeStartPaths(IEnumerable<FlowDocumentItemMap> maps, string oldPath, string newPath)
        {
            var oldPathWithDot = oldPath + ".";
            var changeList = new List<FlowDocumentItemMap>();
            foreach (var foundMap in maps
                .Where(map => map.Start != null && map.Start.StartsWith(oldPathWithDot))
                .Select(map => new FlowDocumentItemMap(map)))
            {
                foundMap.Start = newPath + "." + foundMap.Start[oldPathWithDot.Length..];
                changeList.Add(foundMap);
            }
            return changeList.ToArray();
        }

        /// <summary>
        /// Same as ChangeStartPaths but for End; the returned maps are not added to this list.
        /// </summary>
        public static FlowDocumentItemMap[] ChangeEndPaths(IEnumerable<FlowDocumentItemMap> maps, string oldPath, string newPath)
        {
            var oldPathWithDot = oldPath + ".";
            var changeList = new List<FlowDocumentItemMap>();
            foreach (var foundMap in maps
                .Where(map => map.End.StartsWith(oldPathWithDot))
                .Select(map => new FlowDocumentItemMap(map)))
            {
                foundMap.End = newPath + "." + foundMap.End[oldPathWithDot.Length..];
                changeList.Add(foundMap);
            }
            return changeList.ToArray();
        }

        /// <summary>
        /// Hides List.RemoveAt so the item's dictionary entry is dropped too; calls made through a
        /// List&lt;FlowDocumentItemMap&gt; reference bypass this member.
        /// </summary>
        internal new void RemoveAt(int index)
        {
            var item = this[index];
            destinationFieldMap.Remove(item.End);
            base.RemoveAt(index);
        }

        internal new void Remove(FlowDocumentItemMap item)
        {
            destinationFieldMap.Remove(item.End);
            base.Remove(item);
        }

        internal void Remove(IEnumerable<FlowDocumentItemMap> list)
        {
            foreach (var item in list)
            {
                Remove(item);
            }
        }

        internal FlowDocumentItemMap[] RemoveAllForDestination(string destinationPath)
        {
            return RemoveAllDestinationStartingWith(destinationPath);
        }

        internal FlowDocumentItemMap[] RemoveAllForDestinationPathAndDescendents(ObjectPath path)
        {
            return RemoveAllDestinationStartingWith(path.ToString());
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not shift indexes that are still to be visited, and the
        /// removed maps come back in reverse list order. A map matches when its top end node equals
        /// the argument or its End lies beneath it.
        /// </summary>
        private FlowDocumentItemMap[] RemoveAllDestinationStartingWith(string startsWith)
        {
            var withDot = startsWith + ".";
            var toRemove = new List<FlowDocumentItemMap>();
            for (int i = Count - 1; i >= 0; --i)
            {
                if (this[i].TopEndNode == startsWith || this[i].End.StartsWith(withDot))
                {
                    toRemove.Add(this[i]);
                    RemoveAt(i);
                }
            }

            return toRemove.ToArray();
        }

        internal void Replace(FlowDocumentItemMap map)
        {
            // Lookup uses the end-path dictionary; null means no map ends there yet.
            var old = this[map.End];
            if (old != null)
            {
                Remove(old);
            }

            Add(map);
        }

        /// <summary>
        /// Uses only data maps, since dataOnly defaults to true, and prefixes each end path, so end
        /// "Act.f" gives "Document.Act.f".
        /// </summary>
        public IEnumerable<string> GetIncomingDocumentPaths(string actionName)
        {
            var incomingPaths = new List<string>();
            var incomingMaps = GetAllIncomingForAction(actionName);

            incomingMaps.ForEach(map =>
            {
                var endPath = map.End;
                incomingPaths.Add($"Document.{endPath}");
            });

            return incomingPaths;
        }
    }
}
