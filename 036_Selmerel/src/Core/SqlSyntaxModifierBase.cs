/*
 * Walks a whole statement tree as a visitor and modifies it in place. Each node method descends
 * into its child clauses with CallAccept. A platform subclass can override one node kind, call
 * base to keep the walk going, and rewrite that node before or after its children are visited.
 * When ModifySyntax is given pushdown info, the walk also adds dynamic WHERE expressions and ORDER
 * BY columns built from that info. Protected helpers move TOP and SKIP counts into LIMIT or
 * OFFSET/FETCH nodes for platforms that lack TOP. The same node object that was passed in is
 * returned, now changed.
 */
using System;
using System.Linq;

namespace Selmerel.Core
{
    public abstract class SqlSyntaxModifierBase : SqlVisitorBase
    {
        /// <summary>
        /// Passed into the generation info when dynamic WHERE expressions are built.
        /// </summary>
        protected readonly DatabaseInfo DbInfo;

        protected SqlSyntaxModifierBase(DatabaseInfo dbInfo)
        {
            DbInfo = dbInfo;
            // With Info null, GetResolutionInfo returns null, so no dynamic clauses are added.
            Info = null;
        }

        public IHasDynamicPushdownInfo Info { get; private set; }

        /// <summary>
        /// Info is not cleared here, so info set by an earlier call on the same instance still
        /// applies. The root is entered through Accept, so a comment attached to the root node is
        /// not visited.
        /// </summary>
        public SqlBase ModifySyntax(SqlBase node)
        {
            node.Accept(this);
            return node;
        }

        public SqlBase ModifySyntax(SqlBase node, IHasDynamicPushdownInfo info)
        {
            Info = info;
            node.Accept(this);
            return node;
        }

        public override void MultiQuery(SqlMultiQuery sqlMultiQuery)
        {
            // Visits each query of the batch in order; a null Queries list is skipped.
            sqlMultiQuery.Queries?.ForEach(q => q.CallAccept(this));
        }

        /// <summary>
        /// Copies the TOP count into a new Limit and clears Topn, so only one row limit remains.
        /// For example, Topn 10 becomes Limit 10 with Topn null. Any Limit already present is
        /// replaced.
        /// </summary>
        protected void ChangeTopnToLimit(SqlQuery query)
        {
            if (query.Topn == null)
            {
                return;
            }

            query.Limit = new SqlLimit
            {
                Count = query.Topn.Count
            };

            query.Topn = null;
        }

        protected void ChangeTopnToLimit(SqlUpdateDelete ud)
        {
            if (ud.Topn != null)
            {
                ud.Limit = new SqlLimit
                {
                    Count = ud.Topn.Count
                };

                ud.Topn = null;
            }
        }

        /// <summary>
        /// With Skipn 40 and Topn 20 this gives Offset 40 and Fetch 20; with only Skipn 40 it gives
        /// Offset 40 and Fetch 0. When both are null, OffsetFetch is left untouched.
        /// </summary>
        protected void ChangeTopSkipToFetchOffset(SqlQuery query)
        {
            if (query.Skipn == null && query.Topn == null)  return;
            query.OffsetFetch = new SqlOffsetFetch
            {
                Fetch = query.Topn?.Count ?? 0, 
                Offset = query.Skipn?.Count ?? 0
            };

            query.Topn = null;
            query.Skipn = null;
        }

        /// <summary>
        /// Only these clauses and the shared ones in QueryBase are descended into; fields such as
        /// Skipn, Apply, ConnectBy and QueryHints are not visited.
        /// </summary>
        public override void Query(SqlQuery query)
        {
            query.Select?.CallAccept(this);
            query.Topn?.CallAccept(this);
            query.Into?.CallAccept(this);
            query.From?.CallAccept(this);
            QueryBase(query);
        }

