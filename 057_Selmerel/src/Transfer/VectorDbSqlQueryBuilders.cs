/*
 * Turns a vector search field and the user's query text into PostgreSQL SQL.
 * PostgreSqlQueryBuilder shapes the SELECT list, hands the search clause to a query handler, adds
 * the filter and caps the row count. PostgreSqlVectorExpressionBuilder embeds the query text,
 * writes the embedding as a dense, binarized or sparse literal to suit the column's data type, and
 * joins it to the column with the search method's operator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.VectorDb.Embedding;

namespace Selmerel.Transfer;

internal class PostgreSqlQueryBuilder : VectorDbSqlQueryBuilder
{
    private readonly IVectorQueryHandler _queryHandler;
    private readonly IVectorExpressionBuilder _expressionBuilder;

    public PostgreSqlQueryBuilder(VectorSearchOptions searchOptions, DbLayout layout,
        IVectorEmbeddingProvider embeddingProvider, VectorSourceTransformationParameters parameters
    )
        : base(searchOptions, layout, parameters)
    {
        _expressionBuilder = new PostgreSqlVectorExpressionBuilder(embeddingProvider, parameters);
        // The query handler receives the expression builder, so the comparison expression for the
        // field is produced through it.
        _queryHandler = new PostgreSqlVectorQueryHandler(_expressionBuilder, parameters);
    }

    public override SqlQuery BuildQuery(SqlQuery baseQuery, VectorSearchField vectorField)
    {
        // Vector-typed columns are removed from the select list even when no search field is
        // given.
        RemoveVectorTypeColumnsFromSelect(baseQuery);

        if (vectorField == null)
        {
            return baseQuery;
        }

        AddSearchFieldToSelect(baseQuery, vectorField);
        HandleQueryGeneration(baseQuery, vectorField);
        AddFilterCondition(baseQuery, vectorField);

        // Each field query is capped at MaxRetrieveCount rows.
        baseQuery.Limit = new SqlLimit
        {
            Count = _searchOptions.MaxRetrieveCount
        };

        return baseQuery;
    }

    private void HandleQueryGeneration(SqlQuery sql, VectorSearchField vectorField)
    {
        // Also checked here, not only in the expression builder, so a missing layout field fails
        // before the handler runs.
        if (vectorField.LayoutField == null)
        {
            throw new CPException(
                string.Format(Localizable.Messages.RequiredLayoutInformationIsMissingForSpecifiedVectorField.Text,
            vectorField.VectorFieldName));
        }

        _queryHandler.HandleQuery(sql, vectorField, _searchOptions);
    }
}

internal class PostgreSqlVectorExpressionBuilder : IVectorExpressionBuilder
{
    private readonly IVectorEmbeddingProvider _vectorEmbeddingProvider;
    private readonly VectorSourceTransformationParameters _parameters;

    public PostgreSqlVectorExpressionBuilder(IVectorEmbeddingProvider vectorEmbeddingProvider,
        VectorSourceTransformationParameters parameters)
    {
        _vectorEmbeddingProvider = vectorEmbeddingProvider;
        _parameters = parameters;
    }

    public SqlExpression BuildVectorExpression(VectorSearchField searchField)
    {
        // Checked before embedding, so no embedding request is made for a blank query.
        if (string.IsNullOrWhiteSpace(_parameters.Query))
        {
            throw new CPException(Localizable.Messages.NoInputQueryWasProvided.Text);
        }

        // Each call embeds the query text anew.
        var embedding = _vectorEmbeddingProvider.GetEmbedding(_parameters.Query);

        var vectorColumnName = searchField.VectorFieldName;
        var oper = searchField.SearchMethod.ToSqlOperator();

        var expr = BuildExpressionForField(searchField, vectorColumnName, embedding, oper);
        // Parenthesized so the cosine subtraction applies to the whole comparison.
        expr = new SqlParantheses(expr);

        return ConvertCosineSimilarityToDistance(expr, searchField.SearchMethod);
    }

    private SqlExpression BuildExpressionForField(VectorSearchField searchField, string vectorColumnName,
        IEnumerable<double> vector, SqlBinaryOperatorType oper)
    {
        if (searchField.LayoutField == null)
        {
            throw new CPException(
                string.Format(Localizable.Messages.RequiredLayoutInformationIsMissingForSpecifiedVectorField.Text,
                    searchField.VectorFieldName));
        }

        // Dispatch is on DataType. Any value other than Vector, BVector or SVector throws
        // NotSupportedException.
        return searchField.LayoutField.DataType switch
        {
            DataType.Vector => BuildVectorExpression(vectorColumnName, vector, oper),
            DataType.BVector => BuildBVectorExpression(vectorColumnName, vector, oper),
            DataType.SVector => BuildSparseVectorExpression(vectorColumnName, vector, oper),
            _ => throw new NotSupportedException(string.Format(Localizable.Messages.DataTypeP0IsNotSupported.Text,
                             searchField.LayoutField.CoreDbType
                         ))
        };
    }

    private SqlExpression ConvertCosineSimilarityToDistance(SqlExpression expr, SearchMethod searchMethod)
    {
        if (searchMethod != SearchMethod.CosineSimilar) return expr;

        // For CosineSimilar the result becomes 1 - (column operator literal). Other methods keep
        // the expression unchanged.
        return new SqlBinaryOperator(new SqlConstant(1), expr, SqlBinaryOperatorType.Minus);
    }

    private SqlExpression BuildVectorExpression(string columnName, IEnumerable<double> vector,
        SqlBinaryOperatorType oper)
    {
        var vectorString = ToVectorString(vector);
        // The embedding goes into the SQL as a string constant such as [0.5,-0.2].
        return new SqlBinaryOperator(new SqlColumn(columnName), new SqlConstant(vectorString), oper);
    }

    /// <summary>
    /// Joins the vector values in the invariant number format, e.g. "[0.5,-0.2]".
    /// </summary>
    private static string ToVectorString(IEnumerable<double> vector) =>
        "[" + string.Join(",", vector.Select(v => v.ToString(System.Globalization.CultureInfo.InvariantCulture))) + "]";

    private SqlExpression BuildBVectorExpression(string columnName, IEnumerable<double> vector,
        SqlBinaryOperatorType oper)
    {
        var vectorString = ToVectorString(vector);
        // The binary form wraps the same dense literal in a binarize function and compares the
        // column with its result.
        var binarizeFunction = new SqlBinarizeFunction(new SqlConstant(vectorString));
        return new SqlBinaryOperator(new SqlColumn(columnName), binarizeFunction, oper);
    }

    private SqlExpression BuildSparseVectorExpression(
        string columnName,
        IEnumerable<double> vector,
        SqlBinaryOperatorType oper)
    {
        // Doubles are narrowed to float before sparse conversion, so the printed values carry
        // float precision.
        var denseVector = vector.Select(v => (float)v).ToArray();

        var sparseVectorString = ConvertToSparseVector(denseVector);

        return new SqlBinaryOperator(
            new SqlColumn(columnName),
            new SqlConstant(sparseVectorString),
            oper);
    }

    private string ConvertToSparseVector(float[] denseVector, float threshold = 0.05f)
    {
        // Keeps only entries whose absolute value is strictly above the threshold, so exactly 0.05
        // is dropped, and numbers the kept entries from 1.
        var sparse = denseVector
            .Select((value, index) => new { value, index })
            .Where(x => Math.Abs(x.value) > threshold)
            .Select(x => $"{x.index + 1}:{x.value.ToString(System.Globalization.CultureInfo.InvariantCulture)}")
            .ToList();
        
        // Produces {index:value,...}/dimension, e.g. [0.5, 0.01, -0.2] gives {1:0.5,3:-0.2}/3, and
        // a vector with no entry above the threshold gives {}/n.
        return $"{{{string.Join(",", sparse)}}}/{denseVector.Length}";
    }
}
