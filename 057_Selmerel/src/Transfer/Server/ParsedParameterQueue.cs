/*
 * Queue of parsed filter parameters; Enqueue turns each non-blank value pair for a field into one
 * entry through FilterParamParser, and skips blank values and null pair lists.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public class ParsedParameterQueue : Queue<FilterParsedParameterInfo>
{
    public void Enqueue(ExpressionParamInfo field, IEnumerable<KeyValuePair<string, string>> pairs)
    {
        pairs?.ForEach(Pair =>
        {
            if (string.IsNullOrWhiteSpace(Pair.Value)) return;

            var parserResult = new FilterParamParser(field, Pair).BuildParameterInfo();
            Enqueue(parserResult);
        });
    }
}
