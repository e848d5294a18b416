/*
 * Edits the fields of one selected entity in a modal form. The command is enabled for exactly one
 * selected entity that is neither a date-time dimension nor an aggregate wizard. Perform edits a
 * clone and writes it back with DataModelDocument.Update unless the dialog returns false. The
 * ActionName setter selects Action by name only when the document contains that name.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System;
using Selmerel.DataTransfer;
using Selmerel.Transfer.DataModel;
using System.Linq;
using System.Windows;
using Selmerel.DataTransfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class DataModel2EditElements : DataModelGeneralCommandBase
    {
        public override bool Enabled
        {
            get
            {
                if(SelectedActions?.Length != 1)
                {
                    return false;
                }

                if (SelectedAction?.ItemData is IDateTimeDimension)
                {
                    return false;
                }

                return SelectedAction?.IsEntity == true && SelectedAction.ItemData is not DataModelItemAggregateWizard;
            }
        }

        public string ActionName
        {
            set
            {
                // Unknown or null names leave Action unchanged.
                if (value != null && DataModelDocument != null && DataModelDocument.Actions.Contains(value))
                {
                    Action = DataModelDocument.Actions[value];
                }
            }
        }

        public DataModel2EditElements()
        {
            Descriptor = Commands.DatamodelEditElements;
        }

        protected override void Perform()
        {
            // The form edits the clone, so closing it with false leaves the document's action
            // untouched.
            var action = Action.Clone();

            var baseField = (DataModelItemDataEntityTable)action.ItemData;

            var form = new FormModifyElementWpf()
            {
                ItemData = baseField,
                Title = Strings.ModifyingElementsFor + Action.Name,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };

            var result = form.ShowDialog();

            // Only an explicit false stops the update; a null dialog result is treated as
            // accepted.
            if (result != null && !(bool)result)
            {
                return;
            }

            DataModelDocument?.Update(action);
        }
    }
}
