/*
 * Holds one immutable auto-completion entry: its text, description, image type, and the text
 * placed before and after the completion.
 */
namespace Selmerel.RulesEngine.Parser_Files.ParserAutoComplete;

public class CompletionOperationItem
{
    public string Text { get; }

    public string Description { get; }

    public string AutoCompletePreText { get; }

    public string AutoCompletePostText { get; }

    public ImageType ImageType { get; }

    /// <summary>
    /// A missing description or post-text becomes empty, while a missing pre-text falls back to the
    /// item text. For example, new CompletionOperationItem("SUM") has AutoCompletePreText "SUM".
    /// </summary>
    public CompletionOperationItem(string text, ImageType imageType = ImageType.Default,
        string? description = null, string? autoCompletePreText = null, string? autoCompletePostText = null)
    {
        Text = text;
        Description = description ?? string.Empty;
        AutoCompletePostText = autoCompletePostText ?? string.Empty;
        AutoCompletePreText = autoCompletePreText ?? Text;
        ImageType = imageType;
    }
}
