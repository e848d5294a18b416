/*
 * Resolves port ids to visual elements for a GoXam node by using the node data's PortCache. In the
 * Overview diagram, ids get an "overview" prefix. Mapping ports whose row reports top or bottom
 * are redirected to the node's Key or Key+"Header" port. An unresolved mapping port falls back to
 * its nearest collapsed ancestor, and anything left unresolved returns the node control itself.
 */
using System.Windows;
using Selmerel.Transfer.Server.DiagramWPF;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;
using Northwoods.GoXam;

namespace Selmerel.TransferFlowUI
{
    public class SelmerelNode : Northwoods.GoXam.Node
    {
        public override FrameworkElement FindPort(string portid, bool from)
        {
            // A null or empty id is handed straight to GoXam's default lookup.
            if (string.IsNullOrEmpty(portid))
                return base.FindPort(portid, from);

            // In the overview diagram, cache keys carry an "overview" prefix.
            // TryGetVisiblePortFromCache strips that prefix before checking the element's port id.
            var prefix = Diagram is Overview ? "overview" : string.Empty;
            var portIdWithPrefix = prefix + portid;

            // A cached element is only used as it is if it is currently loaded in the visual tree.
            if (TryGetVisiblePortFromCache(portIdWithPrefix, out var cached) && cached != null && cached.IsLoaded)
                return cached;

            var node = FrameworkElementExtensionMethods.FindFirstVisualChild<BaseNodeControl>(this);
            // The result is null for ids not ending in "Map" or when no node control is found.
            // Otherwise it is the control's IsNodeTopOrBottom answer for the row.
            bool? isBelowVisibleArea = IsPortBelowVisibleArea(node, portIdWithPrefix);

            if (Data is BaseNodeData nodeData)
            {
                // true redirects to nodeData.Key and false to nodeData.Key + "Header". null keeps
                // the original id, so only mapping ports are redirected.
                portid = isBelowVisibleArea.HasValue
                    ? isBelowVisibleArea.Value ? nodeData.Key : nodeData.Key + "Header"
                    : portid;
            }

            if (TryGetVisiblePortFromCache(prefix + portid, out var finalPort))
                return finalPort;

            // Fallback for mappable ports
            if (portid.EndsWith("Map", System.StringComparison.Ordinal))
            {
                // The climb starts from the original prefixed id, not the redirected one.
                var topMost = FindTopMostMappablePort(portIdWithPrefix);
                if (topMost != null)
                    return topMost;
            }

            return node;
        }

        private FrameworkElement FindTopMostMappablePort(string portId)
        {
            string parentId = portId;
            bool isInput = portId.EndsWith("InMap");
            FrameworkElement port;

            while (true)
            {
                // For "A.B.CInMap" the loop checks "A.BInMap" and then "AInMap". "A" has no dot,
                // so the next parent is empty and the method returns null.
                parentId = FindParentPortId(parentId);

                if (string.IsNullOrWhiteSpace(parentId))
                    return null;

                // An ancestor is accepted only if its tree item is collapsed. Expanded ancestors
                // are skipped and the climb continues.
                if (TryGetVisiblePortFromCache(parentId + (isInput ? "InMap" : "OutMap"), out port)
                    && port?.DataContext is TreeItem treeItem && treeItem.IsExpanded == false)
                    break;
            }

            return port;
        }


        private bool? IsPortBelowVisibleArea(BaseNodeControl node, string portId)
        {
            if (portId.EndsWith("Map"))
            {
                var isInPort = portId.EndsWith("InMap");
                // The suffix is cut off to get the row name, so "A.BOutMap" becomes "A.B".
                var nodeName = portId.Substring(0, portId.LastIndexOf(isInPort ? "InMap" : "OutMap", System.StringComparison.Ordinal));

                return node?.IsNodeTopOrBottom(nodeName);
            }
            return null;
        }

        private string FindParentPortId(string portId)
        {
            var lastDotIndex = portId.LastIndexOf('.');
            // A dot at index 0 or no dot at all yields an empty parent, which ends the climb.
            return lastDotIndex > 0 ? portId.Substring(0, lastDotIndex) : string.Empty;
        }

        private bool TryGetVisiblePortFromCache(string portId, out FrameworkElement port)
        {
            if (portId == null)
            {
                port = null;
                return false;
            }

            var matchWith = portId;

            if (matchWith.StartsWith("overview"))
                matchWith = matchWith.Substring("overview".Length);

            if ((Data as BaseNodeData)?.PortCache?.TryGetValue(portId, out port) == true && port != null)
            {
                // An entry is accepted only while the element's GoXam port id still equals the
                // unprefixed id, so a cache entry now on a different port is ignored.
                if (GetPortId(port) == matchWith)
                    return true;
            }

            port = null;
            return false;
        }
    }
}
