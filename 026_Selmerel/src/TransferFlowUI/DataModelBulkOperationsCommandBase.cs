/*
 * Base class for the bulk changes commands. It sets a default category and descriptor, which
 * subclasses overwrite, and holds the control each command acts on.
 */
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI
{
    public class DataModelBulkOperationsCommandBase : DataModel2CommandBase
    {
        public DataModelBulkOperationsCommandBase()
        {
            Category = "Bulk Operations";
            Descriptor = Commands.BulkOperations;
        }

        private DataModelBulkChangesControlWPF _control;
        public DataModelBulkChangesControlWPF Control
        {
            get
            {
                // Reading this before the toolbar builder assigns a control throws instead of
                // returning null.
                if(_control == null)
                {
                    throw new BulkOperationException();
                }

                return _control;
            }

            set
            {
                _control = value;
            }
        }
    }
}
