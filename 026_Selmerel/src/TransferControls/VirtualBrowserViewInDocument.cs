/*
 * Navigates the diagram to the item whose name matches the browser's selected node text. The popup
 * entry appears only when the command is enabled and the view's diagram document has a task whose
 * item name equals that text. A missing view or diagram document yields false rather than an
 * error.
 */
using System.Linq;
using Selmerel.BaseControls.Common;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class VirtualBrowserViewInDocument : VirtualModelCommandBase
    {
        public VirtualBrowserViewInDocument()
        {
            Descriptor = Commands.DatamodelBrowserCommandGoto;
        }

        public override bool PopupEnabled => Enabled && 
                                             DataModelView?.DiagramDocument?.Tasks.Any(
                                                 o =>
                                                 {
                                                     return o.Item.Name == BrowserBaseControl.SelectedNodeText;
                                                 }) == true;

        protected override void Perform()
        {
            DataModelView.GoToItem(BrowserBaseControl.SelectedNodeText);
        }
    }
}
