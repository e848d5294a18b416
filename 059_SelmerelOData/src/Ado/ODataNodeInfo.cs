/*
 * Builds an OData query URI from the node tree produced while processing an AQL query. Each node
 * stands for an object path. The root carries the entity set path, top, skip, filter and order.
 * Child nodes become $expand items with their own select, filter and order, except embedded
 * members, whose first selected property is folded into the parent's $select. Object paths become
 * OData segments by walking the connection's table metadata through columns, foreign keys in both
 * directions and nested complex members.
 */
using Selmerel.Core;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;
using Microsoft.OData;
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;

namespace Selmerel.OData.Ado
{
    internal class ODataNodeInfo : AqlNodeInfo
    {
        readonly ODataUriBuilderContext Context;
        readonly ODataExpandPath ExpandPath;
        /// <summary>
        /// Properties selected directly on this node's entity; AddSelectPath on a child element
        /// fills the parent's list.
        /// </summary>
        readonly List<ODataSelectPath> SelectItems = [];
        public ODataPath ODataPath { get; set; }

        public ODataNodeInfo(ODataUriBuilderContext context, int level = 0, ObjectPath objectPath = null)
        {
            Path = objectPath;
            Context = context;
            Level = level;
            // Keeps only the segment at position Level-1, so each node expands a single navigation
            // step. For example, at level 2 with segments [Orders, Items] only Items is taken.
            if (objectPath != null && !objectPath.Meta.IsEmbeddedMember())
                ExpandPath = new ODataExpandPath(GetPathSegments(objectPath)
                    .Skip(Level - 1)
                    .Take(1));
        }

        /// <summary>
        /// Recomputed on every access by walking the whole path through the table metadata.
        /// </summary>
        private IEdmEntitySet EntitySet => GetEntitySet(Path);

        /// <summary>
        /// Names the variable after the entity set and types it as a non-nullable reference to the
        /// set's entity type.
        /// </summary>
        private ResourceRangeVariable RangeVariable
        {
            get
            {
                var type = new EdmEntityTypeReference(EntitySet.EntityType(), false);
                return new ResourceRangeVariable(EntitySet.Name, type, EntitySet);
            }
        }

        protected override AqlNodeInfo CreateNode(int level, ObjectPath path) => new ODataNodeInfo(Context, level, path);

        /// <summary>
        /// The entry added to the parent object's node is built from the first property segment of
        /// the element's path.
        /// </summary>
        public override void AddSelectPath(ObjectPath elementPath)
        {
            base.AddSelectPath(elementPath);

            var parentPath = elementPath.GetObjectPath();
            var parentInfo = (ODataNodeInfo)GetInfo(parentPath, 0, false);
            var lastSegment = GetElementSegment(elementPath);
            parentInfo.SelectItems.Add(new ODataSelectPath(lastSegment));
        }

        /// <summary>
        /// The root node has no Path and produces no expand item. Other nodes nest their own
        /// select/expand, filter and order inside the expand item and leave the remaining options
        /// null.
        /// </summary>
        private ExpandedNavigationSelectItem BuildExpandItem()
        {
            return Path == null
                ? null
                : new ExpandedNavigationSelectItem(
                    ExpandPath,
                    GetEntitySet(Path),
                    BuildSelectExpandClause(),
                    BuildFilter(),
                    BuildOrderBy(),
                    null,
                    null,
                    null,
                    null,
                    null);
        }

        public void BuildODataQueryUri(ODataUri uri)
        {
            // Top and Skip are assigned only when set, so values already on the URI are kept
            // otherwise.
            uri.Path = ODataPath;
            if (Top != null)
                uri.Top = Top;
            if (Skip != null)
                uri.Skip = Skip;

            // Runs before the clauses below are built, so they are built from the relative paths.
            MakeFilterOrderAndGroupByPathsRelative();

            uri.SelectAndExpand = BuildSelectExpandClause();
            uri.Filter = BuildFilter();
            uri.OrderBy = BuildOrderBy();
        }

        /// <summary>
        /// Embedded child nodes contribute only their first select item, placed beside this node's
        /// own selected properties.
        /// </summary>
        private IEnumerable<SelectItem> GetItemsWithPrimitiveCollections() =>
            SelectItems.Concat(Nodes.Values
                    .Cast<ODataNodeInfo>()
                    .Where(item => item.Path?.Meta?.IsEmbeddedMember() == true)
                    .Select(item => item.SelectItems.First()))
                .Select(item => new PathSelectItem(item));

        /// <summary>
        /// Selected properties and primitive collections come first, then one expand item per
        /// non-embedded child. The true argument is the clause's allSelected flag.
        /// </summary>
        private SelectExpandClause BuildSelectExpandClause() =>
            new SelectExpandClause(GetItemsWithPrimitiveCollections()
                    .Concat(Nodes.Values
                        .Cast<ODataNodeInfo>()
                        .Where(item => !item.Path.Meta.IsEmbeddedMember())
                        .Select(item => item.BuildExpandItem())
                        .Where(item => item != null)),
                true);

        private FilterClause BuildFilter()
        {
            // A null clause leaves $filter off the URI; several filter terms are first combined
            // into one condition expression.
            if (Filter.Count == 0)
                return null;

            var node = LangProcessor.GetConditionExpression(Filter);
            return new FilterClause(GetSvNode(node), RangeVariable);
        }

