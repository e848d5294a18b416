/*
 * Looks up the REST API connection details for a shared connection text through the runtime
 * context's shared connection manager.
 */
using Selmerel.Transfer;
using Selmerel.Core;

namespace Selmerel.DataTransfer
{
    public class CloudActionExtractor
    {
        public static RestApiConnectInfo GetCloudAction(IFlowRuntimeContext context, string sharedConnectionText)
        {
            return context.SharedConnectionManager.GetApiConnectInfo(sharedConnectionText);
        }
    }

}
