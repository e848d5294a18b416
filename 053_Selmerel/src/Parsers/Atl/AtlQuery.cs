/*
 * Base for ATL query kinds, each giving its type, SQL text and source range; the generated query
 * string defaults to the SQL text.
 */
using System.Diagnostics.Contracts;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

public abstract class AtlQuery : AtlBase
{
    public abstract AtlQueryType QueryType { get; }

    public abstract string GetSqlStatement();

    public abstract EditorTextRange GetQueryTextRange();

    public virtual string GetGeneratedQueryString()
    {
        return GetSqlStatement();
    }
}
