/*
 * Keeps an OAuthTokenParam in step with a user-name box and a password box for an HTTP security
 * scheme. The RestApiSecurity constructor first runs the parameterless one, which builds the UI
 * and hooks both TextChanged handlers, and then creates the parameter object with the scheme type.
 * Each edit is copied into BasicAuthParams, clears that box's error once it is non-empty, and
 * calls RaiseAuthListChanged. SetSecurity loads stored values, and ApplyValidtion flags empty
 * boxes.
 */
using Selmerel.Core;
using Selmerel.Core.RestApi;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface;
using System;

namespace Selmerel.WindowsControls;

public partial class BasicAuthSecurityControlWPF : ApiSecurityBaseControlWPF
{
    public BasicAuthSecurityControlWPF(RestApiSecurity restApiSecurity) : this()
    {
        SchemeType = restApiSecurity.Type;

        BasicAuthParams = new OAuthTokenParam()
        {
            ApiSecuritySchemeType = SchemeType
        };
    }

    public BasicAuthSecurityControlWPF()
    {
        InitializeComponent();

        textBoxPassword.TextChanged += TextBoxPassword_TextChanged;
        textBoxUserName.TextChanged += TextBoxUserName_TextChanged;
    }

    /// <summary>
    /// The handlers write into this object, so it must be set by the other constructor or by
    /// SetSecurity before any text changes.
    /// </summary>
    public OAuthTokenParam BasicAuthParams { get; set; }

    private void TextBoxUserName_TextChanged(object sender, EventArgs e)
    {
        BasicAuthParams.Username = textBoxUserName.Text;
        if (!string.IsNullOrEmpty(textBoxUserName.Text))
        {
            ErrorHandlerWPF.ResetError(textBoxUserName);
        }

        RaiseAuthListChanged();
    }

    private void TextBoxPassword_TextChanged(object sender, EventArgs e)
    {
        // The password is stored trimmed, but the user name is stored exactly as typed.
        BasicAuthParams.Password.Value = textBoxPassword.Text.Trim();
        if (!string.IsNullOrEmpty(textBoxPassword.Text))
        {
            ErrorHandlerWPF.ResetError(textBoxPassword);
        }

        RaiseAuthListChanged();
    }

    public void SetSecurity(OAuthTokenParam basicAuthParams)
    {
        if (basicAuthParams is { ApiSecuritySchemeType: ApiSecuritySchemeType.Http })
        {
            // The object is replaced before the boxes are filled, because filling them fires the
            // handlers, which write back into this same object and raise the change notification.
            // Params with any other scheme type, or null, are ignored.
            BasicAuthParams = basicAuthParams;
            textBoxUserName.Text = BasicAuthParams.Username;
            textBoxPassword.Text = BasicAuthParams.Password.Value;
        }
    }

    public bool ApplyValidtion()
    {
        bool isValidated = true;

        if (string.IsNullOrEmpty(textBoxUserName.Text))
        {
            ErrorHandlerWPF.SetError(textBoxUserName, Strings.NullUserName);
            isValidated = false;
        }

        if (string.IsNullOrEmpty(textBoxPassword.Text))
        {
            ErrorHandlerWPF.SetError(textBoxPassword, Strings.NullPassword);
            isValidated = false;
        }

        return isValidated;
    }
}
