/*
 * Sets the normal color of a map link from the map's type and its node's data, then refreshes the
 * link so the color is applied.
 */
using Selmerel.Transfer;
using Selmerel.TransferControls;
using System;
using System.Linq;
using System.Windows.Media;

namespace Selmerel.TransferFlowUI.DiagramWPF
{
    class MapColorHandler
    {
        internal static void HandleMapColor(FlowDocumentItemMap map, BaseLinkData mapData, BaseNodeData data)
        {
            
            // With null node data the color is left as it was, but the link is still refreshed.
            if (data != null)
            {
                var n = data;
                var l = mapData;

                switch (map.MapLinkType)
                {
                    case MapType.DenormalizedMap:
                        // Uses a darker shade of the node header. The cast requires HeaderColor to
                        // be a SolidColorBrush and throws InvalidCastException for any other brush
                        // type.
                        l.NormalColor = new SolidColorBrush(FlowColors.GenerateDarkerColor(   ((SolidColorBrush)n.HeaderColor).Color     ));
                        break;
                    case MapType.RuleMap:
                        l.NormalColor = GetAnchorColor();
                        break;
                    default:
                        // Takes the first color of the pair computed for the node's item, passing
                        // "Dark" when the dark theme is active and an empty string otherwise.
                        l.NormalColor = new SolidColorBrush(DocumentNodeColorHelper.GetColors(n.Item, DocumentNodeColorHelper.IsDark ? "Dark" : string.Empty).Item1);
                        break;
                }
            }

            mapData.Refresh();
        }
        /// <summary>
        /// Prefers the application resource. If that resource exists but is not a Brush, the as
        /// cast returns null.
        /// </summary>
        private static Brush GetAnchorColor()
        {
            if (System.Windows.Application.Current.Resources.Contains("APIAnchorNodeColor"))
            {
                return System.Windows.Application.Current.Resources["APIAnchorNodeColor"] as Brush;
            }

            return new SolidColorBrush(FlowColors.GenerateDarkerColor(FlowColors.GrayBG));
        }
    }
}
