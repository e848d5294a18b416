/*
 * Rejects requests whose content type is not in the supported OpenAPI list, answering 415
 * Unsupported Media Type and logging an error on the request. An info entry is always logged
 * first.
 */
using System;
using System.Linq;
using System.Net;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer.REST;
using EndpointRequest = Selmerel.DataTransfer.REST.EndpointRequest;

namespace Selmerel.Transfer.Server
{
    internal class ContentTypeValidator : ValidatorBase
    {
        public ContentTypeValidator(ServerComponentApiEndpointManagerBase epManager) : base(epManager) { }

        public override EndpointResponse Validate(EndpointRequest request)
        {
            var response = new EndpointResponse();
            var result = false;

            AddInfo(request, Localizable.Strings.ValidatingMediaType);
            result = IsContentTypeSupported(request);

            if (result)
            {
                return response;
            }

            response = new EndpointResponse(HttpStatusCode.UnsupportedMediaType,
                new ErrorInfo(Localizable.Strings.MediaTypeUnSupported));

            AddError(request, Localizable.Strings.ContentTypeNotValid);

            return response;
        }

        private static bool IsContentTypeSupported(EndpointRequest reqContext)
        {
            var currentContentType = reqContext.RequestContentType;
            var supportedTypes = OpenApiSupportedContentTypes.ContentTypes;
            // A missing or empty content type passes. Otherwise the header passes when it contains
            // any supported type as an ordinal, case-sensitive substring. For example, if the list
            // held application/json, the header application/json; charset=utf-8 would pass but
            // Application/JSON would not.
            var isSupported = (string.IsNullOrEmpty(currentContentType) || supportedTypes.Any(currentContentType.Contains));

            return isSupported;
        }
    }
}
