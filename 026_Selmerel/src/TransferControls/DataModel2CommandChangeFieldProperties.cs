/*
 * Lets the user edit field properties in a dialog and applies them to every selected action of the
 * data model document. The command is disabled for dissected dimensions and for selections
 * containing an aggregate wizard item.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using System.Linq;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// This command is used to change the field properties of a table
    /// </summary>
    public class DataModel2CommandChangeFieldProperties : DataModelGeneralCommandBase
    {
        public DataModel2CommandChangeFieldProperties()
        {
            Descriptor = Localizable.Commands.DataModelChangeFieldProperties;
        }

        #region Overridden Properties

        public override bool Enabled
        {
            get { return base.Enabled && IsAggregateSelection() && !IsDissectedDimension; }
        }

        /// <summary>
        /// Despite its name, this returns true when the selection has no aggregate wizard item. A
        /// null selection also returns true; any aggregate wizard in the selection returns false.
        /// </summary>
        private bool IsAggregateSelection()
        {
            var selectedActions = SelectedActions;

            if (selectedActions == null)
            {
                return true;
            }

            return !selectedActions.Any(action => action.ItemData is DataModelItemAggregateWizard);
        }

        public override bool PopupEnabled
        {
            get { return Enabled; }
        }

        #endregion
        
        protected override void Perform()
        {
            // The form is given the document's DbInfo.
            var formChangeFieldProperties = new FormChangeFieldPropertiesWpf(DataModelDocument.DbInfo);

            // Only an explicit false result stops here.
            if (formChangeFieldProperties.ShowDialog() == false)
            {
                return;
            }

            // The properties chosen in the form are applied to all selected action names at once,
            // not only to the action the command was invoked on.
            DataModelDocument.ChangeFieldProperties(SelectedActionNames, formChangeFieldProperties.CurrentInstance);
        }
    }
}
