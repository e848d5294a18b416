/*
 * Chat message type for intermediate agent progress. It carries its AiMessageType, an editable
 * header and a selection flag that notifies bindings when it changes.
 */
using System;
using Selmerel.Transfer.AiAgent;
using Telerik.Windows.Controls.ConversationalUI;

namespace Selmerel.TransferFlowUI.Chat;

public class ChatProgressMessage : TextMessage
{
    private bool _isSelected;
    public AiMessageType AiMessageType { get; }
    public string Header { get; set; }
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

    public ChatProgressMessage(
        Author author,
        string text,
        DateTime created,
        AiMessageType type)
        : base(author, text, created)
    {
        AiMessageType = type;
        // Every progress message starts with this header, and callers may replace it through the
        // setter.
        Header = "Thinking…";
    }
}
