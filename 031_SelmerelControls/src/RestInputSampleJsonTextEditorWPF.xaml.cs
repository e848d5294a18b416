using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;

/// <summary>
/// Class for Rest JSON Layout editor.
/// </summary>
public partial class RestInputSampleJsonTextEditorWPF : BaseUserControlWPF
{
    public RestInputSampleJsonTextEditorWPF()
    {
        InitializeComponent();
        // Without AcceptsReturn, Enter would not insert a new line, so multi-line JSON could not
        // be typed.
        textBoxSampleJson.AcceptsReturn = true;
        buttonProcessText.Click += ButtonProcessText_Click;
        Unloaded += OnUnloaded;
        Loaded += OnLoaded;
    }

    /// <summary>
    /// Reattaches the handlers removed on unload, without duplicating them.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        OnUnloaded(sender, e);
        buttonProcessText.Click += ButtonProcessText_Click;
        Unloaded += OnUnloaded;
    }

    /// <summary>
    /// Detaches both handlers when the control is unloaded, including this one, so a reload does
    /// not stack duplicate subscriptions.
    /// </summary>
    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        buttonProcessText.Click -= ButtonProcessText_Click;
        Unloaded -= OnUnloaded;
    }

    /// <summary>
    /// Gets or sets hint text placed into the left top part of the editor.
    /// </summary>
    public string HintText
    {
        get => labelHint.Content as string ?? string.Empty;
        set => labelHint.Content = value;
    }
    /// <summary>
    /// True hides the button but keeps its layout space (Hidden, not Collapsed); the getter reports
    /// IsVisible, so it is not the inverse of the last value set.
    /// </summary>
    public bool HideProcessTextButton
    {
        get => buttonProcessText.IsVisible;
        set
        {
            if (value)
            {
                buttonProcessText.Visibility = Visibility.Hidden;
            }
            else
            {
                buttonProcessText.Visibility = Visibility.Visible;
            }
        }
    }
    /// <summary>
    /// Click handler of the text parsing button.
    /// </summary>
    /// <param name="sender"> event source. </param>
    /// <param name="e"> event arguments. </param>
    private void ButtonProcessText_Click(object sender, EventArgs e) => ProcessInputText();

    /// <summary>
    /// Delegate that is fired on text processing request.
    /// </summary>
    /// <param name="text">text to process.</param>
    public delegate void ProcessText(string text);

    /// <summary>
    /// Fired when user wants the input text to be parsed.
    /// </summary>
    public ProcessText OnProcessText = null!;

    /// <summary>
    /// A null text is ignored and the current box content is kept; an empty string does clear the
    /// box.
    /// </summary>
    public void SetSampleText(string text)
    {
        if (text == null)
        {
            return;
        }
        textBoxSampleJson.Text = text;
    }

    /// <summary>
    /// Attempts to process text currently retrieved from the text editor.
    /// </summary>
    public bool ProcessInputText()
    {
        // Trimmed so that whitespace-only input counts as empty and the handler receives no
        // surrounding blanks.
        string inputJson = textBoxSampleJson.Text.Trim();

        if (string.IsNullOrEmpty(inputJson))
        {
            InfoBoxWPF.ShowValidation(Localizable.Messages.PleaseProvideSampleLayout.Text);
            return false;
        }

        // Returns true even when no handler is attached, because only the non-empty check decides
        // the result.
        OnProcessText?.Invoke(inputJson);

        return true;
    }
}
