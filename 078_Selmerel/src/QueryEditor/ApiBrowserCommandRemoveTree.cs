/*
 * Removes the current API tree from the browser and marks user options as needing to be saved. The
 * popup entry follows the browser's own report on whether removal applies.
 */
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using Selmerel.IDE;

namespace Selmerel.QueryEditor
{
    internal class ApiBrowserCommandRemoveTree : ApiBrowserCommandBase
    {
        public override bool PopupEnabled => ((ApiBrowsersControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("RESTApiBrowser")).IsRemoveTreeCommandApplicable;

        public ApiBrowserCommandRemoveTree()
        {
            Name = "RemoveApiTree";
            Descriptor = Localizable.Commands.ApiBrowserCommandRemoveTree;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.ApiRemove);
        }

        protected override void Perform()
        {
            // Looks the same "RESTApiBrowser" window up as the WPF browser control, as
            // PopupEnabled does.
            var apiBrowserControl = ((ApiBrowsersControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("RESTApiBrowser"));
            apiBrowserControl.RemoveCurrentApiTree();
            UserOptions.NeedsSaving = true;
        }
    }
}
