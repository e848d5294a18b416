/*
 * Static helpers for dependency-browser tree nodes: tooltip text, text color, node key and the
 * waiting label.
 */
using Selmerel.DataContracts;
using Selmerel.Localization;
using System;
using System.Drawing;

namespace Selmerel.ServerManager
{
    public static class DepBrowserNodesHelper
    {
        public static string BaseUrl;

        internal static string TooltipOperationNode(EndpointDetailsDisplayObject detail)
        {
            return detail.GetFullUrl("");
        }

        internal static Color NodeForeColor(bool isDepEnable, bool isblack)
        {
            // isblack overrides the enabled flag. Otherwise, a disabled entry is shown in gray.
            if (isblack)
                return Color.Black;
            if (!isDepEnable)
                return Color.Gray;
            return Color.Black;
        }

        internal static string GetTreeNodeKey(bool viewMode, string Name)
        {
            // In view mode the key is the text before the first slash; for example, "orders/items"
            // gives "orders". A name without a slash is used whole.
            return viewMode ? Name.Split('/')[0] : Name;
        }

        internal static string GetWatingLabel(bool callFromRefresh)
        {
            return callFromRefresh ? Localizable.Strings.RefreshPleaseWaitDepBrowser : Localizable.Strings.LoadPleaseWaitDepBrowser;
        }
    }
}
