/*
 * Command that deletes the current item of its attached CRUD editor, using the Remove image; it is
 * enabled only when RuleEditor is set and reports CanDeleteItem, which ValidationRulesControlWPF
 * grants when exactly one row is selected.
 */
using System.Collections.Generic;
using Selmerel.Localization;
using Application = System.Windows.Application;

namespace Selmerel.TransferControls
{
    public class RemoveItemCommand : CustomCrudCommandBase
    {
        public RemoveItemCommand(string itemName)
        {
            var defaultDescriptor = Localizable.Commands.RemoveItemCommand;

            // Menu text is the localized remove text followed by itemName; the tooltip also keeps
            // the previous Descriptor tooltip in front.
            Descriptor = new LocalizableCommand
            {
                MenuItemText = defaultDescriptor.MenuItemText + itemName,
                TooltipText = Descriptor.TooltipText + defaultDescriptor.TooltipText + itemName,
            };

            ToolbarImage = MenuImage = GetImage(Localizable.Images.Remove);
        }

        public override bool Enabled
        {
            get
            {
                var ruleEditor = RuleEditor;
                if (ruleEditor == null)
                    return false;
                return ruleEditor.CanDeleteItem;
            }
        }
        
        public override bool PopupEnabled
        {
            get { return Enabled; }
        }

        protected override void Perform()
        {
            RuleEditor.RemoveItem();
        }
    }
}
