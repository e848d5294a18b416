/*
 * Asks for a schema name in a dialog and applies it to every selected action of the data model
 * document. The dialog is prefilled with the schema of the current entity table.
 */
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// This command is used to change the database schema of a table
    /// </summary>
    public class DataModel2CommandChangeSchema : DataModelGeneralCommandBase
    {
        public DataModel2CommandChangeSchema()
        {
            Descriptor = Localizable.Commands.DataModelChangeSchema;
        }

        #region Ovveride Properties

        public override bool PopupEnabled
        {
            get { return Enabled; }
        }

        #endregion

        protected override void Perform()
        {
            var formChangeSchemaWpf = new FormChangeSchemaWpf();

            // If the current action is not an entity table, the prefilled schema is null.
            formChangeSchemaWpf.Schema = (Action.ItemData as DataModelItemDataEntityTable)?.TableInfo.Schema;
            formChangeSchemaWpf.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            formChangeSchemaWpf.ShowDialog();

            // This reads the dialog result after the modal dialog closes. A false result leaves
            // the schemas unchanged.
            if (!formChangeSchemaWpf.DialogResult.Value)
            {
                return;
            }

            // The schema is applied to all selected action names.
            DataModelDocument.ChangeSchema(SelectedActionNames, formChangeSchemaWpf.Schema);
        }
    }
}
