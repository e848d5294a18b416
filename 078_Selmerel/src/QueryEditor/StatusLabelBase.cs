/*
 * Status bar item holding a Label whose text is read and written through Text, which routes both
 * through the parent's Dispatcher when called from another thread.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Selmerel.QueryEditor;

public class StatusLabelBase : StatusBarItem
{
    public StatusLabelBase()
    {
        InitializeComponent();
    }

    internal Label _label { get; private set; }

    private void InitializeComponent()
    {
        _label = new Label
        {
            Content = string.Empty,
            IsEnabled = true,
            Visibility = Visibility.Visible
        };

        Content = _label;
    }

    #region Properties

    public string Text
    {
        get
        {
            // Without a parent the access check is skipped and the label is read directly.
            if (Parent?.Dispatcher?.CheckAccess() == false)
            {
                return (string)Parent?.Dispatcher?.Invoke(new GetTextDel(GetText));
            }

            // Content that is not a string reads as null.
            return _label.Content as string;
        }
        set
        {
            if (Parent?.Dispatcher?.CheckAccess() == false)
            {
                // Invoke blocks until the UI thread has set the text.
                Parent?.Dispatcher?.Invoke(new SetTextDel(SetText), value);
            }
            else
            {
                _label.Content = value;
            }
        }
    }

    private delegate string GetTextDel();

    private delegate void SetTextDel(string text);

    private void SetText(string text)
    {
        _label.Content = text;
    }

    private string GetText()
    {
        return _label.Content as string;
    }

    #endregion Properties
}