        /// <summary>
        /// Shared by Query and Output, since both carry the SqlQueryBase clauses.
        /// </summary>
        public override void QueryBase(SqlQueryBase qbase)
        {
            qbase.Joins?.CallAccept(this);
            qbase.Where?.CallAccept(this);
            qbase.GroupBy?.CallAccept(this);
            qbase.OrderBy?.CallAccept(this);
            qbase.Having?.CallAccept(this);
            qbase.OffsetFetch?.CallAccept(this);
            qbase.Limit?.CallAccept(this);
            qbase.Union?.CallAccept(this);
            qbase.Intersect?.CallAccept(this);
        }

        public override void Select(SqlSelect select)
        {
            select.SelectItems?.ForEach(item => item.CallAccept(this));
        }

        public override void From(SqlFrom from)
        {
            from.Table?.CallAccept(this);
        }

        public override void Where(SqlWhere where)
        {
            // The dynamic expressions are added first, so the expression visited next already
            // includes them and their subtrees are walked as well.
            AcceptDynamicWhereClause(where);

            where.Expression?.CallAccept(this);
        }

        private void AcceptDynamicWhereClause(SqlWhere where)
        {
            var resolutionInfo = GetResolutionInfo(where);

            // This needs both a matching action and filter parameters. Info cannot be null here,
            // because GetResolutionInfo returns null whenever Info is null.
            if (resolutionInfo == null || !Info.QueryParameters.HasFilterParams) return;

            var genInfo = new ParamExpressionGenerationInfo
            {
                Data = Info.QueryParameters,
                ReplacementInfo = resolutionInfo.ReplacementInfo,
                DbInfo = DbInfo,
                GraphInfo = Info.ExpressionGraphInfo
            };

            var exr = resolutionInfo.Action.BuildWhereClauseExpressions(genInfo);

            // Only results that are SqlExpression are kept, and each one is ANDed onto the
            // existing WHERE; any other result type is dropped.
            exr.OfType<SqlExpression>().ForEach(ep => where.AddExpression(ep, SqlBinaryOperatorType.And));
        }

        private ParamResolutionInfo GetResolutionInfo(SqlDynamicParamBase where)
        {
            // Takes the first resolution entry whose ActionName is registered on the node, so the
            // order of ResolutionInfo decides which entry wins. It returns null when Info or its
            // ResolutionInfo is null.
            var resolutionInfo = Info?.ResolutionInfo?
                .FirstOrDefault(act => where.HasAction(act.ActionName));
            return resolutionInfo;
        }

        public override void GroupBy(SqlGroupBy groupBy)
        {
            groupBy.Columns?.ForEach(item => item.CallAccept(this));
            groupBy.Having?.CallAccept(this);
        }

        public override void OrderBy(SqlOrderBy orderBy)
        {
            AcceptDynamicOrderBy(orderBy);

            orderBy.Columns?.ForEach(item => item.CallAccept(this));
        }

        private void AcceptDynamicOrderBy(SqlOrderBy orderBy)
        {
            var resolutionInfo = GetResolutionInfo(orderBy);

            // This needs a matching action and a sort parameter. Unlike the WHERE path, no DbInfo
            // is set in the generation info.
            if (resolutionInfo == null || !Info.QueryParameters.HasSortParameter) return;

            var genInfo = new ParamExpressionGenerationInfo
            {
                Data = Info.QueryParameters,
                ReplacementInfo = resolutionInfo.ReplacementInfo,
                GraphInfo = Info.ExpressionGraphInfo
            };

            var exr = resolutionInfo.Action.BuildOrderByClauseExpressions(genInfo);

            // Only results that are SqlOrderByColumn are added; because this runs before the
            // columns are visited, the added columns are visited too.
            exr.OfType<SqlOrderByColumn>().ForEach(ep => orderBy.AddColumn(ep));
        }

        public override void Joins(SqlJoins joins)
        {
            joins.Joins?.ForEach(item => item.CallAccept(this));
        }

        public override void SelectItemExpression(SqlSelectItemExpression selectItemExpression)
        {
            selectItemExpression.Expression?.CallAccept(this);
        }

