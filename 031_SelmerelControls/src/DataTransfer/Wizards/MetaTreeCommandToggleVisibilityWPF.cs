/*
 * Checkable tree command that shows or hides the builder control's tree. Its checked state reads
 * TreeVisible directly from the builder, so menu and toolbar always match the tree, and performing
 * it flips that flag.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls.DataTransfer.Wizards
{
    public class MetaTreeCommandToggleVisibilityWPF : MetaTreeCommandBaseWPF
    {
        public MetaTreeCommandToggleVisibilityWPF()
        {
            Descriptor = Localizable.Commands.MetaTreeCommandToggleVisibility;
            IsCheckable = true;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.TreeLayoutShow);
        }

        public override bool Checked => MetaObjectBuilderControl.TreeVisible;

        protected override void Perform()
        {
            MetaObjectBuilderControl.TreeVisible = !MetaObjectBuilderControl.TreeVisible;
        }
    }
}
