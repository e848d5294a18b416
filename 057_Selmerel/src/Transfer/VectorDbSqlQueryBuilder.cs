using Selmerel.Core;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Abstract base class for building SQL queries for vector database searches.
    /// Provides common functionality shared across different vector database types.
    /// </summary>
    internal abstract class VectorDbSqlQueryBuilder
    {
        protected readonly VectorSourceTransformationParameters _parameters;
        protected readonly VectorSearchOptions _searchOptions;
        protected readonly DbLayout _layout;

        /// <summary>
        /// Builds the complete SQL query for vector search.
        /// </summary>
        /// <param name="baseQuery">The base SQL query to enhance.</param>
        /// <param name="vectorField">The vector field to search against.</param>
        /// <returns>The constructed SQL query.</returns>
        public abstract SqlQuery BuildQuery(SqlQuery baseQuery, VectorSearchField vectorField);

        protected VectorDbSqlQueryBuilder(
            VectorSearchOptions searchOptions,
            DbLayout layout,
            VectorSourceTransformationParameters parameters)
        {
            _searchOptions = searchOptions;
            _layout = layout;
            _parameters = parameters;
        }

        /// <summary>
        /// Removes vector-type columns and similarity score columns from the select clause.
        /// Keeps only regular columns.
        /// </summary>
        /// <param name="sql">The SQL query to modify.</param>
        protected void RemoveVectorTypeColumnsFromSelect(SqlQuery sql)
        {
            // Keep regular columns, remove vector field and similarity score columns
            sql.Select.SelectItems.RemoveAll(item =>
                item is SqlSelectItemColumn column && !IsNonVectorFieldOrSimilarityScore(column.Column.Name));
        }

        /// <summary>
        /// Checks if a column is a regular field, i.e. neither a vector field nor a similarity score column.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        /// <returns>True if it's neither a vector field nor a similarity score column; otherwise, false.</returns>
        protected bool IsNonVectorFieldOrSimilarityScore(string columnName)
        {
            // Columns named in this list are treated as non-regular even if they are not in the
            // layout, so the similarity score, search field and ranking outputs are removed from
            // the select along with the vector fields.
            string[] fieldsToKeep = { "SimilarityScore", "SearchBasedOn", "Ranking" }; 
            // A column is regular only if no embedding-vector field in the layout matches its name
            // (case-insensitively) and it is not one of the names above. An empty layout therefore
            // keeps every column except those names.
            return _layout.DbFields.All(item =>
                !item.DataType.IsEmbeddingVectorType() ||
                !string.Equals(item.Name, columnName, StringComparison.OrdinalIgnoreCase))
                && !fieldsToKeep.Contains(columnName, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Adds the search field name to the select clause.
        /// </summary>
        /// <param name="sql">The SQL query to modify.</param>
        /// <param name="vectorField">The vector field being searched.</param>
        protected void AddSearchFieldToSelect(SqlQuery sql, VectorSearchField vectorField)
        {
            // The vector field name goes into the result as a literal value, so every row carries
            // the same SearchBasedOn text.
            var constant = new SqlConstant(vectorField.VectorFieldName, DataType.String); // the data type is given explicitly so the name is treated as a string
           sql.Select.SelectItems.Add(new SqlSelectItemExpression(constant, "SearchBasedOn"));
        }

        /// <summary>
        /// Adds a filter expression to the WHERE clause.
        /// </summary>
        /// <param name="sql">The SQL query to modify.</param>
        /// <param name="vectorField">The vector field containing the filter expression.</param>
        protected void AddFilterCondition(SqlQuery sql, VectorSearchField vectorField)
        {
            if (!string.IsNullOrEmpty(vectorField.Expression))
            {
                string transformedExpression = ConvertDoubleQuotesToSingleQuotes(vectorField.Expression);
                var snippetExpression = new SqlSnippetExpression { Text = transformedExpression };

                // An existing WHERE expression is kept and joined with AND, so the filter narrows
                // the results and never replaces them.
                sql.Where.Expression = sql.Where.Expression != null
                    ? new SqlBinaryOperator(sql.Where.Expression, snippetExpression, SqlBinaryOperatorType.And)
                    : snippetExpression;
            }
        }

        /// <summary>
        /// Converts double-quoted strings to single-quoted strings in SQL expressions.
        /// PostgreSQL requires single quotes for string literals, and escapes any existing single quotes.
        /// </summary>
        /// <param name="expression">The SQL expression to transform.</param>
        /// <returns>The transformed expression with single quotes for string literals.</returns>
        private static string ConvertDoubleQuotesToSingleQuotes(string expression)
        {
            if (string.IsNullOrEmpty(expression))
                return expression;

            // Each double-quoted span without an inner double quote becomes a single-quoted
            // literal, with any single quotes inside doubled. For example "O'Brien" becomes
            // 'O''Brien'. An unmatched double quote is left unchanged.
            return Regex.Replace(expression, @"""([^""]*)""", match =>
            {
                var content = match.Groups[1].Value;
                content = content.Replace("'", "''");
                return $"'{content}'";
            }, RegexOptions.Multiline);
        }
    }
}
