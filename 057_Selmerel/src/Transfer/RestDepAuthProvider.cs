/*
 * Exposes the authorization server of the transfer server it wraps.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    public class RestDepAuthProvider
    {
        public readonly TransferServer TransferServer;

        public IAuthorizationServer Auth => TransferServer.Auth;

        public RestDepAuthProvider(TransferServer transferServer)
        {
            TransferServer = transferServer;
        }

        /// <summary>
        /// Has no body, so calling it changes nothing.
        /// </summary>
        public void Load() { }
    }
}
