/*
 * Turns the input query text into a SQLite similarity expression. The text is embedded by the
 * provider. The vector is written as bracketed text and compared with the field's column through a
 * vector-distance function. The distance is then mapped to 1 - 1/distance and wrapped in
 * parentheses.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.VectorDb;
using Selmerel.VectorDb.Embedding;

namespace Selmerel.Transfer
{
    internal class SqliteVectorExpressionBuilder : IVectorExpressionBuilder
    {
        private readonly IVectorEmbeddingProvider _vectorEmbeddingProvider;
        private readonly VectorSourceTransformationParameters _parameters;

        public SqliteVectorExpressionBuilder(IVectorEmbeddingProvider vectorEmbeddingProvider, 
                                                VectorSourceTransformationParameters parameters)
        {
            _vectorEmbeddingProvider = vectorEmbeddingProvider;
            _parameters = parameters;
        }

        public SqlExpression BuildVectorExpression(VectorSearchField searchField)
        {
            // The embedding call needs query text, so an empty or whitespace query fails before
            // the provider is called.
            if (string.IsNullOrWhiteSpace(_parameters.Query))
            {
                throw new CPException(Messages.NoInputQueryWasProvided.Text);
            }

            var vector = _vectorEmbeddingProvider.GetEmbedding(_parameters.Query);
            var vectorColumnName = searchField.VectorFieldName;
            var oper = searchField.SearchMethod.ToSqlOperator();

            return BuildBlobVectorExpression(vectorColumnName, vector, oper);
        }

        private SqlExpression BuildBlobVectorExpression(string vectorColumnName, IEnumerable<double> vector, SqlBinaryOperatorType oper)
        {
            // Each component is formatted with six decimals in the invariant culture, so the
            // decimal mark is always a dot and never clashes with the ", " separator. For example,
            // {0.5, -1} becomes "[0.500000, -1.000000]".
            var floatString = "[" + string.Join(", ", vector.Select(v => v.ToString("F6", CultureInfo.InvariantCulture))) + "]";
            var vectorValue = new SqlConstant(floatString);
            var distanceFunc = new SqlVecDistanceFunction(new SqlColumn(vectorColumnName), vectorValue);

            // The expression tree is 1 - (1 / distance). For example, a distance of 4 gives 1 -
            // 0.25 = 0.75 and a distance of 2 gives 0.5, so a larger distance yields a larger
            // value.
            var oneMinusDistance = new SqlBinaryOperator(
                new SqlConstant((double)1),
                new SqlBinaryOperator(
                    new SqlConstant((double)1),
                    distanceFunc, SqlBinaryOperatorType.Divide),
                SqlBinaryOperatorType.Minus);

            // The parentheses keep the expression whole where the handler reuses it, both as the
            // SimilarityScore select item and on the left of the threshold comparison.
            return new SqlParantheses(oneMinusDistance);
        }
    }
}
