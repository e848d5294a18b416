using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.IDE;

namespace Selmerel.QueryEditor;

/// <summary>
/// Control used to log messages.
/// </summary>
public partial class LogControlBaseWPF : BaseUserControlWPF
{
    public LogControlBaseWPF()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Name of the popup menu to display when log is right clicked.
    /// </summary>
    public string PopupMenuName { get; set; }

    /// <summary>
    /// Returns true if any text is selected in underlying <see cref="textBox"/>..
    /// </summary>
    public bool AnyTextSelected
    {
        get { return !string.IsNullOrEmpty(textBox.SelectedText); }
    }

    /// <summary>
    /// Returns null when no menu name is set, so callers must handle a missing menu.
    /// </summary>
    private PopupMenuBase GetPopupMenu()
    {
        if (string.IsNullOrEmpty(PopupMenuName))
        {
            return null;
        }

        return IdeManager.Instance.GetPopupMenu(PopupMenuName);
    }

    /// <summary>
    /// Adds line specified to the log control window.
    /// </summary>
    /// <param name="message">text line to add to the control.</param>
    public void AddLine(string message)
    {
        // Appending from a worker thread is marshalled to the UI thread synchronously, so the
        // caller blocks until the line is shown.
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.Invoke(new AppendText(PerformAddLine), new object[] { message });
        }
        else
        {
            PerformAddLine(message);
        }
    }

    private delegate void AppendText(string message);

    private void PerformAddLine(string message)
    {
        // Each message is terminated with CRLF, so an empty message still adds a blank line.
        textBox.AppendText(message + "\r\n");
        ScrollToBottom();
    }

    /// <summary>
    /// Adds line specified to the log control window.
    /// </summary>
    /// <param name="messages">text line to add to the control.</param>
    public void AddLines(string[] messages)
    {
        // Each line goes through AddLine separately, so from a worker thread every line is a
        // separate dispatcher round trip.
        foreach (var message in messages)
        {
            AddLine(message);
        }
    }

    public void AddLIneWithTimestamp(string message)
    {
        AddLine(string.Format("{0} : {1}", DateTime.Now, message));
    }

    public void AddLine(DateTime dateTime, string message)
    {
        AddLine(string.Format("{0} : {1}", dateTime, message));
    }

    public void SelectAll()
    {
        textBox.SelectAll();
    }

    public void CopyAll()
    {
        // The user's selection is saved so that copying everything does not leave the whole log
        // selected.
        var holdStart = textBox.SelectionStart;
        var holdLength = textBox.SelectionLength;

        textBox.SelectAll();
        textBox.Copy();

        textBox.Select(holdStart, holdLength);
    }

    public void Copy()
    {
        textBox.Copy();
    }

    /// <summary>
    /// Clears the log control text.
    /// </summary>
    public virtual void Clear()
    {
        // Clearing is marshalled like AddLine, so it can be called from any thread.
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.Invoke(new Action(PerformClear));
        }
        else
        {
            textBox.Clear();
        }
    }

    private void PerformClear()
    {
        textBox.Clear();
    }

    private void ScrollToBottom()
    {
    }
}
