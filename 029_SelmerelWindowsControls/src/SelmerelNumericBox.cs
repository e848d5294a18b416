/*
 * Filters typed text for a double editor before it is inserted. A dot can be barred, and a minus
 * toggles the sign of the current text instead of being typed. Other input is kept only if,
 * appended to the current text, it still parses as an invariant-culture decimal. On Mac, a
 * separate resource style is applied.
 */
using QuaneniaSoftware.Windows.Controls.Editors;
using Selmerel.Core;
using System;
using System.Globalization;
using System.Windows.Input;
using System.Windows.Threading;

namespace Selmerel.WindowsControls;

public class SelmerelNumericBox : DoubleEditBox
{
    public bool IsNumericOnly { get; set; } = false;

    public bool AllowNegativeNumbers { get; set; } = true;

    public SelmerelNumericBox()
    {
        PreviewTextInput += SelmerelNumericBox_PreviewTextInput;
        SetMacStyleKey();
    }

    private void SetMacStyleKey()
    {
        if (JaldaLinContext.IsMac)
        {
            Style = (System.Windows.Style)FindResource("NumericBoxTemplateStyle");
        }
    }

    private void SelmerelNumericBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        // IsNumericOnly only blocks the dot; digits still go through the decimal check below.
        if (IsNumericOnly && e.Text == ".")
        {
            e.Handled = true;
            return;
        }
        // The minus is handled before the decimal check because text such as "12-" would fail
        // parsing.
        if (e.Text == "-" && AllowNegativeNumbers)
        {
            HandleNegativeSign(e);
            return;
        }

        // The check appends at the end whatever the caret position. For example, "1.5" plus "."
        // gives "1.5.", which fails and is blocked.
        if (!IsValidDecimal(CurrentText + e.Text))
        {
            e.Handled = true;
        }
    }

    private void HandleNegativeSign(TextCompositionEventArgs e)
    {
        // With empty text, the minus is left unhandled and is inserted normally.
        if (string.IsNullOrEmpty(CurrentText))
        {
            return;
        }
        if (CurrentText.StartsWith("-"))
        {
            CurrentText = CurrentText.Substring(1);
            e.Handled = true;
        }
        else if (double.TryParse(CurrentText, out _))
        {
            // The typed minus is swallowed, and the sign is prefixed later through the dispatcher
            // at Render priority.
            Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                CurrentText = "-" + CurrentText;
            }));
            e.Handled = true;
        }
        else
        {
            e.Handled = true;
        }
    }

    private bool IsValidDecimal(string text)
    {
        // Without AllowLeadingSign, a typed "-" fails here when negatives are off.
        var style = NumberStyles.AllowDecimalPoint;
        if (AllowNegativeNumbers)
        {
            style |= NumberStyles.AllowLeadingSign;
        }
        return double.TryParse(text, style, CultureInfo.InvariantCulture, out _);
    }
}
