/*
 * Dialog for editing a sample JSON layout that accepts the text only when it parses as JSON. OK
 * asks the embedded editor to process its text. The editor's process-text event validates that
 * text, stores it when valid and closes the window. The OK handler then skips the base close if
 * that close already happened. The closing handler marks the window as closed and detaches both
 * event handlers.
 */
using System.ComponentModel;
using System.Windows;
using Selmerel.Controls;
using Selmerel.Localization;
using Selmerel.Transfer.Rest;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;

namespace Selmerel.Controls;

public partial class FormApiLayoutTextEditorWPF : OKCancelDialogFormWPF
{
    public FormApiLayoutTextEditorWPF()
    {
        InitializeComponent();
        // Processing is started from the dialog's OK button, so the editor's own process-text
        // button is hidden.
        restInputEditor.HideProcessTextButton = true;
        restInputEditor.OnProcessText += restInputEditor_OnProcessText;

        Closing += FormApiLayoutTextEditor_FormClosing;
    }

    public bool IsValidJson { get; set; }

    private string _layoutSampleText;
    public string LayoutSampleText
    {
        get => _layoutSampleText;
        set
        {
            _layoutSampleText = value;
            restInputEditor.SetSampleText(value);
        }
    }

    public bool DialogResult;

    private bool _Error = false;
    bool isWindowClosed;

    /// <summary>
    /// A failed OK leaves the window open without setting the flag, so it does not cancel the
    /// user's next close (Cancel or the close button).
    /// </summary>
    private void FormApiLayoutTextEditor_FormClosing(object sender, CancelEventArgs e)
    {
        if (_Error)
        {
            e.Cancel = true;
            _Error = false;
            return;
        }

        // This flag is set while Close runs, so an OK click whose processing just closed the
        // window does not call the base close a second time.
        isWindowClosed = true;
        // Both handlers are detached here so that no further process-text or closing events reach
        // this form once it has closed.
        restInputEditor.OnProcessText -= restInputEditor_OnProcessText;
        Closing -= FormApiLayoutTextEditor_FormClosing;
    }

    private void restInputEditor_OnProcessText(string inputText)
    {
        var jsonValidation = JsonHelpers.ValidateJson(inputText);
        IsValidJson = jsonValidation.Item1;
        if (!IsValidJson)
        {
            InfoBoxWPF.ShowValidation(Localizable.Messages.WrongSampleJSONLayout.Text);
            return;
        }

        // This writes the backing field rather than the property, so the editor is not handed back
        // the text it just produced.
        _layoutSampleText = inputText;
        _Error = false;
        Close();
    }

    protected override void bitmapButtonOK_Click(object sender, System.EventArgs e)
    {
        // DialogResult becomes true only when processing succeeds and the last validation passed;
        // otherwise the window stays open for correction.
        if (restInputEditor.ProcessInputText() && IsValidJson)
        {
            DialogResult = true;
            if (!isWindowClosed)
            {
                base.bitmapButtonOK_Click(sender, e);
            }
        }
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        restInputEditor.HintText = Localizable.Messages.ApiLayoutSampleTextHint.Text;
    }
}
