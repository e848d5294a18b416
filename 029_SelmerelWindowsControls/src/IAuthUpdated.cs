/*
 * Two contracts: one takes an OAuthTokenParam, optionally bypassing name matching; the other
 * returns one.
 */
using Selmerel.Core.RestApi;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public interface ISetsAuthInfo
    {
        void SetAuthInfo(OAuthTokenParam oAuthTokenParam, bool bypassNameMatch = false);
    }

    public interface ISavesAuthInfo
    {
        OAuthTokenParam SaveAuthInfo();
    }
}
