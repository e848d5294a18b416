/*
 * Tree node for one REST operation. Its image comes from the upper-cased HTTP method, its tooltip
 * is the full URL built from the base URL and resource path, and the operation itself is kept in
 * Tag.
 */
using Selmerel.Core;
using Selmerel.ServerManager;

namespace Selmerel.QueryEditor
{
    public class RestOperationNode : RestOperationNodeBase
    {
        public RestOperationNode(RestOperation restOperation, string baseUrl) : base(DecorateOperationNode.GetDescription(restOperation))
        {
            ImageKey = TreeImageManager.GetSyncMethodImage(restOperation.Method.ToUpper());
            ToolTip = DecorateOperationNode.GetCompleteUrl(baseUrl, restOperation.ResourcePath);
            Tag = restOperation;
        }
    }
}
