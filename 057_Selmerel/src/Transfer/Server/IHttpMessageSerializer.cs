/*
 * Serialises HTTP request and response messages to byte arrays and rebuilds them from AuthLogData;
 * the two deserialisers carry different names because C# overloads cannot differ by return type
 * alone.
 */
using System.Net.Http;
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public interface IHttpMessageSerializer
{
    byte[] Serialize(HttpRequestMessage requestMessage);
    byte[] Serialize(HttpResponseMessage responseMessage);
    HttpResponseMessage DeSerializeResponse(AuthLogData serializedResponseByteArray);
    HttpRequestMessage DeSerializeRequest(AuthLogData serializedRequestByteArray);
}
