/*
 * Tree command that moves the selected field one step up in the builder control; availability
 * comes only from the builder's CanMoveUp, and the base class's Enabled is not consulted.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls.DataTransfer.Wizards
{
    public class MetaTreeCommandMoveElementUpWPF : MetaTreeCommandBaseWPF
    {
        public MetaTreeCommandMoveElementUpWPF()
        {
            Descriptor = Localizable.Commands.MetaTreeCommandMoveElementUp;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.UpArrow16);
        }

        public override bool Enabled => MetaObjectBuilderControl.CanMoveUp();

        protected override void Perform()
        {
            MetaObjectBuilderControl.MoveFieldUp();
        }
    }
}
