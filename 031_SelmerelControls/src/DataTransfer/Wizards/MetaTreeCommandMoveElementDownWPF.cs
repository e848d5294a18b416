/*
 * Tree command that moves the selected field one step down in the builder control; availability
 * comes only from the builder's CanMoveDown, and the base class's Enabled is not consulted.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls.DataTransfer.Wizards
{
    public class MetaTreeCommandMoveElementDownWPF : MetaTreeCommandBaseWPF
    {
        public MetaTreeCommandMoveElementDownWPF()
        {
            Descriptor = Localizable.Commands.MetaTreeCommandMoveElementDown;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.DownArrow16);
        }

        public override bool Enabled => MetaObjectBuilderControl.CanMoveDown();

        protected override void Perform()
        {
            MetaObjectBuilderControl.MoveFieldDown();
        }
    }
}
