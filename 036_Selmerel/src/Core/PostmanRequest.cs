/*
 * Postman request model plus helpers that feed the REST operation built from it. Name and Resource
 * are assigned during conversion: Resource by PostmanVariablesResolver and Name from the item's
 * name. GetContentType, GetBody and GetParams derive the content type, a body description from raw
 * JSON, and the parameter list from the resolved resource, query and headers.
 */
using Selmerel.Core.RestApi;
using Newtonsoft.Json;

namespace Selmerel.Core
{
    public class PostmanRequest
    {
        public string Name { get; set; }
        public PostmanRequestUrl url { get; set; }
        public string method { get; set; }
        public string description { get; set; }
        public PostmanHeaderParams[] header { get; set; }
        public PostmanRequestBody body { get; set; }
        public string Resource { get; set; }

        public string GetContentType()
        {
            // The header key must match "Content-Type" exactly, so "content-type" is not found. No
            // headers or no match default to application/json.
            var contentTypeHeader = header?
                .FirstOrDefault(x => x.key == "Content-Type");

            return contentTypeHeader != null ? contentTypeHeader.value : "application/json";
        }

        internal MetaObject GetBody(string contentType)
        {
            // A body is described only for application/json content whose raw text is non-empty
            // and accepted by JsonValidator; anything else gives null.
            if (CannotBuildBody(contentType) || !JsonValidator.ValidateJson(body.raw).IsValid)
                return null;

            JsonTextMetaBuilder builder = new(body.raw, "Body", false, false);
            return builder.Build();
        }

        private bool CannotBuildBody(string contentType) => contentType != "application/json" || body == null || string.IsNullOrEmpty(body.raw);

        internal RestParameterPropertiesList GetParams()
        {
            var paramslist = new RestParameterPropertiesList();
            // URL parameters parsed from the resolved Resource are added first, so a later query
            // or header with the same valid name and location is skipped by AlreadyExists.
            paramslist.AddRange(RestApiHelper.GetUrlParametersFromApiResourcePath(string.Empty, Resource));

            // Query parameters are added before headers. Each becomes a string parameter named by
            // MakeValidName, with the original key kept in ParameterKey.
            url?.query?.ForEach(param => build(param, RestParameterLocationType.Query));

            header?.ForEach(param => build(param, RestParameterLocationType.Header));

            void build(PostmanParam prm, RestParameterLocationType locationType)
            {
                // The Content-Type header is left out because GetContentType reads it separately.
                // A duplicate by valid name and location is dropped, keeping the first.
                if (IsContentTypeHeader(prm, locationType) || paramslist.AlreadyExists(prm, locationType))
                    return;

                RestParameterProperties param = new RestParameterProperties
                {
                    Name = prm.key.MakeValidName(),
                    ParameterKey = prm.key,
                    Value = prm.value,
                    ParameterType = locationType,
                    DataType = DataType.String
                };
                paramslist.Add(param);
            }

            return paramslist;
        }

        private static bool IsContentTypeHeader(PostmanParam prm, RestParameterLocationType locationType) => prm.key == "Content-Type" && locationType == RestParameterLocationType.Header;
    }
}
