/*
 * Redirects the inherited DataModelBrowserGroupByType command to the VirtualModelBrowser dockable
 * window's inner control, null when that control is another type.
 */
using Selmerel.BaseControls.Common;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
    public class VirtualModelBrowserGroupByType : DataModelBrowserGroupByType
    {
        protected override ModelBrowserBaseControlWPF GetBrowserControl()
        {
            return IdeManager.Instance.GetDockableWindowInnerControl("VirtualModelBrowser") as ModelBrowserBaseControlWPF;
        }
    }
}
