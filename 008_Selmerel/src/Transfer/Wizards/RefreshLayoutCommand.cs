/*
 * Rebuilds the page's layout after the user confirms that changes may be lost. The command is
 * enabled only when the base allows it and the page reports that it can refresh.
 */
using System.Windows.Forms;

using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
    public class RefreshLayoutCommand : PageLayoutCommand
    {
        public RefreshLayoutCommand()
        {
            Name = "RefreshLayout";
            Descriptor = Localizable.Commands.RefreshLayoutCommand;
            
            ToolbarImage = MenuImage = WindowsControls.IconManager.GetImage(
                                          Localizable.Images.Refresh16);
        }
                
        public override bool Enabled => base.Enabled && LayoutPage.CanRefresh;
        
        protected override void Perform()
        {
            var message = Localizable.Messages.YoumaylosesomeoftheChangesyoumadetothelayoutWouldyouliketoproceed.Text;
            var windowTitle = Localizable.Strings.Layout;
            // Only Yes triggers the rebuild; No closes the box and leaves the layout as it is.
            bool isRebuildLayoutConfirmed = MessageBox.Show(message, windowTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
            if (isRebuildLayoutConfirmed)
            {
                LayoutPage.RebuildLayout();
            }
        }
    }
}
