/*
 * Preview variant of the no-op job manager. It reports PreviewJobManager as its component type and
 * answers every preview or visualize request with an empty result that carries the manager's
 * ErrorInfo.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    internal class ServerComponentNullPreviewJobManager : ServerComponentNullJobManager, IPreviewJobManager
    {
        public ServerComponentNullPreviewJobManager(IServerComponentHost host, ErrorInfo errorInfo = null)
            : base(host, errorInfo)
        {
        }

        protected override ServerComponentTypes ComponentType => ServerComponentTypes.PreviewJobManager;
        /// <summary>
        /// The request is ignored; only ErrorInfo is set on the response.
        /// </summary>
        public Response<PreviewResponse> GetPreviewData(PreviewDataRequest requestInfo)
        {
            return new Response<PreviewResponse>
            {
                ErrorInfo = ErrorInfo
            };
        }

        public Response<VisualizeResponse> GetVisualizeData(PreviewVisualizeRequest requestInfo)
        {
            return new Response<VisualizeResponse>
            {
                ErrorInfo = ErrorInfo
            };
        }
    }
}
