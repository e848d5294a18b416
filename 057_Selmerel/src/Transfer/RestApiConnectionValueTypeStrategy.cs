/*
 * Offers the document's REST API connection names, converted to strings and sorted, for a
 * web-service connection selector.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer;

internal sealed class RestApiConnectionValueTypeStrategy : IPropertyEditorItemSourceStrategy
{
    public RestApiConnectionValueTypeStrategy(DesignerContext designerContext)
    {
        DesignerContext = designerContext;
    }

    public DesignerContext? DesignerContext { get; }

    public bool CanHandle(ParameterValueType valueType)
    {
        return valueType == ParameterValueType.WebServiceConnectionName;
    }

    public IEnumerable GetItemSource(ParameterPropertyInfo parameter, object dataObject)
    {
        // When DesignerContext is null this query is null and is passed to EmptyIfNull as is.
        // Unlike the database strategy, no empty first entry is added.
        var restApiConnections = DesignerContext?.DocumentContext.RestApiConnections.Keys
            .OfType<object>()
            .Select(item => item.ToString())
            .OrderBy(item => item);

        return restApiConnections.EmptyIfNull();
    }
}
