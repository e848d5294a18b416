/*
 * Picks the settings control for an authenticator: the Azure control, already bound to the given
 * info, or otherwise an empty base control with no info assigned.
 */
using Selmerel.DataContracts;
using Selmerel.WindowsControls;

namespace Selmerel.BaseControls
{
    public static class OAuth2AuthenticatorControlFactory
    {
        public static OAuth2InfoControlBaseWPF GetOAuth2Control(OAuth2AutheticatorInfoBase info)
        {
            OAuth2InfoControlBaseWPF controlWPF;
            if (info.OAuth2Authenticator == OAuth2Authenticators.Azure)
            {
                controlWPF = new OAuth2AzureInfoControlWPF(info);
            }
            else
            {
                controlWPF = new OAuth2InfoControlBaseWPF();
            }

            return controlWPF;
        }
    }
}
