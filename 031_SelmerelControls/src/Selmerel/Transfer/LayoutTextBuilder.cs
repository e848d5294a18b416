/*
 * Shows a modal dialog for entering sample text in a REST format and returns the accepted text, or
 * an empty string when the user cancels or gives no text. Url-encoded text is checked with a
 * regular expression; JSON, XML and any other format go through ResponseTypeValidator. Checking
 * happens in the Closing handler: confirmed but invalid text cancels the close and shows a
 * validation message, so the dialog stays open for correction. The handler writes the captured
 * local result, which is read only after ShowDialog returns.
 */
using System.Text.RegularExpressions;
using Selmerel.Controls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Rest;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer
{
    public class LayoutTextBuilder
    {
        public static string GenerateText(RestFormatType format, bool isResponse, string? initialText = null)
        {
            return format == RestFormatType.Urlencoded
                ? ShowUrlEncodedTextEditor(format, initialText, isResponse)
                : ShowJsonTextEditor(format, initialText, isResponse);
        }

        private static string ShowUrlEncodedTextEditor(RestFormatType formatType, string? initialText, bool isResponse)
        {
            // Stays empty unless the Closing handler accepts the text.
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
                    // A false or null DialogResult lets the dialog close with no check, so the
                    // method returns the empty string.
                    if (form.DialogResult.GetValueOrDefault())
                    {
                        if (form.SampleText is null)
                        {
                            return;
                        }

                        var editorContents = form.SampleText;
                        // Accepts one or more key=value pairs joined by &, with word-character
                        // keys, values free of whitespace and &, and spaces allowed around = and
                        // &. "a=1&b=" and "a = 1 & b = 2" match; "a=1&", "a=1 2" and an empty
                        // string fail.
                        bool matchSuccessful = Regex.Match(
                            editorContents,
                            "^(\\w+\\s*=\\s*(?:[^\\s&]+|)\\s*&\\s*)*\\w+\\s*=\\s*(?:[^\\s&]+|)$").Success;

                        if (matchSuccessful)
                        {
                            generatedText = editorContents;
                            return;
                        }

                        // Keeps the dialog open so the user can correct the text after reading the
                        // message.
                        e.Cancel = true;
                        InfoBoxWPF.ShowValidation(Messages.WrongSampleEncodedUrlLayout.Text);
                    }
                }
            };
            form.ShowDialog();

            return generatedText;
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

                        e.Cancel = true;

                        // Only Json gets the JSON message; every other format reaching this method
                        // is reported with the XML message.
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
