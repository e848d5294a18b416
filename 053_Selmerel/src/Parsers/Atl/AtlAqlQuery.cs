/*
 * Wraps a parsed AQL query as an ATL query. Its source range comes from the wrapped query, and its
 * SQL text comes from running that query through an AqlCodeGenerator.
 */
using System.Diagnostics.Contracts;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

public class AtlAqlQuery : AtlQuery
{
    public AtlAqlQuery()
    {
    }

    public AtlAqlQuery(AqlQuery query)
    {
        Query = query;
    }

    public override AtlQueryType QueryType => AtlQueryType.Aql;

    public AqlQuery Query { get; init; }

    public override EditorTextRange GetQueryTextRange()
    {
        return Query?.TextRange ?? EditorTextRange.Empty;
    }

    /// <summary>
    /// A new generator, built with a null argument, is created on every call, so the SQL text is
    /// produced again each time it is asked for.
    /// </summary>
    public override string GetSqlStatement()
    {
        var aqlCodeGenerator = new AqlCodeGenerator(null);

        return aqlCodeGenerator.Generate(Query);

    }
    public override void Accept(AtlVisitor visitor)
    {
        visitor.AqlQuery(this);
    }
}
