/*
 * Command that moves the selection of its attached CRUD editor to the previous item, enabled in
 * toolbar and popup only when RuleEditor is set and reports CanMoveToPreviousItem; performing it
 * calls MoveToPreviousItem.
 */
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    public class MoveToPreviousItemCommand : CustomCrudCommandBase
    {
        public MoveToPreviousItemCommand(string itemName)
        {
            var defaultDescriptor = Localizable.Commands.MoveToPreviousItemCommand;

            Descriptor = new LocalizableCommand
            {
                MenuItemText = defaultDescriptor.MenuItemText + itemName,
                TooltipText = Descriptor.TooltipText + defaultDescriptor.TooltipText + itemName,
            };
            ToolbarImage = MenuImage = GetImage(Localizable.Images.left16);
        }

        public override bool Enabled
        {
            get 
            {
                var ruleEditor = RuleEditor;
                if (ruleEditor == null)
                    return false;

                return ruleEditor.CanMoveToPreviousItem;
            }
        }

        public override bool PopupEnabled
        {
            get { return Enabled; }
        }

        /// <summary>
        /// RuleEditor must be set before Perform runs, as it is dereferenced without a null check.
        /// </summary>
        protected override void Perform()
        {
            RuleEditor.MoveToPreviousItem();
        }
    }
}
