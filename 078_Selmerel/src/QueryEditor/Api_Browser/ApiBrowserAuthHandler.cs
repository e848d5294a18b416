/*
 * Derives authentication settings for an API set from its declared security schemes, and compares
 * a set with its saved shared connection. GetAuthInfo builds a fresh OAuthTokenParam from the
 * matching scheme, filling in the API key location and the OAuth flow type.
 * IsSharedConnectionChanged and IsConnectionOrAuthChanged report a difference by base URL,
 * timeout, parameter count or content, and by authentication scheme and flow type. Credentials are
 * not compared, and ResetCredentials clears them while leaving the compared fields alone.
 */
using Selmerel.Core;
using Selmerel.Core.RestApi;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.QueryEditor.Api_Browser
{
    internal static class ApiBrowserAuthHandler
    {
        public static OAuthTokenParam GetAuthInfo(List<RestApiSecurity> schemes, OAuthTokenParam fromApiSet)
        {
            if (schemes == null || schemes.Count == 0)
            {
                return fromApiSet;
            }

            // The match depends on RestApiSecurity.Equals accepting the current scheme type;
            // without a match the caller's own value comes back unchanged.
            var scheme = schemes.Find(scheme => scheme.Equals(fromApiSet?.ApiSecuritySchemeType));

            if (scheme == null)
            {
                return fromApiSet;
            }

            // Only the fields set here are filled, so credentials held in fromApiSet are not
            // copied onto the new object.
            var authInfo = new OAuthTokenParam
            {
                ApiSecuritySchemeType = scheme.Type
            };

            SetApiKeyLocation(authInfo, scheme);

            authInfo.oAuthFlowObjectType = GetFlowObjectType(scheme.Flows);

            return authInfo;
        }

        private static void SetApiKeyLocation(OAuthTokenParam scheme, RestApiSecurity security)
        {
            if (scheme.ApiSecuritySchemeType == ApiSecuritySchemeType.ApiKey)
            {
                scheme.ApiKeyLocation = GetApiKeyLocation(security.In);
            }
        }

        private static ApiKeyLocationType GetApiKeyLocation(string location)
        {
            // Only the exact string Query selects a query parameter; null, a different case such
            // as query, or any other value yields Header.
            return location == "Query" ? ApiKeyLocationType.Query : ApiKeyLocationType.Header;
        }

        private static OAuthFlowObjectType GetFlowObjectType(List<OAuthFlowObject> flowObjects)
        {
            // A null list or an empty one falls back to the password flow; otherwise only the
            // first flow counts.
            if (flowObjects == null)
            {
                return OAuthFlowObjectType.password;
            }

            var tokenUrlAndCredentialFlow = flowObjects.FirstOrDefault();
            return tokenUrlAndCredentialFlow != null ? tokenUrlAndCredentialFlow.OAuthFlowObjectType : OAuthFlowObjectType.password;
        }

        public static bool IsSharedConnectionChanged(RestApiSet apiset, RestApiConnectInfo connectionInfo)
        {
            bool changed = false;

            if (IsConnectionOrAuthChanged(apiset, connectionInfo))
            {
                return true;
            }

            // Reached only when the counts already match. A parameter counts as changed when the
            // connection holds no equal entry, so two same-length lists that differ in one entry
            // report a change.
            apiset.SharedConnectionParams.ForEach(x =>
            {
                if (!connectionInfo.Parameters.Contains(x))
                {
                    changed = true;
                }
            });

            return changed;
        }

        public static bool IsConnectionOrAuthChanged(RestApiSet apiset, RestApiConnectInfo connectionInfo)
        {
            return ConnectionInfoHasChanged(apiset, connectionInfo) ||
                   CompareAuthInfo(apiset, connectionInfo);
        }

        private static bool ConnectionInfoHasChanged(RestApiSet apiset, RestApiConnectInfo connectionInfo)
        {
            // With a null connectionInfo the int count is compared against null, which is never
            // equal, so a change is always reported.
            return apiset.BaseUrl != connectionInfo?.BaseUrl ||
                   apiset.Timeout != connectionInfo?.Timeout ||
                   apiset.SharedConnectionParams.Count != connectionInfo?.Parameters.Count;
        }


        private static bool CompareAuthInfo(RestApiSet apiset, RestApiConnectInfo connectionInfo)
        {
            // The checks run in this order, so the last one only ever sees a non-null
            // apiset.AuthInfo: two nulls end in the first check, and a null set value with a
            // connection value ends in the second.
            if (HasNoAuthInfo(connectionInfo, apiset))
            {
                return false;
            }
            if (HasConnectionInfoAuthInfo(connectionInfo, apiset))
            {
                return true;
            }
            return AuthInfoDifferentFromConnectionInfo(connectionInfo, apiset);
        }

        private static bool HasNoAuthInfo(RestApiConnectInfo connectionInfo, RestApiSet apiset)
        {
            return connectionInfo?.AuthenticationInfo is null && apiset.AuthInfo is null;
        }

        private static bool HasConnectionInfoAuthInfo(RestApiConnectInfo connectionInfo, RestApiSet apiset)
        {
            return connectionInfo is not null &&
                   connectionInfo?.AuthenticationInfo is not null &&
                   apiset.AuthInfo is null;
        }

        private static bool AuthInfoDifferentFromConnectionInfo(RestApiConnectInfo connectionInfo, RestApiSet apiset)
        {
            // A connection without authentication compares as null here and therefore reports a
            // change.
            return apiset.AuthInfo.ApiSecuritySchemeType != connectionInfo?.AuthenticationInfo?.ApiSecuritySchemeType ||
                   apiset.AuthInfo.oAuthFlowObjectType != connectionInfo?.AuthenticationInfo?.oAuthFlowObjectType;
        }
        public static void ResetCredentials(RestApiSet SelectedPaneApiSet)
        {
            // Only secret values are cleared; scheme type, key location and flow type stay, so the
            // comparisons above are unaffected.
            if (SelectedPaneApiSet.AuthInfo != null)
            {
                SelectedPaneApiSet.AuthInfo.ClientId = null;
                SelectedPaneApiSet.AuthInfo.ClientSecret = null;
                SelectedPaneApiSet.AuthInfo.Password = null;
                SelectedPaneApiSet.AuthInfo.Username = null;
                SelectedPaneApiSet.AuthInfo.ApiKeyValue = null;
                SelectedPaneApiSet.AuthInfo.Token = null;
            }
        }

    }
}
