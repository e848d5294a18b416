/*
 * Splits chosen attribute fields of one satellite into a new satellite. Perform lists the names of
 * the table's Attribute-type fields in a dialog. A RawVaultEntityCreator then builds the split
 * under the entered entity name and applies it, and the diagram is redrawn.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.DataVault;
using DataVaultModelBuilderOptions = Selmerel.Transfer.DataVault.DataVaultModelBuilderOptions;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Command to split a satellite.
    /// </summary>
    internal class DataModel2CommandSplitSatellite : DataModel2CommandBase
    {
        public DataModel2CommandSplitSatellite()
        {
            Descriptor = Localizable.Commands.DatamodelCommandSplitSatellite;
        }

        /// <summary>
        /// The direct cast throws when the selected item holds no entity table.
        /// </summary>
        private DataModelItemDataEntityTable SelectedItemData => (DataModelItemDataEntityTable)SelectedAction.ItemData;
        /// <summary>
        /// Exactly one selected action is required on top of the base rule.
        /// </summary>
        public override bool PopupEnabled => base.PopupEnabled && SelectedActions.Length == 1;

        protected override void Perform()
        {
            var elements = SelectedItemData.DbFields.Where(item => item.ScdFieldType == ScdFieldType.Attribute)
                                           .Select(item => item.Name).ToList();

            var form = new FormSplitSatelliteWpf
            {
                Elements = elements,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
            };

            form.ShowDialog();

            // Cancelling returns before any change is made.
            if (form.DialogResult.Value == false)
                return;

            elements = form.GetList();

            var options = new DataVaultModelBuilderOptions
            {
                SatelliteNameAddition = string.Empty
            };
            var creator = new RawVaultEntityCreator((DataModelDocument)Document, options, "Split Satellite");
            creator.SplitSatellite(SelectedItemData, elements, form.EntityName);
            // Apply runs only after SplitSatellite has been given the table, the chosen fields and
            // the new name.
            creator.Apply();

            DiagramViewDataModel.RefreshDiagram();
        }
    }
}
