/*
 * Picks the WPF data template for a chat message by its runtime type, and markdown text gets its
 * own template.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.TransferFlowUI.Chat;

public class ChatMessageTemplateSelector : DataTemplateSelector
{
    #region Templates
    public DataTemplate ProgressTemplate { get; set; }
    public DataTemplate DefaultTemplate { get; set; }
    public DataTemplate MarkdownTemplate { get; set; }
    #endregion

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        // A CustomTextMessage with IsMarkdown false falls through to DefaultTemplate, as does any
        // other item, including null.
        return item switch
        {
            ChatProgressMessage => ProgressTemplate,
            CustomTextMessage { IsMarkdown: true } => MarkdownTemplate,
            _ => DefaultTemplate,
        };
    }
}
