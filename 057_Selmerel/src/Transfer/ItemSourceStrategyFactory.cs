/*
 * Builds the set of item-source strategies and gives the connection-based ones the designer
 * context.
 */
using System.Collections.Generic;

namespace Selmerel.Transfer;

internal static class ItemSourceStrategyFactory
{
    public static List<IPropertyEditorItemSourceStrategy> Create(DesignerContext designerContext)
    {
        // Each of these seven strategies answers CanHandle for a different value type, so at most
        // one of them matches a given type.
        return
        [
            new DbConnectionValueTypeStrategy(designerContext),
            new RestApiConnectionValueTypeStrategy(designerContext),
            new LLMConnectionValueTypeStrategy(designerContext),
            new FileConnectionValueTypeStrategy(designerContext),
            new FtpConnectionValueTypeStrategy(designerContext),
            new CompressionEnumStrategy(),
            new EnumTypeStrategy()
        ];
    }
}
