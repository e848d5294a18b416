/*
 * Holds the type-checked tree of nodes for one AQL query against a data model and turns those
 * nodes into SQL pieces. Construction parses or type-checks the query and builds the tree. It then
 * adds primary keys and join keys, and gives each node a cloned source and an alias in
 * NodeProperties. The later builders (BuildSql, BuildFrom, BuildJoins, AddFilter, PathToSqlColumn)
 * read that map and DbInfo, so they depend on construction having finished. Downward joins follow
 * same-cardinality children from the root. Upward joins walk Parent links, and AddUpwardJoin wraps
 * an ancestor at a different cardinality in a derived table.
 */
using Adm.Ado;
using Adm.Ado.Net;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer
{
    public class AdmRuntimeContext
    {
        /// <summary>
        /// Set once in the constructor; when false, BuildAqlDom throws if the finished tree has
        /// collections.
        /// </summary>
        private readonly bool AllowsCollection;
        /// <summary>
        /// Keyed by node and filled by SetNodeProperties for the root and every descendant; the SQL
        /// methods index it directly, so a node missing from the tree throws KeyNotFoundException.
        /// </summary>
        public readonly Dictionary<AqlNodeInfo, AqlNodeProperties> NodeProperties = new();

        /// <summary>
        /// Root of the node tree; BuildAqlDom sets its Query before anything else reads it.
        /// </summary>
        public AqlNodeInfo AqlNodeInfo { get; } = new AqlNodeInfo();

        /// <summary>
        /// ModelInfo and AllowsCollection must be set before BuildAqlDom, which parses and
        /// type-checks QueryText through LangProcessor and reads both.
        /// </summary>
        public AdmRuntimeContext(
            DataModelInfo modelInfo, string queryText,
            bool allowsCollection = true)
        {
            ModelInfo = modelInfo;
            QueryText = queryText;

            AllowsCollection = allowsCollection;
            BuildAqlDom();
        }

        /// <summary>
        /// Takes an already parsed query and type-checks it against the model before building the
        /// tree; QueryText stays null on this path.
        /// </summary>
        public AdmRuntimeContext(
            DataModelInfo modelInfo, AqlQuery query,
            bool allowsCollection = true)
        {
            AllowsCollection = allowsCollection;
            ModelInfo = modelInfo;
            LangProcessor.TypeCheckAqlQuery(query, modelInfo);
            BuildAqlDom(query);
        }

        public DataModelInfo ModelInfo { get; }
        public DataflowDocument Dataflow { get; set; }
        /// <summary>
        /// Assigned by each SetNodeProperties call after its children, so it ends holding the root
        /// source's database info.
        /// </summary>
        public DatabaseInfo DbInfo { get; private set; }
        public bool IsTree { get; set; }
        public string QueryText { get; }

        /// <summary>
        /// SQL for the whole query needs no collections, a select of plain paths only, one shared
        /// database info instance in the model, and every node source eligible.
        /// </summary>
        public bool IsSqlEligible =>
            !AqlNodeInfo.HasCollections
            && !SelectHasExpressions
            && ModelInfo.AreAllDbinfoSameInstance
            && AllSourcesAreSqlEligible;
        /// <summary>
        /// Each node source must pass IsDbTableSourceWithoutWhereClause, have no collection
        /// columns, and sit on the same database instance as DbInfo; a source with no database info
        /// fails. Over an empty map this is true.
        /// </summary>
        public bool AllSourcesAreSqlEligible =>
            NodeProperties.Values.All(Item =>
                Item.Source.IsDbTableSourceWithoutWhereClause &&
                !Item.Source.HasCollectionColumns &&
                (Item.Source.GetDbInfo()?.IsDatabaseInstanceSame(DbInfo) ?? false));
        /// <summary>
        /// True once any select item is not an AqlSelectItem with an identifier or member-access
        /// expression, e.g. "a.b" passes but "a.b + 1" does not.
        /// </summary>
        private bool SelectHasExpressions =>
            !AqlNodeInfo.Query.Select.Items.All(item => item is AqlSelectItem { Expression: AeIdentifier or AeMemberAccess });

        private void BuildAqlDom()
        {
            var query = LangProcessor.BuildAndTypeCheckQuery(QueryText, ModelInfo);
            BuildAqlDom(query);
        }

        /// <summary>
        /// Builds the SqlQuery for one node through AdmNodeSqlBuilder; AddUpwardJoin uses it for
        /// its derived table.
        /// </summary>
        public SqlQuery BuildQuery(AqlNodeInfo aqlNode)
        {
            var sql = new AdmNodeSqlBuilder(this, aqlNode).Build();
            if (JaldaLinContext.IsDebug)
            {
                var sqlText = DbInfo.GenerateSql(sql);
            }

            return sql;
        }

        /// <summary>
        /// The steps run in a fixed order. Relationships need the from entity, and elements used
        /// are gathered before primary keys are added. Join keys and node properties follow. The
        /// collection and depth checks run last, on the finished tree.
        /// </summary>
        private void BuildAqlDom(AqlQuery query)
        {
            AqlNodeInfo.Query = query;
            var builder = new AqlDomBuilderAdm(this);
            builder.Process(query);

            // Only a from object that is an entity member of the model gets relationships set;
            // other from targets keep none.
            if (ModelInfo.EntityMembers.Contains(query.From.FromObject.Token))
            {
                var fromEntity = ModelInfo.EntityMembers[query.From.FromObject.Token];
                AqlNodeInfo.SetRelationships(fromEntity);
            }

            AqlNodeInfo.GatherElementsUsed();

            // If there is an inner join due to where clause
            // referencing an element inside a nested object,
            // then this element must be added in the select along
            // with the primary keys because the join is by primary keys.
            // If not added, the join then uses the first column in the select.
            AddPrimaryKeysIfNeeded(AqlNodeInfo);

            // The root is passed as both arguments, so join keys are added starting at the top of
            // the tree.
            AqlNodeInfo.AddJoinKeys(AqlNodeInfo, AqlNodeInfo);

            SetNodeProperties(AqlNodeInfo);

            if (!AllowsCollection && AqlNodeInfo.HasCollections)
            {
                throw new AdmException(Localizable.Messages.CannotBuildSQLWhenChildObjectsArePresent.Text);
            }

            // A MaxChildDepth of 0 means no limit; with a limit of 2, a tree whose ChildDepth is 3
            // throws.
            var maxDepth = JaldaLinContext.ConfigParameters.AdmConfigParameters.MaxChildDepth;
            if (maxDepth != 0 && AqlNodeInfo.ChildDepth > maxDepth)
            {
                throw new AdmException(string.Format(Localizable.Messages.CollectionDepthExceedsMaximumAllowableLimitOfP0.Text, maxDepth));
            }

        }

        /// <summary>
        /// Recurses through the whole tree. A node with no child nodes gets nothing, so only nodes
        /// with children receive their source's primary key elements. AddIfNotPresent keeps keys
        /// already used from being added twice.
        /// </summary>
        private void AddPrimaryKeysIfNeeded(AqlNodeInfo nodeInfo)
        {
            if (nodeInfo.Nodes.Count == 0)
            {
                return;
            }

            var source = ModelInfo.GetSource(nodeInfo.EntityName);

            foreach (var pk in source.Elements.OfType<IMetaElementWithKey>().Where(item => item.IsPrimaryKey))
            {
                var elementPath = new ObjectPath(nodeInfo.Path, pk.Name);
                nodeInfo.ElementsUsed.AddIfNotPresent(elementPath);
            }

            nodeInfo.Nodes.Values.ForEach(AddPrimaryKeysIfNeeded);
        }

        public void MakeFilterOrderAndGroupByPathsRelative()
        {
            AqlNodeInfo.MakeFilterOrderAndGroupByPathsRelative();
        }

        /// <summary>
        /// Returns the stored entry or creates and stores an empty one, so repeated calls for one
        /// node give the same object.
        /// </summary>
        private AqlNodeProperties GetNodeProperties(AqlNodeInfo node)
        {
            if (this.NodeProperties.TryGetValue(node, out var nodeProperties))
            {
                return nodeProperties;
            }

            nodeProperties = new AqlNodeProperties();
            this.NodeProperties[node] = nodeProperties;
            return nodeProperties;
        }

        /// <summary>
        /// Depth-first over the tree. The source is looked up by the node's entity name, or by its
        /// path's meta name when that is null. Each node gets its own clone for this query.
        /// </summary>
        private void SetNodeProperties(AqlNodeInfo nodeInfo)
        {
            var nodeProps = this.GetNodeProperties(nodeInfo);

            nodeProps.Source = ModelInfo.GetSourceCloneForQuery(nodeInfo.EntityName ?? nodeInfo.Path?.Meta?.Name);
            nodeProps.Alias = GetNodeAlias(nodeInfo);

            nodeInfo.Nodes.Values.ForEach(SetNodeProperties);

            // Runs after the children, so the root's call comes last and decides the final DbInfo.
            this.DbInfo = nodeProps.Source.GetDbInfo();

            // Validates the root's ordered select items against the root's meta, whichever node
            // this call is handling.
            foreach (var rootItem in AqlNodeInfo.OrderedSelectItems)
            {
                rootItem.Validate(AqlNodeInfo.Meta);
            }
        }

        /// <summary>
        /// Takes the path's ToStringWithoutDefault text and turns dots into underscores, e.g.
        /// "Orders.Lines" gives "Orders_Lines".
        /// </summary>
        private string GetNodeAlias(AqlNodeInfo info)
        {
            return info.Path.ToStringWithoutDefault().Replace('.', '_');
        }

        /// <summary>
        /// Resolves the node that owns the path through the root, then indexes NodeProperties, so
        /// an unregistered node throws.
        /// </summary>
        public AqlNodeProperties GetNodeProperties(ObjectPath path)
        {
            var node = this.AqlNodeInfo.GetInfo(path);
            return NodeProperties[node];
        }

        /// <summary>
        /// Builds the full query from the root through AdmSqlBuilder and renders it with the root's
        /// database info.
        /// </summary>
        public string BuildSql()
        {
            var sqlBuilder = new AdmSqlBuilder(this);
            var sqlQuery = sqlBuilder.Build();
            var sqlText = DbInfo.GenerateSql(sqlQuery);
            return sqlText;
        }

        /// <summary>
        /// Joins the right node onto the left one, which is already in the query. Downward joins
        /// are left outer unless the right node or anything below it has a filter (HasFilterDeep);
        /// then, as for every upward join, the join is inner.
        /// </summary>
        private SqlJoinSimple BuildJoinAndAddFilter(AqlNodeInfo leftInfo, AqlNodeInfo rightInfo, SqlQuery query, bool isDownwardJoin = true)
        {
			var rightNodeProps = NodeProperties[rightInfo];
            var join = new SqlJoinSimple
            {
                JoinType = isDownwardJoin && !rightInfo.HasFilterDeep ? SqlJoinType.LeftOuter : SqlJoinType.Inner,
                JoinTable = new SqlTable(rightNodeProps.TableInfo)
                {
                    Database = DbInfo.Database,
                    Alias = rightNodeProps.Alias,
                }
            };

            // The relationship and member type come from the lower node of the pair: the right
            // node going down, the left node going up.
            var relationship = isDownwardJoin ? rightInfo.Relationship : leftInfo.Relationship;
            var memberType = isDownwardJoin ? rightInfo.MemberType : leftInfo.MemberType;
            var parent = ModelInfo.GetSource(relationship.ParentObjectName);
            var child = ModelInfo.GetSource(relationship.ChildObjectName);

            var leftTableAlias = NodeProperties[leftInfo].Alias;
            var rightTableAlias = NodeProperties[rightInfo].Alias;

            // For each relationship field, parent and child column names are paired with the left
            // and right aliases. Which side gets the parent column depends on the direction and
            // the member type; e.g. downward with MemberType.Parent puts the parent column on the
            // left alias.
            relationship.Fields.Cast<IRelationshipField>().ForEach(rk =>
            {
                var (col1, col2) = isDownwardJoin
                    ? memberType == MemberType.Parent
                        ? (new SqlColumn(parent.Elements[rk.ParentElementName].ColumnName, leftTableAlias), new SqlColumn(child.Elements[rk.ChildElementName].ColumnName, rightTableAlias))
                        : (new SqlColumn(child.Elements[rk.ChildElementName].ColumnName, leftTableAlias), new SqlColumn(parent.Elements[rk.ParentElementName].ColumnName, rightTableAlias))
                    : memberType == MemberType.Parent
                        ? (new SqlColumn(child.Elements[rk.ChildElementName].ColumnName, leftTableAlias), new SqlColumn(parent.Elements[rk.ParentElementName].ColumnName, rightTableAlias))
                        : (new SqlColumn(parent.Elements[rk.ParentElementName].ColumnName, leftTableAlias), new SqlColumn(child.Elements[rk.ChildElementName].ColumnName, rightTableAlias));

                var (colLeft, colRight) = (col1, col2);
                var joinKey = new SqlJoinKey(colLeft, colRight);
                join.JoinKeys.Add(joinKey);
            });

            // The right node's own filters are ANDed into the query's WHERE.
            if (rightInfo.Filter.Count > 0)
            {
                AddFilter(query, rightInfo);
            }

            return join;
        }

        public IEnumerable<SqlJoinSimple> BuildJoins(AqlNodeInfo nodeInfo, SqlQuery query)
        {
            // join all nodes with the same cardinality and not those with a different cardinality
            // for those with different cardinality, we consider root as parent
            return nodeInfo.NodesWithSameCardinality.SelectMany(item => BuildJoins(nodeInfo, item, query));
        }

        /// <summary>
        /// A node without a relationship adds no join of its own, but its same-cardinality children
        /// are still walked with it as their left side.
        /// </summary>
        private IEnumerable<SqlJoinSimple> BuildJoins(AqlNodeInfo parentNode, AqlNodeInfo info, SqlQuery query)
        {
            // if this is not a nested node (like in case of Customer and Customers), we don't need to build a join here
            return (info.Relationship == null
                        ? Array.Empty<SqlJoinSimple>()
                        : new[] { BuildJoinAndAddFilter(parentNode, info, query) })
                .Concat(info.NodesWithSameCardinality.SelectMany(item => BuildJoins(info, item, query)));
        }

        /// <summary>
        /// Qualifies the node's table with the root's database, gives it the node alias and adds a
        /// NOLOCK table hint.
        /// </summary>
        public SqlFrom BuildFrom(AqlNodeInfo nodeInfo)
        {
            var first = NodeProperties[nodeInfo];
            var from = new SqlFrom(new TableInfo(first.TableInfo) { Database = DbInfo.Database }, first.Alias);
            from.AddHints("NOLOCK");

            return from;
        }
        /// <summary>
        /// Paths inside the expression are resolved to columns through PathToSqlColumn.
        /// </summary>
        public SqlExpression ToSqlExpression(AeExpression expr)
        {
            var builder = new ExpressionToSqlConverterAdm(DbInfo, PathToSqlColumn);
            return builder.Build(expr);
        }

        /// <summary>
        /// ANDs the node's filters in order, e.g. f1, f2, f3 becomes ((f1 AND f2) AND f3), then
        /// ANDs that into the existing WHERE. A node with no filters leaves the query unchanged.
        /// </summary>
        public void AddFilter(SqlQuery query, AqlNodeInfo info)
        {
            SqlExpression expr = null;
            foreach (var filterExpr in info.Filter)
            {
                expr = expr == null
                    ? ToSqlExpression(filterExpr)
                    : new SqlBinaryOperator(expr, ToSqlExpression(filterExpr), SqlBinaryOperatorType.And);
            }

            if (expr != null)
            {
                query.Where.AddExpression(expr, SqlBinaryOperatorType.And);
            }
        }

        /// <summary>
        /// Looks up the field by the path's last node name in the owning node's layout. A
        /// DbLayoutField gives its column name and any other field gives its Name, qualified by the
        /// node alias.
        /// </summary>
        public SqlColumn PathToSqlColumn(ObjectPath path)
        {
            var nodeProps = GetNodeProperties(path);
            var field = nodeProps.DbLayout.Fields[path.LastNode.Name];
            
            return new SqlColumn(field is DbLayoutField ? ((DbLayoutField)field).ColumnName : field.Name, nodeProps.Alias);
        }

        /// <summary>
        /// Collects joins from this node up to the root in a scratch query and returns their SQL
        /// text, then the WHERE text for this node's filter. Returns null when no join was added,
        /// as for a root node or when sources are not all SQL-eligible.
        /// </summary>
        public string AddUpwardJoinsAndFilters(AqlNodeInfo info)
        {
            // this is straightforward, we go up each node and add a join and filter
            var query = new SqlQuery();
            AddUpwardJoinsAndFilters(info, query);

            if (query.Joins.Joins.Count == 0) return null;

            var sql = string.Empty;
            if (query.Joins.Joins.Count > 0)
            {
                sql = DbInfo.GenerateSql(query.Joins);
            }

            AddFilter(query, info);
            if (query.Where.Expression != null)
            {
                sql += DbInfo.GenerateSql(query.Where);
            }

            return sql;
        }

        /// <summary>
        /// Joins the node to a derived table built from its parent's nearest ancestor at a
        /// different cardinality. Nothing is added when there is no such ancestor or when sources
        /// are not all SQL-eligible.
        /// </summary>
        public void AddUpwardJoin(AqlNodeInfo info, SqlQuery query)
        {
            var nodeAtDifferentCardinality = info.Parent?.AncestorWithDifferentCardinality;
            if (nodeAtDifferentCardinality == null)
            {
                return;
            }

            if (!AllSourcesAreSqlEligible)
            {
                return;
            }

            var parentProps = NodeProperties[info.Parent];
            var joinQuery = BuildQuery(nodeAtDifferentCardinality);

            // select hardcoded key so we don't need a uid field in metadata
            joinQuery.Select.SelectItems.Clear();
            // The derived select keeps only relationship key columns on the parent alias. For a
            // Parent member type each is the parent column mapped through the layout; otherwise it
            // is the child column name as given.
            foreach (IDbRelationshipField key in info.Relationship.Fields)
            {
                joinQuery.Select.AddColumn(
                    info.MemberType == MemberType.Parent
                        ? parentProps.GetColumnName(key.ParentColumnName)
                        : key.ChildColumnName,
                    parentProps.Alias);
            }

            // Copies the top node's limits into the derived query, but changes nothing when there
            // is no Top, no Skip and no existing order. A Top of 0 adds no limit and a missing
            // Skip becomes 0. The node's order is used only when the query has none.
            void AddTopSkipAndOrderBy()
            {
                var node = info.TopNode;
                if (node is { Top: null } &&
                    node is { Skip: null } &&
                    joinQuery.OrderBy.Columns.Count == 0)
                {
                    return;
                }

                if (node.Top.HasValue && node.Top.Value != 0)
                {
                    joinQuery.Topn = new SqlTopn(node.Top.Value);
                }

                joinQuery.Skipn = new SqlSkipN(node.Skip.GetValueOrDefault());
                if (joinQuery.OrderBy.Columns.Count == 0)
                {
                    joinQuery.OrderBy.Columns.AddRange(node.OrderBy.Select(ToSqlOrderBy));
                }
            }

            AddTopSkipAndOrderBy();

            // Alias is the parent's name plus "_1", e.g. parent "Order" gives "Order_1".
            var joinAlias = info.Parent.Name + "_1";
            var join = new SqlJoinEx
            {
                JoinQuery = new SqlDerivedTable(joinQuery, joinAlias)
            };

            var childAlias = NodeProperties[info].Alias;
            // Each key ties a derived-table column to a child-alias column. With a Parent member
            // type the parent column is on the derived side and the child column on the child
            // side; otherwise the two swap.
            foreach (IDbRelationshipField key in info.Relationship.Fields)
            {
                join.AddKey(joinAlias,
                    info.MemberType == MemberType.Parent
                        ? parentProps.GetColumnName(key.ParentColumnName)
                        : key.ChildColumnName,
                    childAlias,
                    info.MemberType == MemberType.Parent
                        ? key.ChildColumnName
                        : parentProps.GetColumnName(key.ParentColumnName)
                );
            }

            query.AddJoin(join);
        }

        public IEnumerable<SqlOrderByColumn> BuildOrderBy(AqlOrderBy orderBy)
        {
            return orderBy.Items.Select(ToSqlOrderBy);
        }

        private SqlOrderByColumn ToSqlOrderBy(AqlOrderItem item)
        {
            return new SqlOrderByColumn(ToSqlExpression(item.Expression), false)
            {
                IsDescending = item.IsDescending,
            };
        }

        /// <summary>
        /// Recursively adds an inner join from each node to its parent, together with the parent's
        /// filters, until the root is reached. Joins are added lowest first, e.g. Lines to Order,
        /// then Order to Customer. Stops at once when sources are not all SQL-eligible.
        /// </summary>
        public void AddUpwardJoinsAndFilters(AqlNodeInfo info, SqlQuery query)
        {
            if (info.Parent == null)
            {
                return;
            }

            if (!AllSourcesAreSqlEligible)
            {
                return;
            }
            
            var join = BuildJoinAndAddFilter(info, info.Parent, query, false);
            query.AddJoin(join);
            AddUpwardJoinsAndFilters(info.Parent, query);
        }
    }
}
