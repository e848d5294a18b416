/*
 * Collects one fetch entity per entity path and, once the query has been visited, assembles them
 * into a single fetch. The path with one node becomes the root entity, and every deeper path
 * becomes a link entity nested under its parent. Get is shared by the builder and by the assembly
 * step, and it creates entities on first request.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace DynamicsCrm.Ado.Net
{
    internal class FetchEntities : ObjectPathDictionary<fetchschemaFetchEntity>
    {
        public fetchschemaFetchEntity Get(ObjectPath path)
        {
            // Keyed by the path minus its final element, so two fields of the same entity share
            // one entry.
            var entityPath = path.GetPathWithoutElement();
            fetchschemaFetchEntity entity = null;
            if (TryGetValue(entityPath, out entity))
                return entity;

            entity = new fetchschemaFetchEntity { name = entityPath.Meta.Name };
            Add(entityPath, entity);
            return entity;
        }

        public fetch GetFetch()
        {
            var fetch = new fetch { mapping = "logical" };

            ObjectPath path = null;
            foreach (var key in Keys)
            {
                if (key.Nodes.Count == 1)
                {
                    path = key;
                    break;
                }
            }

            fetch.entity.Add(this[path]);

            var paths = new ObjectPathDictionary<bool>();
            foreach (var key in Keys)
                paths[key] = false;

            // Iterates over a copied key list because AddToParent writes flags into paths while
            // this loop runs.
            foreach (var key in new List<ObjectPath>(paths.Keys))
            {
                if (key.Count != 1)
                    AddToParent(key, paths);
            }

            return fetch;
        }

        private void AddToParent(ObjectPath path, ObjectPathDictionary<bool> paths)
        {
            if (paths[path])
                return;

            var parentPath = path.GetParentPath();
            var parent = Get(parentPath);

            var relationship = (IDbRelationship)(path.LastNode.Relationship);
            // Keeps the text after the first dot of ParentAlias, so x.y gives y; without a dot,
            // IndexOf returns -1 and the whole alias is kept.
            var link = new linkentity { alias = relationship.ParentAlias.Substring(relationship.ParentAlias.IndexOf('.') + 1) };
            // Only the first field pair of the relationship is used for the join.
            var fieldMap = (IDbRelationshipField)(relationship.Fields[0]);
            if (path.LastNode.MemberType == MemberType.Child)
            {
                link.name = relationship.ChildObjectName;
                link.from = fieldMap.ChildColumnName;
                link.to = fieldMap.ParentColumnName;
            }
            else
            {
                link.name = relationship.ParentObjectName;
                link.from = fieldMap.ParentColumnName;
                link.to = fieldMap.ChildColumnName;
            }

            var entity = Get(path);
            link.attribute.AddRange(entity.attribute);
            link.filter.AddRange(entity.filter);
            link.order.AddRange(entity.order);
            // The link shares the entity's link list, so deeper links added later stay attached.
            link.linkentity1 = entity.linkentity;
            // A link carrying filters becomes an inner join, so parents without a matching row
            // drop out; a link with none stays outer, so those parent rows are kept.
            link.linktype = link.filter.Count > 0 ? linkType.inner : linkType.outer;

            parent.linkentity.Add(link);
            paths[path] = true;

            // Recursion links intermediate entities too: for a three-node path, its two-node
            // parent is then linked to the root, and its flag stops a second link when the loop
            // reaches it.
            if (parentPath.Count > 1)
                AddToParent(parentPath, paths);
        }
    }
}