        private OrderByClause BuildOrderBy()
        {
            OrderByDirection GetDirection(AqlOrderItem item) => item.IsDescending
                ? OrderByDirection.Descending
                : OrderByDirection.Ascending;

            if (OrderBy.Count == 0)
                return null;

            OrderByClause clause = null;

            // Each new clause receives the previous one as its first constructor argument. For
            // items A then B, the clause built for B is returned and holds A's clause.
            foreach (var item in OrderBy)
            {
                clause = new OrderByClause(clause, GetSvNode(item.Expression), GetDirection(item), RangeVariable);
            }

            return clause;
        }
        private SingleValueNode GetSvNode(AeExpression item)
        {
            var builder = new ODataUriBuilderAe();
            builder.Process(item);
            return builder.Result;
        }

        private ODataPathSegment GetElementSegment(ObjectPath path) => GetPathSegments(path).OfType<PropertySegment>().First();

        private ODataPathSegment[] GetPathSegments(ObjectPath path) => GetPathSegmentsAndTable(path).Item1;

        /// <summary>
        /// The first path node names the root table. Each later node is matched, in this order, as
        /// a column, an outgoing foreign key, an incoming foreign key or a column inside nested
        /// complex members; a name matching none of these adds no segment. Foreign keys switch the
        /// current table, so the returned table is the one the path ends in. For
        /// Customer.Orders.Total, Orders adds a navigation segment and moves to the Orders table,
        /// and Total adds a property segment.
        /// </summary>
        private (ODataPathSegment[], Table) GetPathSegmentsAndTable(ObjectPath path)
        {
            var tables = Context.Metadata.Tables;
            var table = tables[path.Nodes[0].Name];
            var segments = new List<ODataPathSegment>();

            foreach (var node in path.Nodes.Skip(1))
            {
                if (table.Columns.TryGet(node.Name, out var column))
                {
                    var property = column.Tag as IEdmStructuralProperty;
                    segments.Add(new PropertySegment(property));
                }
                else if (table.ForeignKeys.TryGet(node.Name, out var foreignKey))
                {
                    var navigation = (IEdmNavigationProperty)foreignKey.Tag;
                    segments.Add(new NavigationPropertySegment(navigation, null));
                    table = tables[foreignKey.ReferencedTable.FullName];
                }
                else if (table.ReferencingForeignKeys.TryGet(node.Name, out var referencingFK))
                {
                    var navigation = (IEdmNavigationProperty)referencingFK.Tag;
                    segments.Add(new NavigationPropertySegment(navigation, null));
                    table = tables[referencingFK.Table.FullName];
                }
                else if (GetComplex(node.Name, out column))
                {
                    var property = column.Tag as IEdmStructuralProperty;
                    segments.Add(new PropertySegment(property));
                }
            }

            return (segments.ToArray(), table);

            // Searches the current table's complex members depth-first and stops at the first
            // member holding a column with that name.
            bool GetComplex(string name, out TableColumn col)
            {
                static void GetCol(string name, TableComplexMemberList members, out TableColumn col)
                {
                    col = null;
                    foreach (TableComplexMember member in members)
                    {
                        if (member.Columns.TryGet(name, out var column))
                        {
                            col = column;
                            return;
                        }

                        // After the recursive call, a match ends the search.
                        GetCol(name, member.ComplexMembers, out col);
                        if (col != null)
                            return;
                    }
                }

                col = null;
                GetCol(name, table.ComplexMembers, out col);
                return col != null;
            }
        }

        private IEdmEntitySet GetEntitySet(ObjectPath objectPath)
        {
            var (_, table) = GetPathSegmentsAndTable(objectPath);
            return ((ODataEntityInfo)table.Tag).EntitySet;
        }

        static readonly ODataFunctionManager Functions = new ODataFunctionManager();

        internal static SingleValueNode GetSingleValueNode(ObjectPath path)
        {
            // The path becomes a slash-separated string carried in a string constant node rather
            // than a property access node.
            var pathString = AdjustPathForEmbeddedObjects(path).Replace('.', '/');
            return new ConstantNode(pathString, pathString, EdmPrimitiveTypeKind.String.GetTypeReference(false));
        }

        private static string AdjustPathForEmbeddedObjects(ObjectPath path)
        {
            // Members that are not embedded keep their full path. Embedded primitive value
            // collections and embedded elements drop their last node, and other embedded paths
            // stay unchanged.
            if (!path.Meta.IsEmbeddedMember())
                return path.ToString(1);

            // A value collection does not have a name and we don't want it to appear in path
            if (path.Meta.IsPrimitiveValueCollection())
                return path.ToString(1).RemoveLastNode();

            if (!path.IsElement || !path.Meta.IsEmbeddedMember())
                return path.ToString(1);

            return path.ToString(1).RemoveLastNode();
        }

        /// <summary>
        /// Maps the AQL function through the default map of the shared function manager.
        /// </summary>
        internal static SingleValueFunctionCallNode GetFunction(AeFunction function, SingleValueNode[] parameters, EdmPrimitiveTypeKind type) => Functions.DefaultMap.GetODataFunction(function, parameters, type);
    }
}
