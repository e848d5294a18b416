/*
 * Holds the item separators, the designer context and a strategy list that defaults to the
 * factory's set for that context.
 */
using System.Collections.Generic;

namespace Selmerel.Transfer;

public record PropertyEditorContext(
    char[] ItemSeparators,
    DesignerContext DesignerContext)
{
    public List<IPropertyEditorItemSourceStrategy> Strategies { get; init; } = ItemSourceStrategyFactory.Create(DesignerContext);
}
