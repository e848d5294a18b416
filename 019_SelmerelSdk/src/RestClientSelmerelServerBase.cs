/*
 * Gives REST clients for the server an IsAlive flag and marks them as remote, passing JSON headers
 * to RestClientBase.
 */
using Selmerel.Core;

namespace Selmerel.Sdk
{
    public class RestClientSelmerelServerBase : RestClientBase
    {
        public RestClientSelmerelServerBase(string serverUri, string serviceUri, int timeout, bool compressed)
            : base(serverUri, serviceUri, timeout, HttpHeaderTypes.JsonFormat)
        {
        }

        public bool IsAlive { get; set; }
        public bool IsRemote => true;
    }
}
