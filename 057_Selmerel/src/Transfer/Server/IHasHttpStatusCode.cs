/*
 * Internal contract for objects holding a settable HTTP status code.
 */
using System.Net;

namespace Selmerel.Transfer.Server
{
    internal interface IHasHttpStatusCode
    {
        HttpStatusCode HttpStatusCode { get; set; }
    }
}