        public override void BinaryOperator(SqlBinaryOperator binaryOperator)
        {
            binaryOperator.Left?.CallAccept(this);
            binaryOperator.Right?.CallAccept(this);
        }

        public override void UnaryOperator(SqlUnaryOperator unaryOperator)
        {
            unaryOperator.Expression?.CallAccept(this);
        }

        public override void Subquery(SqlSubquery subquery)
        {
            subquery?.SubQuery.CallAccept(this);
        }

        public override void Output(SqlOutput output)
        {
            output.SelectItems?.ForEach(item => item.CallAccept(this));
            // An output carries the shared query clauses, so after its select items these clauses
            // are walked the same way as a query's.
            QueryBase(output);
        }

        public override void InList(SqlInList inList)
        {
            inList.InItems?.ForEach(item => item.CallAccept(this));
        }

        public override void StatementWithAlias(SqlDerivedTable sqlStatementWithAlias)
        {
            sqlStatementWithAlias.Sql?.CallAccept(this);
        }

        public override void Function(SqlFunction function)
        {
            function.Parameters?.ForEach(item => item.CallAccept(this));
        }

        public override void Into(SqlInto sqlInto)
        {
            sqlInto.Table?.CallAccept(this);
        }

        public override void Exists(SqlExists exists)
        {
            exists.ExistsQuery?.CallAccept(this);
        }

        public override void Parantheses(SqlParantheses parantheses)
        {
            parantheses.Expression?.CallAccept(this);
        }

        public override void Between(SqlBetween between)
        {
            between.From?.CallAccept(this);
            between.To?.CallAccept(this);
        }

        public override void Having(SqlHaving having)
        {
            having.Expression?.CallAccept(this);
        }

        public override void OrderByColumn(SqlOrderByColumn orderByColumn)
        {
            orderByColumn.Column?.CallAccept(this);
        }

        public override void Update(SqlUpdate update)
        {
            // The visitor base's own Update runs before the children are walked.
            base.Update(update);
            update.Topn?.CallAccept(this);
            update.ColumnValues?.ForEach(item => item.CallAccept(this));
            update.ValuesQuery?.CallAccept(this);
            update.Output?.CallAccept(this);
            update.From?.CallAccept(this);
            update.Joins?.CallAccept(this);
            update.Where?.CallAccept(this);
            update.OrderBy?.CallAccept(this);
            update.Limit?.CallAccept(this);
        }

        public override void Upsert(SqlUpsert upsert)
        {
            upsert.Topn?.CallAccept(this);
            upsert.Table?.CallAccept(this);
            upsert.Output?.CallAccept(this);
            upsert.Where?.CallAccept(this);
            upsert.OrderBy?.CallAccept(this);
        }

        public override void Delete(SqlDelete delete)
        {
            delete.Topn?.CallAccept(this);
            delete.Table?.CallAccept(this);
            delete.Output?.CallAccept(this);
            delete.From?.CallAccept(this);
            delete.Using?.CallAccept(this);
            delete.Joins?.CallAccept(this);
            delete.Where?.CallAccept(this);
            delete.Limit?.CallAccept(this);
        }

        public override void SqlIf(SqlIf sqlIf)
        {
            sqlIf.Condition?.CallAccept(this);
            sqlIf.Then?.CallAccept(this);
            sqlIf.Else?.CallAccept(this);
        }

        public override void Truncate(SqlTruncate truncate)
        {
            truncate.Table?.CallAccept(this);
        }

        public override void Insert(SqlInsert insert)
        {
            insert.Query?.CallAccept(this);
            insert.Output?.CallAccept(this);
        }

        public override void ColumnValue(SqlColumnValue cv)
        {
            cv.Column?.CallAccept(this);
            cv.Value?.CallAccept(this);
        }

        public override void CreateTable(SqlCreateTable create)
        {
            create.Columns?.ForEach(item => item.CallAccept(this));
        }

        public override void CreateColumn(SqlCreateColumn column)
        {
            column.ColumnType?.CallAccept(this);
        }

