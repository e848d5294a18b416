/*
 * Bindable view model for one chat entry in a list. It holds the entry's title, timestamp and id,
 * and raises PropertyChanged when the title or editing state changes so the view can switch
 * between display and edit modes.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Selmerel.UserInterface;

namespace Selmerel.TransferFlowUI.Chat;

public class ChatItem : INotifyPropertyChanged
{
    private string _title;
    private bool _isEditing;

    public string Title
    {
        get => _title;
        set
        {
            // Equal values return early, so bindings get no redundant change notifications.
            if (_title == value)
                return;

            _title = value;
            OnPropertyChanged();
        }
    }

    public bool IsEditing
    {
        get => _isEditing;
        set
        {
            if (_isEditing == value)
                return;

            _isEditing = value;
            OnPropertyChanged();
        }
    }

    public string Timestamp { get; set; }
    public Guid ChatId { get; set; }

    /// <summary>
    /// This command turns editing on, and SaveTitle turns it back off.
    /// </summary>
    public ICommand EditCommand => new RelayCommand(_ => IsEditing = true);
    public ICommand DeleteCommand { get; set; }

    public void SaveTitle()
    {
        IsEditing = false;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
