/*
 * Holds the sign-in settings and checks them. The copy constructor builds a new GoogleApiInfo from
 * the source rather than sharing the source's object.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core;

[Serializable]
public class AuthenticationSetup : IVerifiable
{
    public bool SimpleAuthEnabled;
    public GoogleApiInfo GoogleApiInfo = new();
    
    public AuthenticationSetup() { }

    public AuthenticationSetup(AuthenticationSetup source)
    {
        SimpleAuthEnabled = source.SimpleAuthEnabled;
        GoogleApiInfo = new GoogleApiInfo(source.GoogleApiInfo);
    }
    
    /// <summary>
    /// Checks run only when Google sign-in is enabled. A blank or whitespace-only key and a blank
    /// or whitespace-only secret each add their own error, so both can be reported in one pass.
    /// </summary>
    public void Verify(VerificationContext context, int contextIndex = -1, object? contextType = null)
    {
        if (GoogleApiInfo.Enabled)
        {
            if (string.IsNullOrWhiteSpace(GoogleApiInfo.ApiKey))
            {
                context.Messages.Add(new VerificationError(Messages.PleaseProvideTheGoogleApiKeyToEnableGoogleAuthentication.Text));
            }
            if (string.IsNullOrWhiteSpace(GoogleApiInfo.ApiSecret.Value))
            {
                context.Messages.Add(new VerificationError(Messages.PleaseProvideTheGoogleApiSecretToEnableGoogleAuthentication.Text));
            }
        }
    }
}
