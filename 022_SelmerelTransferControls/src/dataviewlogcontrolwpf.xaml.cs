/*
 * Pairs a log grid with a rich text box that shows the current error's message and stack trace,
 * one of the two visible at a time. ToggleShowErrorText switches between them; setting Error
 * rewrites the text box even while it is hidden. Right-clicking the text box attaches a menu whose
 * Copy item puts the selected text on the clipboard. Clear and AddLine pass straight to the log
 * grid and leave the error text alone.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;

namespace Selmerel.TransferControls;

public partial class DataViewLogControlWPF : BaseUserControlWPF
{
    private ErrorInfo _Error;

    public bool ShowingErrorText { get; set; } = true;

    public DataViewLogControlWPF()
    {
        InitializeComponent();

        // ShowingErrorText starts true, so this first toggle makes it false and the control opens
        // with the log grid visible and the error box collapsed.
        ToggleShowErrorText();

        richTextBoxError.MouseUp += richTextBoxError_MouseUp;
    }

    public ErrorInfo Error
    {
        get => _Error;
        set
        {
            // Setting Error to null leaves the text of the previous error in place.
            _Error = value;

            ShowErrorText();
        }
    }

    public SelmerelDataGridWpf dataGridView => GridLogControl.dataGridView;

    public void ToggleShowErrorText()
    {
        ShowingErrorText = !ShowingErrorText;

        if (ShowingErrorText)
        {
            dataGridView.Visibility = Visibility.Collapsed;
            richTextBoxError.Visibility = Visibility.Visible;
            ShowErrorText();
        }
        else
        {
            dataGridView.Visibility = Visibility.Visible;
            richTextBoxError.Visibility = Visibility.Collapsed;
        }
    }

    private void ShowErrorText()
    {
        if (Error is not null)
        {
            richTextBoxError.Document.Blocks.Clear();
            richTextBoxError.AppendText(Error.Message);
            richTextBoxError.AppendText("\n" + Error.StackTrace);
        }
    }

    private void richTextBoxError_MouseUp(object sender, MouseButtonEventArgs e)
    {
        if (e.ChangedButton == MouseButton.Right)
        {
            // A new menu with a single Copy item replaces the box's context menu on each
            // right-button release.
            var contextMenu = new ContextMenu();

            var copyToClipboardAction = new MenuItem { Header = Selmerel.Localization.Localizable.Strings.Copy1 };
            copyToClipboardAction.Click += CopyAction;
            contextMenu.Items.Add(copyToClipboardAction);

            richTextBoxError.ContextMenu = contextMenu;
        }
    }

    private void CopyAction(object sender, EventArgs e)
    {
        Clipboard.SetText(richTextBoxError.Selection.Text);
    }

    public void Clear()
    {
        GridLogControl.Clear();
    }

    public void AddLine(string message, TraceSeverity severity = TraceSeverity.Info,
        bool atBottom = true, TraceItem item = null, bool liveFeed = true)
    {
        GridLogControl.AddLine(message, severity, atBottom, item, liveFeed);
    }
}
