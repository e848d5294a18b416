/*
 * Returns sample text typed into a modal FormGenerateSampleTextWPF and validated for the requested
 * REST format, or an empty string when nothing was accepted. The format picks the editor routine:
 * url-encoded text must match a key=value&key=value pattern, while every other format is handed to
 * ResponseTypeValidator. Both routines subscribe to Closing before calling ShowDialog. The handler
 * either stores the text in the enclosing local or cancels the close with a validation message.
 * Because ShowDialog blocks until the dialog really closes, the returned value is whatever the
 * handler stored.
 */
using System.Text.RegularExpressions;
using System.ComponentModel;
using Selmerel.Controls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Rest;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer
{
    public class LayoutTextBuilderWPF
    {
        public static string GenerateText(RestFormatType format, bool isResponse, string? initialText = null)
        {
            return format == RestFormatType.Urlencoded
                ? ShowUrlEncodedTextEditor(format, initialText, isResponse)
                : ShowJsonTextEditor(format, initialText, isResponse);
        }

        private static string ShowUrlEncodedTextEditor(RestFormatType formatType, string? initialText, bool isResponse)
        {
            string generatedText = string.Empty;
            FormGenerateSampleTextWPF form = new FormGenerateSampleTextWPF(isResponse)
                                                 {
                                                     RestFormatType = formatType,
                                                     SampleText = initialText
                                                 };

            form.Closing += Form_Closing;
            // ShowDialog blocks until the window closes, so generatedText is read only after the
            // handler has run.
            form.ShowDialog();

            return generatedText;

            // A local function so it can assign the enclosing generatedText; it is attached before
            // ShowDialog because Closing fires while the dialog is modal.
            void Form_Closing(object? sender, CancelEventArgs e)
            {
                if (sender is FormGenerateSampleTextWPF form)
                {
                    if (form.DialogResult.GetValueOrDefault())
                    {
                        if (form.SampleText is null)
                        {
                            return;
                        }

                        var editorContents = form.SampleText;
                        // At least one pair with a word-character key is required; a value may be
                        // empty but can't contain whitespace or &. For example "id=5&name=" passes
                        // while "id=5&" fails, because a trailing & must be followed by another
                        // pair.
                        bool matchSuccessful =
                            Regex.Match(editorContents,
                                "^(\\w+\\s*=\\s*(?:[^\\s&]+|)\\s*&\\s*)*\\w+\\s*=\\s*(?:[^\\s&]+|)$").Success;

                        if (matchSuccessful)
                        {
                            generatedText = editorContents;
                            return;
                        }

                        // The close is cancelled only for confirmed, non-null text that fails the
                        // pattern.
                        e.Cancel = true;
                        InfoBoxWPF.ShowValidation(Messages.WrongSampleEncodedUrlLayout.Text);
                    }
                }
            }
        }

        private static string ShowJsonTextEditor(RestFormatType formatType, string? initialText, bool isResponse)
        {
            string generatedText = string.Empty;
            FormGenerateSampleTextWPF form = new FormGenerateSampleTextWPF(isResponse)
                                                 {
                                                     RestFormatType = formatType,
                                                     SampleText = initialText
                                                 };

            form.Closing += (sender, e) =>
            {
                if (sender is FormGenerateSampleTextWPF form)
                {
                    if (form.DialogResult.GetValueOrDefault())
                    {
                        if (form.SampleText is null)
                        {
                            return;
                        }

                        var editorContents = form.SampleText;
                        var (valid, errorDetails) = new ResponseTypeValidator(editorContents, formatType).ValidateText();

                        if (valid)
                        {
                            generatedText = editorContents;
                            return;
                        }

                        // Leaves the dialog open so the user can fix the text reported as invalid.
                        e.Cancel = true;

                        InfoBoxWPF.ShowValidation(formatType == RestFormatType.Json
                            ? Messages.WrongSampleJSONLayout.Text
                            : Messages.WrongSampleXMLLayout.Text);
                    }
                }
            };

            form.ShowDialog();
            return generatedText;
        }
    }
}
