/*
 * Chat text message that records its AiMessageType and whether its text is markdown.
 * ChatMessageTemplateSelector reads the markdown flag to choose a template.
 */
using System;
using Selmerel.Transfer.AiAgent;
using Telerik.Windows.Controls.ConversationalUI;

namespace Selmerel.TransferFlowUI.Chat;

public class CustomTextMessage : TextMessage
{
    private bool _isSelected;
    public AiMessageType AiMessageType { get; }

    public bool IsMarkdown { get; set; }

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            if (_isSelected != value)
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
    }

    public CustomTextMessage(Author author, string text, DateTime created, AiMessageType type, bool isMarkdown = false, bool isSelected = false)
        : base(author, text, created)
    {
        AiMessageType = type;
        IsMarkdown = isMarkdown;
        // Writes the field rather than the property, so no IsSelected change is raised while the
        // message is being built.
        _isSelected = isSelected;
    }
}
