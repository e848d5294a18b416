/*
 * Parses the query string's sort value into a SortKeyList and rewrites each key's field name to
 * its mapped expression name. Keys whose field has no indirect map name keep the name as given.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public class QueryStringSortExpressionParser : QueryStringExpressionParserBase
{
    public QueryStringSortExpressionParser(ExpressionBuilderConfiguration config) : base(config)
    {
        Keys = new SortKeyList();
        Peek();
    }

    public SortKeyList Keys;

    protected override void Peek()
    {
        // Stops here only when Data exists and reports no sort parameter; with null Data it goes
        // on, and the null sort value ends it in BuildExpression.
        if (Data?.HasSortParameter == false) return;
        BuildExpression();
    }

    protected override void BuildExpression()
    {
        var value = Data?.SortValue;
        if (string.IsNullOrWhiteSpace(value)) return;

        var sortKeys = new SortParameterParser(value);
        Keys = sortKeys.SortKeys;
        Visit();
    }

    /// <summary>
    /// Walks the parsed keys instead of the configured fields.
    /// </summary>
    protected override void Visit()
    {
        Keys?.ForEach(Peek);
    }

    protected override void Peek(SortKey key)
    {
        var indirectMapName = Config.GetIndirectMapName(key.FieldName);

        if (string.IsNullOrWhiteSpace(indirectMapName)) return;

        key.FieldName = GetExpressionName(indirectMapName);
    }

    /// <summary>
    /// Works like GetFieldName, but takes the object path from the field found by its indirect map
    /// name.
    /// </summary>
    private string GetExpressionName(string key)
    {
        if (Info is null || Info.ReplacementInfo is null)
        {
            var fieldParam = Fields?.GetExpressionParam(key);
            if (fieldParam == null || string.IsNullOrEmpty(fieldParam.ObjectPathStr)) return key;

            var expressionName = fieldParam.ObjectPathStr.RemoveFirstNode('.');
            return expressionName;
        }

        return Info?[key];
    }
}