        public override void DropIndex(SqlDropIndex index)
        {
            index.IndexName?.CallAccept(this);
            index.TableName?.CallAccept(this);
        }

        public override void DropTable(SqlDropTable table)
        {
            table.Name?.CallAccept(this);
        }

        public override void AlterColumn(SqlAlterTableColumn alterColumn)
        {
            alterColumn?.Create.CallAccept(this);
        }

        public override void AlterTable(SqlAlterTable table)
        {
            table.Columns.ForEach(item => item.CallAccept(this));
        }

        public override void CreateIndex(SqlCreateIndex index)
        {
            index.IndexName?.CallAccept(this);
            index.TableName?.CallAccept(this);
        }

        public override void CreateIndex(SqlCreateColumnStoreIndex index)
        {
            index.IndexName?.CallAccept(this);
            index.TableName?.CallAccept(this);
        }

        public override void DropForeignKey(SqlDropForeignKey dropForeignKey)
        {
            dropForeignKey.Name?.CallAccept(this);
            dropForeignKey.Table?.CallAccept(this);
        }

        public override void Merge(SqlMerge merge)
        {
            merge.TargetTable?.CallAccept(this);
            merge.SourceTable?.CallAccept(this);
            merge.WhenMatchedActions?.ForEach(item => item.CallAccept(this));
        }

        public override void WhenMatched(SqlWhenMatched whenMatched)
        {
            whenMatched.Condition?.CallAccept(this);
            whenMatched.ActionDml.ForEach(item => item.CallAccept(this));
        }
        public override void Union(SqlUnion union)
        {
            union.UnionQuery?.CallAccept(this);
        }

        public override void WithCte(SqlWithCte sqlWithCte)
        {
            sqlWithCte.Expressions?.ForEach(item => item.CallAccept(this));
            sqlWithCte.Statements?.ForEach(item => item.CallAccept(this));
        }

        public override void While(SqlWhile sqlWhile)
        {
            sqlWhile.Condition?.CallAccept(this);
            sqlWhile.Statements?.ForEach(item => item.CallAccept(this));
        }

        public override void JoinEx(SqlJoinEx joinEx)
        {
            joinEx.JoinQuery?.CallAccept(this);
        }

        public override void CreateSequence(SqlCreateSequence createSequence)
        {
            createSequence?.Name?.CallAccept(this);
        }

        public override void DropSequence(SqlDropSequence dropSequence)
        {
            dropSequence.Name?.CallAccept(this);
        }

        public override void SequenceNextValue(SqlSequenceNextValue sequenceNextValue)
        {
            sequenceNextValue.Name?.CallAccept(this);
        }

        /// <summary>
        /// The children of this node are not visited.
        /// </summary>
        public override void OnDuplicateKey(SqlOnDuplicateKey sqlOnDuplicateKey)
        {
        }

        public override void CreateForeignKey(SqlCreateForeignKey sqlCreateForeignKey)
        {
            sqlCreateForeignKey.Table?.CallAccept(this);
            // References is entered through Accept, so any comment attached to it is not visited.
            sqlCreateForeignKey.References?.Accept(this);
            sqlCreateForeignKey.Columns?.ForEach(item => item.CallAccept(this));
        }

        public override void RenameTable(SqlRenameTable sqlRenameTable)
        {
            sqlRenameTable.Name?.CallAccept(this);
        }

        public override void Intersect(SqlIntersect intersect)
        {
            intersect.IntersectQuery?.CallAccept(this);
        }

        public override void Distinct(SqlDistinct sqlDistinct)
        {
            sqlDistinct.Columns?.ForEach(item => item.CallAccept(this));
        }

        public override void CteExpression(CteExpression cte)
        {
            cte.Query?.CallAccept(this);
        }

        public override void CreateView(SqlCreateView sqlCreateView)
        {
            sqlCreateView.Query?.CallAccept(this);
        }

        public override void DropView(SqlDropView sqlDropView)
        {
            sqlDropView.Name?.CallAccept(this);
        }
    }
}
