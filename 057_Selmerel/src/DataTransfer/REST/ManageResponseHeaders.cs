/*
 * Copies the "Headers" section of an output record into the HTTP response headers. It then adds a
 * Version header taken from the endpoint's API version, or "v1" when no version is set.
 */
using Selmerel.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using System.Dynamic;
using System.Linq;

namespace Selmerel.DataTransfer.REST
{
    public class ManageResponseHeaders
    {
        private readonly IDataObject _Output;

        public ManageResponseHeaders(IDataObject Output)
        {
            _Output = Output;
        }

        public void BuildeHeaders(EndpointRequest context)
        {
            var index = _Output.Meta.GetReferencedIndex("Headers");

            // When the record has no Headers section, or that section is null, the method returns
            // before anything is written, and the Version header is skipped as well.
            if (index < 0 || _Output.IsReferencedNull(index))
                return;           

            var headers = _Output.GetReferenced(index);
            _Output.Meta.GetReferencedAt(index).Elements.OfType<MetaElement>().ForEach(element =>
            {
                string name = element.Name;

                // A missing or null value becomes a null string, so the header is still added
                // under its element name.
                var result = headers.GetValueSafe(name);
                var getValue = result?.ToString();

                var Values = new StringValues(getValue);
                context.SerializableHttpContext.Response.Headers.Add(name, Values);
            });

            AppendVersionHeader(context);
        }

        private void AppendVersionHeader(EndpointRequest endpointRequest)
        {
            var apiEpVersion = endpointRequest.EndpointInfo?.Endpoint.ApiEpVersion?.Version ?? "v1";
            endpointRequest.SerializableHttpContext?.Response.Headers.Add("Version", apiEpVersion);
        }
    }
}
