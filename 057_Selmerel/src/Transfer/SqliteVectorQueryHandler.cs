/*
 * Adds either a full-text keyword search or a vector similarity search to a SQLite query. Keyword
 * search is used only for FTSSearch on a field whose layout type is Text. It adds a MATCH
 * condition on the query text and replaces all ordering with the length of offsets() from the
 * field's FTS table, sorted descending. Every other case takes the vector path: SimilarityScore is
 * selected, filtered by the match threshold and always sorted.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.VectorDb.Embedding;

namespace Selmerel.Transfer
{
    internal class SqliteVectorQueryHandler : IVectorQueryHandler
    {
        private readonly IVectorExpressionBuilder _expressionBuilder;
        private readonly VectorSourceTransformationParameters _parameters;
        private readonly DbLayout _layout;

        public SqliteVectorQueryHandler(IVectorExpressionBuilder expressionBuilder,
                                        VectorSourceTransformationParameters parameters,
                                        DbLayout layout)
        {
            _expressionBuilder = expressionBuilder;
            _parameters = parameters;
            _layout = layout;
        }

        public void HandleQuery(SqlQuery sql, VectorSearchField vectorField, VectorSearchOptions searchOptions)
        {
            // The null-conditional means a field without layout data does not throw here and falls
            // through to vector search.
            if (vectorField.SearchMethod == SearchMethod.FTSSearch &&
                vectorField.LayoutField?.CoreDbType == CoreDbType.Text)
            {
                HandleKeywordSearch(sql, vectorField);
                AddFtsRanking(sql, vectorField);
                return;
            }

            HandleVectorSearch(sql, vectorField, searchOptions);
        }

        private void HandleKeywordSearch(SqlQuery sql, VectorSearchField vectorField)
        {
            if (string.IsNullOrWhiteSpace(_parameters.Query))
            {
                throw new CPException(Messages.NoInputQueryWasProvided.Text);
            }

            // The condition is column MATCH 'query text', ANDed onto the existing WHERE clause.
            var keywordSearchCondition = new SqlBinaryOperator(
                new SqlColumn(vectorField.VectorFieldName),
                new SqlConstant(_parameters.Query),
                SqlBinaryOperatorType.Match);

            sql.Where.AddExpression(keywordSearchCondition, SqlBinaryOperatorType.And);
        }

        private void HandleVectorSearch(SqlQuery sql, VectorSearchField vectorField, VectorSearchOptions searchOptions)
        {
            var vectorExpression = _expressionBuilder.BuildVectorExpression(vectorField);
            sql.Select.SelectItems.Add(new SqlSelectItemExpression(vectorExpression, "SimilarityScore"));

            var vectorSearchCondition = new SqlBinaryOperator(
                vectorExpression,
                new SqlConstant(vectorField.MatchThreshold),
                SqlBinaryOperatorType.GreaterThanEqual);

            sql.Where.AddExpression(vectorSearchCondition, SqlBinaryOperatorType.And);

            // Every method except L2Distance sorts descending, so here cosine and any other non-L2
            // method put higher scores first.
            var isDescending = vectorField.SearchMethod != SearchMethod.L2Distance;
            AddOrderByClause(sql, isDescending);
        }

        private void AddFtsRanking(SqlQuery sql, VectorSearchField vectorField)
        {
            var tableName = _layout.ReaderOptions.DbInfo.TableInfo.Name;
            // For example, table "docs" and field "body" give the FTS table name "docs_body_fts".
            var ftsTableName = $"{tableName}_{vectorField.VectorFieldName}_fts";

            var lengthFunction = new SqlFunction("length", new SqlFunction("offsets", new SqlColumn(ftsTableName)));

            // Clearing first makes the FTS ordering the only ordering, dropping anything the base
            // query had. SQLite's offsets() returns text listing each match, so more matches give
            // a longer string, and descending order puts those rows first.
            sql.OrderBy.Columns.Clear();
            sql.OrderBy.AddColumn(new SqlOrderByColumn(lengthFunction, true));
        }

        private void AddOrderByClause(SqlQuery sql, bool isDescending)
        {
            // Unlike the PostgreSQL handler, this sort is added unconditionally, whatever
            // SortBySimilarity is set to.
            sql.OrderBy.Columns.Add(new SqlOrderByColumn(new SqlColumn("SimilarityScore"), isDescending));
        }
    }
}
