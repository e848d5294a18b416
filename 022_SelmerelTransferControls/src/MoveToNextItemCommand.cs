/*
 * Command that moves the selection of its attached CRUD editor to the next item; it is enabled, in
 * toolbar and popup alike, only when RuleEditor is set and reports CanMoveToNextItem.
 */
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    public class MoveToNextItemCommand : CustomCrudCommandBase
    {
        public MoveToNextItemCommand(string itemName)
        {
            var defaultDescriptor = Localizable.Commands.MoveToNextItemCommand;

            // Inside this initializer Descriptor still holds the value from before the assignment,
            // so its tooltip is kept as a prefix.
            Descriptor = new LocalizableCommand
            {
                MenuItemText = defaultDescriptor.MenuItemText + itemName,
                TooltipText = Descriptor.TooltipText + defaultDescriptor.TooltipText + itemName,
            };
            ToolbarImage = MenuImage = GetImage(Localizable.Images.right16);
        }

        public override bool Enabled
        {
            get
            {
                var ruleEditor = RuleEditor;
                if (ruleEditor == null)
                    return false;
                return ruleEditor.CanMoveToNextItem;
            }
        }

        public override bool PopupEnabled
        {
            get { return Enabled; }
        }

        protected override void Perform()
        {
            RuleEditor.MoveToNextItem();
        }
    }
}
