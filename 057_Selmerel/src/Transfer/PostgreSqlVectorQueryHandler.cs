/*
 * Adds a similarity search to a PostgreSQL query object in place. A string-typed field gets
 * full-text ranking built from websearch_to_tsquery and ts_rank under the "english" and "simple"
 * configurations. Any other field gets a similarity expression from the injected builder. That
 * expression is selected as SimilarityScore, filtered against the field's match threshold and, if
 * the options ask for it, used for sorting. Every condition is ANDed onto the query's existing
 * WHERE clause.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.VectorDb.Embedding;

namespace Selmerel.Transfer
{
    internal class PostgreSqlVectorQueryHandler : IVectorQueryHandler
    {
        private readonly IVectorExpressionBuilder _expressionBuilder;
        private readonly VectorSourceTransformationParameters _parameters;

        public PostgreSqlVectorQueryHandler(
            IVectorExpressionBuilder expressionBuilder,
            VectorSourceTransformationParameters parameters)
        {
            _expressionBuilder = expressionBuilder;
            _parameters = parameters;
        }

        public void HandleQuery(
            SqlQuery sql,
            VectorSearchField vectorField,
            VectorSearchOptions searchOptions)
        {
            // String fields take the full-text branch and return early, so the expression builder
            // and the search options are never used for them.
            if (vectorField.LayoutField.DataType == DataType.String)
            {
                HandleTsVectorQuery(sql, vectorField);
                return;
            }

            var vectorExpression = _expressionBuilder.BuildVectorExpression(vectorField);

            sql.Select.SelectItems.Add(
                new SqlSelectItemExpression(vectorExpression, "SimilarityScore"));

            var vectorSearchCondition = new SqlBinaryOperator(
                vectorExpression,
                new SqlConstant(vectorField.MatchThreshold),
                SqlBinaryOperatorType.GreaterThanEqual);

            sql.Where.AddExpression(vectorSearchCondition, SqlBinaryOperatorType.And);

            // Only cosine similarity sorts descending. Every other search method sorts
            // SimilarityScore ascending, so smaller values come first.
            var isDescending = vectorField.SearchMethod == SearchMethod.CosineSimilar;
            AddOrderByClause(sql, isDescending, searchOptions);
        }

        private void HandleTsVectorQuery(
            SqlQuery sql,
            VectorSearchField vectorField)
        {
            // Both ts queries use the same _parameters.Query text and differ only in the
            // text-search configuration passed as the first argument.
            SqlFunction CreateTsQuery(string language) =>
                new SqlFunction("websearch_to_tsquery",
                    new SqlConstant(language),
                    new SqlConstant(_parameters.Query));

            SqlFunction CreateTsRank(SqlFunction tsQuery) =>
                new SqlFunction("ts_rank",
                    new SqlColumn(vectorField.VectorFieldName),
                    tsQuery);

            // The check runs before anything is added, so an empty or whitespace query throws and
            // leaves sql unchanged.
            if (string.IsNullOrWhiteSpace(_parameters.Query))
            {
                throw new CPException(Messages.NoInputQueryWasProvided.Text);
            }

            var tsQueryEnglish = CreateTsQuery("english");
            var tsQuerySimple = CreateTsQuery("simple");

            var tsRankEnglish = CreateTsRank(tsQueryEnglish);
            var tsRankSimple = CreateTsRank(tsQuerySimple);

            AddTsRankColumns(sql, tsRankEnglish, tsRankSimple);
            AddTsRankCondition(sql, tsRankEnglish, tsRankSimple);
            AddTsRankOrdering(sql);
        }

        private void AddTsRankColumns(
            SqlQuery sql,
            SqlFunction tsRankEnglish,
            SqlFunction tsRankSimple)
        {
            sql.Select.AddColumn(tsRankEnglish, "rank_english");
            sql.Select.AddColumn(tsRankSimple, "rank_simple");
        }

        private void AddTsRankCondition(
            SqlQuery sql,
            SqlFunction tsRankEnglish,
            SqlFunction tsRankSimple)
        {
            // The tree is (ts_rank english >= 0) OR (ts_rank simple >= 0). It is ANDed as one
            // unit, so the OR cannot bind to earlier WHERE conditions.
            var rankCondition = new SqlBinaryOperator(
                new SqlBinaryOperator(tsRankEnglish, new SqlConstant(0), SqlBinaryOperatorType.GreaterThanEqual),
                new SqlBinaryOperator(tsRankSimple, new SqlConstant(0), SqlBinaryOperatorType.GreaterThanEqual),
                SqlBinaryOperatorType.Or);

            sql.Where.AddExpression(rankCondition, SqlBinaryOperatorType.And);
        }

        private void AddTsRankOrdering(SqlQuery sql)
        {
            // Sorting refers to the aliases added in AddTsRankColumns: the english rank first,
            // with the simple rank breaking ties.
            sql.OrderBy.AddColumn("rank_english", null, true);
            sql.OrderBy.AddColumn("rank_simple", null, true);
        }

        private void AddOrderByClause(
            SqlQuery sql,
            bool isDescending,
            VectorSearchOptions searchOptions)
        {
            // When SortBySimilarity is false, the score is still selected and filtered, but the
            // query's ordering is left as it was.
            if (searchOptions.SortBySimilarity)
            {
                sql.OrderBy.Columns.Add(
                    new SqlOrderByColumn(
                        new SqlColumn("SimilarityScore"),
                        isDescending));
            }
        }
    }
}
