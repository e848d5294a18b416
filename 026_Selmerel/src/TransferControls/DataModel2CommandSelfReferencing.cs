/*
 * Adds a self-referencing relationship to the one selected entity table. Both parent and child are
 * the selected action, and one relationship element is added for each primary key field of its
 * DbLayout. The document then assigns unique names before the view adds the reference. Both the
 * menu and the popup state come from ShouldBeEnabled.
 */
using Selmerel.WindowsControls;
using System;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public class DataModel2CommandSelfReferencing : DataModelGeneralCommandBase
    {
        public DataModel2CommandSelfReferencing()
        {
            Descriptor = Commands.DatamodelCommandSelfReferencing;
            MenuImage = ToolbarImage = IconManager.GetImage(Images.SelfIdentifuingRelationship);
            ShortcutKeys.Add(AKeys.Control | AKeys.Shift | AKeys.S);
        }

        public override bool PopupEnabled => ShouldBeEnabled();

        public override bool Enabled => PopupEnabled;

        protected override void Perform()
        {
            try
            {
                if (DataFlowView == null)
                {
                    return;
                }

                // Perform checks the single selection again and shows a message for any other
                // count, instead of returning silently.
                if (SelectedActions?.Length != 1)
                {
                    InfoBoxWPF.ShowError(Selmerel.Localization.Localizable.Messages.SelectSingleEntityForSelfRef.Text);
                    return;
                }

                var actionName = SelectedAction.Name;

                // Parent and child share the same name and unique id, which is what makes the
                // relationship self-referencing.
                var reference = new FlowDocumentItemRelationship
                {
                    ParentActionName = actionName,
                    ChildActionName = actionName,
                    ParentId = (IdRef)SelectedAction.UniqueId,
                    ChildId = (IdRef)SelectedAction.UniqueId
                };

                AddRelationshipElements(reference);

                ((DataModelDocument)DataFlowView.FlowDocument).AssignUniqueNames(reference);
                DataFlowView.AddSelfReference(reference);
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }

        /// <summary>
        /// The command is enabled only for one selected entity table that is not a date-time
        /// dimension or aggregate wizard. The table must also have at least one layout field, a
        /// primary key in its DbLayout, and an entity type outside the data-vault types.
        /// </summary>
        private bool ShouldBeEnabled()
        {
            if (SelectedActions?.Length != 1)
            {
                return false;
            }

            if (SelectedAction == null)
            {
                return false;
            }

            if (SelectedAction.ItemData is IDateTimeDimension or DataModelItemAggregateWizard)
            {
                return false;
            }

            if (!(SelectedAction.ItemData is DataModelItemDataEntityTable selectedAction))
            {
                return false;
            }

            var dbInfo = DataModelDocument.DbInfo;

            // A null DbInfo does not disable the command; only DbInfo that exists but is marked as
            // not set does.
            if (dbInfo != null && dbInfo.IsNotSet)
            {
                return false;
            }

            if (selectedAction.Layout.Fields.Count == 0)
            {
                return false;
            }

            if (!selectedAction.DbLayout.DbFields.Any(f => f.IsPrimaryKey))
            {
                return false;
            }

            if (Transfer.DataModelItemDataEntityTable.GetDataVaultEntityTypes().Contains(selectedAction.EntityType))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the parent side of each element is filled in. For example, a composite key of two
        /// fields produces two elements. If the selection is not an entity table, no elements are
        /// added.
        /// </summary>
        private void AddRelationshipElements(FlowDocumentItemRelationship relationship)
        {
            var entity = SelectedAction?.ItemData as DataModelItemDataEntityTable;

            if (entity != null)
            {
                foreach (var parentField in entity.DbLayout.PrimaryKeyFields)
                {
                    var element = new FlowDocumentRelationshipElement
                    {
                        ParentElementId = (IdRef)parentField.UniqueId,
                        ParentElement = parentField.Name
                    };
                    relationship.Elements.Add(element);
                }
            }
        }

    }
}
