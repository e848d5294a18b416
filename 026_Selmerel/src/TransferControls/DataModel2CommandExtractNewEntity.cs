/*
 * Moves chosen fields of one entity table into a new entity. Perform offers the table's
 * non-system-generated field names in a dialog. It then passes the user's picks, the new entity
 * name, the source action name and the foreign-key flag to the document's ExtractElements, merges
 * the top two undo transactions and redraws the diagram.
 */
using System.Linq;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.Core;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Command to extract selected fields to a new table.
    /// </summary>
    internal class DataModel2CommandExtractNewEntity : DataModel2CommandBase
    {
        public DataModel2CommandExtractNewEntity()
        {
            Descriptor = Localizable.Commands.DatamodelCommandExtractNewEntity;
        }

        /// <summary>
        /// Null when nothing is selected or the item is not an entity table.
        /// </summary>
        private DataModelItemDataEntityTable SelectedItemData => SelectedAction?.ItemData as DataModelItemDataEntityTable;
        /// <summary>
        /// Needs exactly one selected action that holds an entity table of an allowed type.
        /// </summary>
        public override bool Enabled => PopupEnabled && SelectedActions.Length == 1
            && SelectedItemData is not null && IsExtractionAllowedForEntity();

        private bool IsExtractionAllowedForEntity()
        {
            var entityType = SelectedItemData?.EntityType;

            // A null entity type passes every test, but Enabled has already required a non-null
            // table.
            return entityType != DataModelEntityType.PointInTime
                && entityType != DataModelEntityType.Aggregate
                && entityType != DataModelEntityType.DvLink
                && entityType != DataModelEntityType.DvHub
                && entityType != DataModelEntityType.DvSatellite;
        }

        protected override void Perform()
        {
            var elements = SelectedItemData.Layout.Fields
                .Cast<DbLayoutField>()
                .Where(item => !item.IsSystemGenerated)
                .Select(item => item.Name).ToList();

            var form = new FormEntityNameAndSelectFieldsWpf
            {
                Elements = elements,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
            };

            form.ShowDialog();

            // Cancelling returns before the model is touched.
            if (form.DialogResult.Value == false)
                return;

            elements = form.GetList();

            ((DataModelDocument)Document).ExtractElements(elements, form.EntityName, SelectedAction.Name, form.DeleteForeignKey);
            // The two topmost undo transactions are merged into one, so a single undo step takes
            // both back.
            DataModelView.DiagramDocument.FlowDocument.UndoManager.MergeTopTransactions(2);
            DiagramViewDataModel.RefreshDiagram();
        }
    }
}
