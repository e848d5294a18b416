/*
 * Builds a SQLite vector-search query. The constructor creates one expression builder and hands
 * that same instance to the query handler. BuildQuery strips vector-type columns and returns at
 * once for a null field. Otherwise it adds the search field, lets the handler add the score,
 * conditions and ordering, adds the filter condition and caps the row count.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.VectorDb.Embedding;

namespace Selmerel.Transfer
{
    internal class SqliteQueryBuilder : VectorDbSqlQueryBuilder
    {
        private readonly IVectorQueryHandler _queryHandler;
        private readonly IVectorExpressionBuilder _expressionBuilder;
        public SqliteQueryBuilder(VectorSearchOptions searchOptions, DbLayout layout, IVectorEmbeddingProvider embeddingProvider,
                                   VectorSourceTransformationParameters parameters) : base(searchOptions, layout, parameters)
        {
            _expressionBuilder = new SqliteVectorExpressionBuilder(embeddingProvider, parameters);
            _queryHandler = new SqliteVectorQueryHandler(_expressionBuilder, parameters, layout);
        }

        public override SqlQuery BuildQuery(SqlQuery baseQuery, VectorSearchField vectorField)
        {
            // Always remove any existing vector-type columns first
            RemoveVectorTypeColumnsFromSelect(baseQuery);

            // A null field gets only the column stripping: it has no search conditions and no
            // limit.
            if (vectorField == null)
            {
                return baseQuery;
            }

            AddSearchFieldToSelect(baseQuery, vectorField);

            HandleQueryGeneration(baseQuery, vectorField);

            AddFilterCondition(baseQuery, vectorField);

            // This replaces any limit already on baseQuery with MaxRetrieveCount. For example, a
            // count of 10 caps the result at 10 rows.
            baseQuery.Limit = new SqlLimit
            {
                Count = _searchOptions.MaxRetrieveCount
            };

            return baseQuery;
        }

        private void HandleQueryGeneration(SqlQuery sql, VectorSearchField vectorField)
        {
            // A field with no layout data fails here with a message naming the field, before the
            // handler adds any search SQL.
            if (vectorField.LayoutField == null)
            {
                throw new CPException(string.Format(Messages.RequiredLayoutInformationIsMissingForSpecifiedVectorField.Text, vectorField.VectorFieldName));
            }

            _queryHandler.HandleQuery(sql, vectorField, _searchOptions);
        }
    }
}
