/*
 * Turns a CurlRequest into a path and an operation and adds them to the API set; a null request or
 * a null set makes it return without changes.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts.Rest_Api {
    public class RestApiSetCurl {
        public static void AddCurlRequest(CurlRequest request, RestApiSet restApiSet) {
            if (request == null || restApiSet == null) {
                return; // No request or no restApiSet to work with
            }
            var restApiPath = new RestPath();
            restApiPath.UrlTemplate = request.ResourceUrl;

            var restApiOperation = new RestOperation(0);
            restApiOperation.Method = request.HttpMethod;
            restApiOperation.Summary = request.Summary;
            restApiOperation.InputContentType = request.ContentType;
            restApiOperation.RestParameterPropertiesList = request.RestParameterProperties;
            restApiOperation.RequestMeta = request.RequestMeta;
            restApiOperation.InputRawContent = request.InputRawContent;
            // The input content type and the raw content type both come from the one request
            // ContentType.
            restApiOperation.InputRawContentType = request.ContentType;
            restApiOperation.GraphQLQuery = request.GraphQLQuery;
            
            // The summary doubles as the operation id, so requests with equal summaries get equal
            // ids.
            restApiOperation.OperationId = restApiOperation.Summary;

            // The operation keeps the same URL template as its path.
            restApiOperation.ResourcePath = restApiPath.UrlTemplate;

            restApiSet.AddNewOperation(restApiPath, restApiOperation, isUpdate: true);
        }
    }
}
