/*
 * Adds search conditions from a CatalogArtifactWebFilter to a supplied SqlQuery, changing it in
 * place. BuildQuery left-joins artifacts to their glossary rows. It then ANDs in each condition
 * group the filter supplies: word search, artifact types, creation date range, owner and glossary
 * tags. Build adds paging on top, while BuildForCount leaves it off. Each call appends the joins
 * and conditions to the query again, so one builder serves one call.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.Server.Server_Management.Persisters;
public class ResourceCatalogSearchQueryBuilder
{
    private readonly SqlQuery _QueryDom;
    private readonly CatalogArtifactWebFilter _ArtifactWebFilter;

    /// <summary>
    /// Holds the OR chain for the word search and is created anew each time a search string is
    /// present.
    /// </summary>
    private SqlWhere SearhExpression;

    public ResourceCatalogSearchQueryBuilder(SqlQuery queryDom, CatalogArtifactWebFilter artifactWebFilter)
    {
        _QueryDom = queryDom;
        _ArtifactWebFilter = artifactWebFilter;
    }

    public void BuildQuery()
    {
        AddJoins();
        AddWildCardOperator();
        AddArtifactTypeOperatorsFilter(_ArtifactWebFilter, _QueryDom);
        AddDateRangeFilter(_ArtifactWebFilter,_QueryDom);
        AddOwnerFilter(_ArtifactWebFilter, _QueryDom);
        AddTagsFilter(_ArtifactWebFilter, _QueryDom);
    }

    public SqlQuery Build()
    {
        BuildQuery();
        AddPagination(_QueryDom, _ArtifactWebFilter);

        return _QueryDom;
    }

    public SqlQuery BuildForCount()
    {
        BuildQuery();
        return _QueryDom;
    }

    /// <summary>
    /// Yields one ArtifactType comparison per requested type, and nothing for a null list.
    /// </summary>
    private static IEnumerable<SqlBinaryOperator> BuildArtifactTypeOperators(CatalogArtifactWebFilter catalogArtifactWebFilter)
    {
        if (catalogArtifactWebFilter.ArtifactTypes == null)
            yield break;

        foreach (var artifactType in catalogArtifactWebFilter.ArtifactTypes)
        {
            var artifactTypeColumn = new SqlColumn("ArtifactType");
            var artifactTypeValue = new SqlConstant(artifactType);
            yield return new SqlBinaryOperator { Left = artifactTypeColumn, Right = artifactTypeValue };
        }
    }

    private void AddLeftJoin(string leftTable, string leftColumn, string rightTable, string rightColumn)
    {
        // Each table is aliased by its own name, which is what the later column qualifiers such as
        // "Glossary" rely on.
        var join = new SqlJoinSimple(leftColumn, leftTable, leftTable, rightColumn, rightTable, rightTable)
        {
            JoinType = SqlJoinType.LeftOuter
        };

        _QueryDom.AddJoin(join);
    }


    private SqlExpression CreateGlossaryTagExpression(Glossary tag)
    {
        // The term is embedded as a quoted literal with single quotes doubled, so O'Neil becomes
        // 'O''Neil'; a null term becomes ''.
        var termEqualityExpression = new SqlBinaryOperator(new SqlColumn("GlossaryTerm", "Glossary"), new SqlSnippetExpression($"'{tag.GlossaryTerm?.Replace("'", "''")}'"), SqlBinaryOperatorType.Equal);

        // Without a domain only the term is compared; with one, term AND domain are grouped in
        // parentheses.
        if (string.IsNullOrEmpty(tag.Domain))
            return termEqualityExpression;

        var domainEqualityExpression =
            new SqlBinaryOperator(new SqlColumn("Domain", "Glossary"), new SqlSnippetExpression($"'{tag.Domain.Replace("'", "''")}'"), SqlBinaryOperatorType.Equal);

        var combinedExpression = new SqlParantheses(new SqlBinaryOperator(termEqualityExpression, domainEqualityExpression, SqlBinaryOperatorType.And));

        return combinedExpression;
    }

    private static void AddPagination(SqlQuery dom, CatalogArtifactWebFilter catalogArtifactWebFilter)
    {
        // PageNumber is 1-based: page 3 with size 20 gives offset 40 and fetch 20.
        var offset = (catalogArtifactWebFilter.PageNumber - 1) * catalogArtifactWebFilter.PageSize;
        var fetch = catalogArtifactWebFilter.PageSize;

        dom.OffsetFetch = new SqlOffsetFetch
        {
            Fetch = fetch,
            Offset = offset
        };
    }

    private void AddDateRangeFilter(CatalogArtifactWebFilter artifactWebFilter, SqlQuery queryDom)
    {
        // Both bounds are required; if either is left at its default, no date condition is added.
        // Otherwise both ends are inclusive.
        if (artifactWebFilter.From == default ||
            artifactWebFilter.To == default)
        {
            return;
        }

        var left = new SqlBinaryOperator(new SqlColumn("CreateDtTm", "ResourceCatalogArtifact"),
            new SqlConstant(artifactWebFilter.From, DataType.Date),
            SqlBinaryOperatorType.GreaterThanEqual);
        var right = new SqlBinaryOperator(new SqlColumn("CreateDtTm", "ResourceCatalogArtifact"),
            new SqlConstant(artifactWebFilter.To, DataType.Date),
            SqlBinaryOperatorType.LessThanOrEqual);

        var dateExpression = new SqlBinaryOperator(left, right, SqlBinaryOperatorType.And);
        queryDom.Where.AddExpression(dateExpression, SqlBinaryOperatorType.And);
    }

    private void AddOwnerFilter(CatalogArtifactWebFilter artifactWebFilter, SqlQuery queryDom)
    {
        // An empty or whitespace-only owner adds no condition; otherwise the owner is quoted the
        // same way as glossary values.
        if (string.IsNullOrEmpty(artifactWebFilter.Owner) ||
            string.IsNullOrWhiteSpace(artifactWebFilter.Owner))
        {
            return;
        }

        var ownerExpression = new SqlBinaryOperator(new SqlColumn("CreatedBy", "ResourceCatalogArtifact"),
            new SqlSnippetExpression($"'{artifactWebFilter.Owner.Replace("'", "''")}'"),
            SqlBinaryOperatorType.Equal);
        queryDom.Where.AddExpression(ownerExpression, SqlBinaryOperatorType.And);
    }

    private static void AddArtifactTypeOperatorsFilter(CatalogArtifactWebFilter catalogArtifactWebFilter, SqlQuery dom)
    {
        var typeExpressionSqlBinaryOperators = BuildArtifactTypeOperators(catalogArtifactWebFilter);

        // Materializing the iterator once keeps the check and the loop below from building the
        // operators twice.
        var typeExpressionSqlBinaryOperatorsArray =
            typeExpressionSqlBinaryOperators as SqlBinaryOperator[] ??
            typeExpressionSqlBinaryOperators.ToArray();
        if (!typeExpressionSqlBinaryOperatorsArray.Any())
            return;

        var typesExpression = new SqlWhere();
        // The type comparisons are ORed into one parenthesised group, which is then ANDed with the
        // other conditions.
        typeExpressionSqlBinaryOperatorsArray.ForEach(opr => typesExpression.AddExpression(opr, SqlBinaryOperatorType.Or));

        dom.Where.AddExpression(new SqlParantheses(typesExpression.Expression), SqlBinaryOperatorType.And);
    }

    private static void AddOrderBy(SqlQuery dom)
    {
        dom.OrderBy = new SqlOrderBy
        {
            Columns = new SqlOrderByColumnList
            {
                new SqlOrderByColumn(new SqlColumn("Id"), false)
            }
        };
    }

    private void AddTagsFilter(CatalogArtifactWebFilter artifactWebFilter, SqlQuery queryDom)
    {
        // A null or empty tag list adds no condition, and several tags match when any one of them
        // does.
        if (artifactWebFilter.Tags?.Any() != true)
            return;

        var tagsExpression = new SqlWhere();

        foreach (var tag in artifactWebFilter.Tags)
        {
            var expression = CreateGlossaryTagExpression(tag);
            tagsExpression.AddExpression(expression, SqlBinaryOperatorType.Or);
        }

        queryDom.Where.AddExpression(new SqlParantheses(tagsExpression.Expression), SqlBinaryOperatorType.And);
    }

    private void AddJoins()
    {
        AddLeftJoin("ResourceCatalogArtifact", "Id", "ResourceCatalogGlossary", "ResourceCatalogArtifactId");
        AddLeftJoin("ResourceCatalogGlossary", "GlossaryId", "Glossary", "Id");
    }

    private void AddWildCardOperator()
    {
        var searchString = _ArtifactWebFilter.SearchString;
        // A blank search string adds no condition.
        if (string.IsNullOrEmpty(searchString) || string.IsNullOrWhiteSpace(searchString))
        {
            return;
        }

        SearhExpression = new SqlWhere();

        AddLikeOperatorOnColumn(searchString, new SqlColumn("Name", "ResourceCatalogArtifact"));
        AddLikeOperatorOnColumn(searchString, new SqlColumn("Description", "ResourceCatalogArtifact"));
        AddLikeOperatorOnColumn(searchString, new SqlColumn("BusinessTitle", "ResourceCatalogArtifact"));
        AddLikeOperatorOnColumn(searchString, new SqlColumn("GlossaryTerm", "Glossary"));

        _QueryDom.Where.AddExpression(new SqlParantheses(SearhExpression.Expression),
            SqlBinaryOperatorType.And);
    }

    private void AddLikeOperatorOnColumn(string searchString, SqlColumn column)
    {
        // Splitting on single spaces leaves empty pieces for repeated spaces, which are skipped.
        // For example, "sales  report" gives "%sales%" and "%report%" on each of the four columns,
        // and these eight LIKE terms are all ORed.
        var searchStrings = searchString.Split(' ');

        foreach (var subString in searchStrings)
        {
            if (string.IsNullOrEmpty(subString) || string.IsNullOrWhiteSpace(subString))
                continue;

            var wildCardOperator = new SqlBinaryOperator
            {
                Left = column,
                Operator = SqlBinaryOperatorType.Like,
                Right = new SqlConstant
                {
                    DataType = DataType.String,
                    Value = $"%{subString}%"
                }
            };

            SearhExpression.AddExpression(wildCardOperator, SqlBinaryOperatorType.Or);
        }
    }
}
