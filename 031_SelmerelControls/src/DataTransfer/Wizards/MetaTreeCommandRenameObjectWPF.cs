/*
 * Tree command without a menu or toolbar image, labelled for renaming, and enabled whenever an
 * object is selected in the tree.
 */
using Selmerel.Localization;

namespace Selmerel.Controls.DataTransfer.Wizards
{
    public class MetaTreeCommandRenameObjectWPF : MetaTreeCommandBaseWPF
    {
        public MetaTreeCommandRenameObjectWPF()
        {
            Descriptor = Localizable.Commands.MetaTreeCommandRenameObject;
            MenuImage = ToolbarImage = null;
        }

        public override bool Enabled => IsObjectSelected;

        protected override void Perform()
        {
        }
    }
}
