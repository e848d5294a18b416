/*
 * A checkable command that opens a dialog for adding row identifier fields to dimension entities.
 * It is enabled when every selected action is a dimension entity table, the document has a
 * database set, and the command is not on a dissected dimension.
 * DoesActionsContainAnyRowIdentifier scans the selected tables' layouts. Its result drives both
 * the menu check mark and the dialog's starting state. Once the dialog is accepted, its field
 * names and types go to the document's AddRowIdentifier for every selected action name.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Selmerel.TransferControls
{
    public partial class DataModel2CommandAddRowIdentifier : DataModelGeneralCommandBase
    {
        public DataModel2CommandAddRowIdentifier()
        {
            Descriptor = Localizable.Commands.DataModelAddRowIdentifier;
            // Makes the command show the state reported by Checked.
            IsCheckable = true;
        }

        /// <summary>
        /// A null selection is unchecked. Otherwise the command is checked as soon as any selected
        /// table has one of the four row identifier types.
        /// </summary>
        public override bool Checked => SelectedActions != null && DoesActionsContainAnyRowIdentifier().Any();

        public override bool PopupEnabled => Enabled;

        public override bool Enabled
        {
            get
            {
                if (Action == null && Actions == null)
                    return false;

                if (!CheckSelectedActionsAndTheirEntityTypes())
                    return false;

                if (DataModelDocument.DbInfo == null || DataModelDocument.DbInfo.IsNotSet == true)
                    return false;

                return !IsDissectedDimension;
            }
        }

        protected override void Perform()
        {
            // The result is materialized once, so the dialog flag and the preselected types come
            // from the same scan.
            List<ScdFieldType> definedRowIdentifiers = DoesActionsContainAnyRowIdentifier().ToList();

            var form = new FormAddRowIdentifierWpf
            {
                ActionContainsRowIdentifier = definedRowIdentifiers.Any(),
                SelectedScdFieldTypes = definedRowIdentifiers,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };

            form.ShowDialog();

            // A cancelled dialog leaves the document unchanged.
            if (form.DialogResult.Value == false)
                return;

            DataModelDocument.AddRowIdentifier(SelectedActionNames, form.FieldNames, form.SelectedScdFieldTypes);
        }

        /// <summary>
        /// Gives false for a null selection or for any item that is not a dimension entity table.
        /// Gives true for an empty selection, because the loop has nothing to reject.
        /// </summary>
        private bool CheckSelectedActionsAndTheirEntityTypes()
        {
            if (SelectedActions == null)
                return false;

            foreach (var act in SelectedActions)
            {
                if (!act.IsEntity || act.ItemData is not DataModelItemDataEntityTable entityTable)
                    return false;

                if (entityTable.EntityType != DataModelEntityType.Dimension)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The row identifier types (those the dialog offers; the modifier stores the current-record
        /// designator as WhetherActive) already on the selected entities' layouts.
        /// </summary>
        private IEnumerable<ScdFieldType> DoesActionsContainAnyRowIdentifier()
        {
            // Any other SCD field type on a layout is ignored. Distinct collapses repeats: two
            // tables that both carry VersionNumber yield one VersionNumber entry.
            var rowIdentifierTypes = new[] { ScdFieldType.WhetherActive, ScdFieldType.EffectiveDate, ScdFieldType.ExpirationDate, ScdFieldType.VersionNumber };

            return SelectedActions
                .Select(act => act.ItemData)
                .OfType<DataModelItemDataEntityTable>()
                .SelectMany(table => table.DbLayout.DbFields)
                .Select(field => field.ScdFieldType)
                .Where(rowIdentifierTypes.Contains)
                .Distinct();
        }
    }
}
