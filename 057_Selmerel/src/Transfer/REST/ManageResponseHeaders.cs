/*
 * Copies the fields of the output's referenced "Headers" record onto the HTTP response, adding one
 * header per meta element and using the element name as the header name.
 */
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.REST
{

    public class ManageResponseHeaders
    {
        private IDataObject _Output;

        public ManageResponseHeaders(IDataObject Output)
        {
            _Output = Output;
        }

        public void BuildeHeaders(EndpointRequest context)
        {
            var index = _Output.Meta.GetReferencedIndex("Headers");

            // A missing Headers reference (negative index) or a null record adds no headers.
            if (index < 0 || _Output.IsReferencedNull(index))
                return;

            var headers = _Output.GetReferenced(index);

            _Output.Meta.GetReferencedAt(index).Elements.OfType<MetaElement>().ForEach(element =>
            {
                var key = element.Name;

                // A field with no value yields a StringValues that wraps null.
                var values = new Microsoft.Extensions.Primitives.StringValues(headers.GetValueSafe(key)?.ToString());

                context.HttpContext.Response.Headers.Add(key, values);
            });
        }
    }
}
