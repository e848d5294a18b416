/*
 * Copies a combo box's selected enum value into the RowIdentifier of the base class's context, and
 * resets the combo box to its first entry.
 */
using System.Windows.Controls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public class ModifySelectedRowIdentifierTypeControlWpf: BaseModificationControlWPF
    {
        private Label _label;
        private EnumComboBoxWPF _typeComboBox;
        public override void Reset()
        {
            base.Reset();
            _typeComboBox.SelectedIndex = 0;
        }

        public override BulkOperationContext GetBulkOperationContext()
        {
            var context = base.GetBulkOperationContext();
            // The boxed enum value is unboxed straight to RowIdentifier.
            context.RowIdentifier = (RowIdentifier)_typeComboBox.CurrentEnumValue;
            return context;
        }
    }
}
