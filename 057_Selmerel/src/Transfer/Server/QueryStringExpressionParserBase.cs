/*
 * Shared base for the query string filter and sort parsers: it unpacks the builder configuration
 * into protected members and offers empty virtual hooks that subclasses call from their
 * constructors. The default Visit passes each configured field to Peek.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public class QueryStringExpressionParserBase
{
    protected QueryStringExpressionParserBase(ExpressionBuilderConfiguration config)
    {
        Info = config.Info;
        Config = config;
        Fields = config.Fields;
        Data = config.Info.Data;
    }
    
    protected QueryParameters Data;
    protected ExpressionBuilderConfiguration Config { get; }
    protected IEnumerable<ExpressionParamInfo> Fields;
    
    protected ParamExpressionGenerationInfo Info { get; }

    protected virtual void Visit()
    {
        Fields?.ForEach(Peek);
    }

    protected virtual void Peek() { }
    protected virtual void Peek(ExpressionParamInfo field) { }
    protected virtual void Peek(SortKey key) { }
    protected virtual void Parse(ExpressionParamInfo field) { }
    protected virtual void BuildExpression() { }

    /// <summary>
    /// Without replacement info, a field with an object path yields that path after
    /// RemoveFirstNode('.'), and a field without one yields its own Name; otherwise the name is
    /// looked up through Info's indexer.
    /// </summary>
    protected string GetFieldName(ExpressionParamInfo field)
    {
        if (Info is null || Info.ReplacementInfo is null)
        {
            if (string.IsNullOrEmpty(field.ObjectPathStr)) return field.Name;

            var expressionName = field.ObjectPathStr.RemoveFirstNode('.');
            return expressionName;
        }

        return Info?[field.Name];
    }
}
