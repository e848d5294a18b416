/*
 * Extension helpers for the Postman conversion. They start the converter, look up baseUrl among
 * the collection variables and deduplicate paths. They also map HTTP methods, check parameters for
 * duplicates, pick a representative response and map collection auth, including the OAuth2 grant
 * type, to security schemes.
 */
using Selmerel.Core.RestApi;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    public static class PostmanCollectionExtensions
    {
        public static RestApiSet ToRestApiSet(this PostmanCollection postmanCollection)
        {
            return new PostmanCollectionConverter(postmanCollection).ConvertToRestApi();
        }

        public static string GetBaseUrl(this PostmanVariables[] variables)
        {
            // The key "baseUrl" is matched with JaldaLinContext.CaseInsensitiveStringComparison,
            // and OfType drops null entries. More than one match throws; no match returns null.
            IEnumerable<PostmanVariables> baseUrls = variables.OfType<PostmanVariables>().Where(v => string.Equals(v.key, "baseUrl", JaldaLinContext.CaseInsensitiveStringComparison));
            if (baseUrls.Count() > 1)
                throw new PostmanException(Strings.PostmanMultipleBaseUrls);
            return baseUrls.FirstOrDefault()?.value;
        }

        public static RestPath AddOrGet(this NamedObjectList<RestPath> paths, string name)
        {
            // Paths are matched by exact, case-sensitive Name; a new path uses the name as both
            // Name and UrlTemplate.
            var result = paths.FirstOrDefault(x => x.Name == name);
            if (result == null)
            {
                result = new RestPath { Name = name, UrlTemplate = name };
                paths.Add(result);
            }

            return result;
        }

        /// <summary>
        /// The lowercased method name picks a RestMethod description; anything unrecognised, such
        /// as "head" or "options", becomes GET.
        /// </summary>
        public static string GetRestMethod(this PostmanRequest request)
            => request.method.ToLower() switch
            {
                "post" => RestMethod.Post.GetDescription(),
                "delete" => RestMethod.Delete.GetDescription(),
                "put" => RestMethod.Put.GetDescription(),
                "patch" => RestMethod.Patch.GetDescription(),
                _ => RestMethod.Get.GetDescription()
            };

        /// <summary>
        /// Compares the name produced by MakeValidName together with the location, so the same key
        /// can appear once as a query parameter and once as a header.
        /// </summary>
        public static bool AlreadyExists(this RestParameterPropertiesList paramslist, PostmanParam prm, RestParameterLocationType locationType)
            => paramslist.Any(pr => pr.Name == prm.key.MakeValidName() && pr.ParameterType == locationType);

        /// <summary>
        /// Prefers the first 2xx response: codes [404, 201, 200] yield the 201. With no 2xx code
        /// the first response is used, and an empty array gives null.
        /// </summary>
        public static PostmanResponse GetOne(this PostmanResponse[] responses) =>
            responses.FirstOrDefault(rp => rp.code >= 200 && rp.code < 300) ??
            responses.FirstOrDefault();

        public static RestApiSecurity ToApiSetSecurity(this PostmanAuth auth)
        {
            RestApiSecurity security = new RestApiSecurity { Type = auth.GetSecurityType() };
            // Only OAuth2 schemes get flows; other types return with Flows unset.
            if (security.Type != ApiSecuritySchemeType.OAuth2)
                return security;

            var flow = GetFlowTypes(auth.oauth2);
            security.Flows = flow;
            return security;
        }

        private static List<OAuthFlowObject> GetFlowTypes(PostmanAuthDetails[] oauth2)
        {
            // Returns null, not an empty list, when there are no OAuth2 details.
            if (oauth2 == null || oauth2.Length == 0)
                return null;

            // Keys are lowercased before they are compared with grant_type; a missing entry leads
            // to Implicit below.
            var grant = oauth2.FirstOrDefault(x => x.key.ToLower() == PostmanConstants.PostmanGrantType);
            var flow = new List<OAuthFlowObject>(1)
            {
                new OAuthFlowObject { OAuthFlowObjectType = GetOAuthFlowObjectType(grant) }
            };
            return flow;
        }

        private static OAuthFlowObjectType GetOAuthFlowObjectType(PostmanAuthDetails grant)
        {
            // Missing or empty grant values default to Implicit, and so do unknown ones such as
            // "device_code".
            if (grant == null || string.IsNullOrEmpty(grant.value?.ToString()))
                return OAuthFlowObjectType.Implicit;

            return grant.value?.ToString().ToLower() switch
            {
                PostmanConstants.AuthImplicit => OAuthFlowObjectType.Implicit,

                PostmanConstants.AuthClientCred => OAuthFlowObjectType.client_credentials,

                PostmanConstants.AuthPassword => OAuthFlowObjectType.password,

                PostmanConstants.AuthCodePkce => OAuthFlowObjectType.authorization_code_PKCE,

                PostmanConstants.AuthCode => OAuthFlowObjectType.authorization_code,

                _ => OAuthFlowObjectType.Implicit
            };
        }
    }
}
