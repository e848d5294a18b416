/*
 * Tree command that rebuilds the item data layout on the builder control, enabled while the
 * builder reports that the layout can be refreshed.
 */
using System.Windows;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls.DataTransfer.Wizards
{
    public class MetaTreeCommandRefreshLayoutWPF : MetaTreeCommandBaseWPF
    {
        public MetaTreeCommandRefreshLayoutWPF()
        {
            Name = "RefreshLayout";
            Descriptor = Localizable.Commands.MetaTreeCommandRefreshLayout;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Refresh16);
        }

        public override bool Enabled => MetaObjectBuilderControl.CanRefreshLayout;

        protected override void Perform()
        {
            // A refresh can discard manual layout edits, so any answer other than Yes leaves the
            // layout untouched.
            var result = InfoBoxWPF.ShowYesNo(Localizable.Messages.YoumaylosesomeoftheChangesyoumadetothelayoutWouldyouliketoproceed.Text);

            if (result == MessageBoxResult.Yes)
            {
                MetaObjectBuilderControl.RefreshItemDataLayout();
            }
        }
    }
}
