/*
 * Offers the LLM platform choices: the default platforms from LLMConstants first, followed by the
 * document's LLM connection keys in sorted order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

internal sealed class LLMConnectionValueTypeStrategy : IPropertyEditorItemSourceStrategy
{
    public LLMConnectionValueTypeStrategy(DesignerContext designerContext)
    {
        DesignerContext = designerContext;
    }

    public DesignerContext? DesignerContext { get; }

    public bool CanHandle(ParameterValueType valueType)
    {
        return valueType == ParameterValueType.LLMConnectionName;
    }

    public IEnumerable GetItemSource(ParameterPropertyInfo parameter, object dataObject)
    {
        // Keys are ordered by their own default comparison rather than by ToString; a null
        // DesignerContext leaves only the default platforms.
        IEnumerable<object>? llmConnections = DesignerContext?.DocumentContext.LLMConnections.Keys
            .OfType<object>()
            .OrderBy(item => item);

        return LLMConstants.DefaultPlatforms.Concat(llmConnections ?? Enumerable.Empty<object>());
    }
}
