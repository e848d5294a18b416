/*
 * Removes a field from a REST request's input layout. Removals reported on the inbound side and on
 * the outbound side share one path, which edits the input layout and then signals that it changed.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST
{
    public class RestRequestLayoutHandler : RestPublishingLayoutHandler
    {
        public RestRequestLayoutHandler(IRestPublishingLayout itemData) : base(itemData)
        {

        }

        protected override void RemoveFromInbound(string elementPath, bool isObject)
        {
            RemoveFromInboundOutbound(elementPath, isObject);
        }
        protected override void RemoveFromOutbound(string elementPath, bool isObject)
        {
            RemoveFromInboundOutbound(elementPath, isObject);
        }

        private void RemoveFromInboundOutbound(string elementPath, bool isObject)
        {
            var purePath = RemoveParentNodesForLayout(elementPath);

            if (string.IsNullOrEmpty(purePath))
                return;

            var ppath = new ObjectPath(purePath);

            // Only object paths of more than two nodes are removed as whole objects. Shorter
            // object paths are removed as elements.
            if (isObject && ppath.Nodes.Count > 2)
                ItemData.InputLayout.Meta.RemoveObject(purePath);
            else
                ItemData.InputLayout.Meta.RemoveElement(purePath);

            AfterInputLayoutChanged();
        }
    }
}
