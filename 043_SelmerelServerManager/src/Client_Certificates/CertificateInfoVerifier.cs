/*
 * Checks certificate form input and returns a localized error text, or an empty string when the
 * value passes, so callers treat "empty" as valid. The field checks only reject null or empty
 * values, so whitespace-only text passes. The password check compares the two values exactly and
 * is case-sensitive.
 */
using System.Windows.Controls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager.Client_Certificates;

public class CertificateInfoVerifier
{
    public string VerifyTextBoxFieldWpf(TextBox textbox)
    {
        var error = GetError(textbox.Text);
        if (!string.IsNullOrEmpty(error))
        {
            return error;
        }

        return string.Empty;
    }

    public string VerifyPasswordBoxFieldWpf(PasswordBox passwordBox)
    {
        var error = GetError(passwordBox.Password);
        if (!string.IsNullOrEmpty(error))
        {
            return error;
        }

        return string.Empty;
    }

    public string VerifyPasswordsWpf(PasswordBox textboxPassword, PasswordBox textboxConfirmPassword)
    {
        return textboxPassword.Password.Equals(textboxConfirmPassword.Password) ? string.Empty :
            Messages.PasswordsDontMatch.Text;
    }

    /// <summary>
    /// Every field check in this class ends here: a missing value yields the localized
    /// required-field message.
    /// </summary>
    private string GetError(string value)
    {
        return string.IsNullOrEmpty(value) ? Messages.RequiredField.Text : string.Empty;
    }
}
