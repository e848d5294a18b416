using Selmerel.RulesEngine.Parser_Files.ParserAutoComplete;

namespace Selmerel.Parser;

/// <summary>
/// Intellisense Expected token with a collection of predefined items.
/// </summary>
public interface IAtlIntellisenseItemsTokenWithDescription : IAtlIntellisenseTokenWithDescription
{
    /// <summary>
    /// The autocompletion items.
    /// </summary>
    public IEnumerable<CompletionOperationItem> Items { get; }
}
