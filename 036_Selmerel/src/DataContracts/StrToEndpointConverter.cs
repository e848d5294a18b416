/*
 * Parses an XML string into an Endpoint through XmlConverter. A result of any other type fails on
 * the cast.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts
{
    public static class StrToEndpointConverter
    {
        public static Endpoint GetEndpoint(string str)
        {
            var endpoint = (Endpoint)XmlConverter.XmlToClassObject(str, typeof(Endpoint));
            return endpoint;
        }
    }
}
