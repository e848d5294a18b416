/*
 * Shared base for request processors. It holds the endpoint manager and a host that subclasses
 * assign, and by default a processor is applicable and needs no initialization.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.REST;
using EndpointRequest = Selmerel.DataTransfer.REST.EndpointRequest;

namespace Selmerel.Transfer.Server
{
    internal abstract class RequestProcessorBase : IRequestProcessor
    {
        protected readonly ServerComponentApiEndpointManagerBase EndpointManager;

        protected RequestProcessorBase(ServerComponentApiEndpointManagerBase epManager)
        {
            EndpointManager = epManager;
        }

        protected IServerComponentHost Host { get; set; }
        /// <summary>
        /// Casts Host to TransferServer on each access, so it works only when Host is a
        /// TransferServer instance.
        /// </summary>
        protected IAuthorizationServer Auth => ((TransferServer)Host).Auth;

        public virtual bool IsApplicable => true;

        public virtual void Initialize() { }

        public abstract bool Process(EndpointRequest endpointRequest);
    }
}
