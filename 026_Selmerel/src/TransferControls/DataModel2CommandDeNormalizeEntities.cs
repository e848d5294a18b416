/*
 * Merges two related entities of the data model into one. The pair comes either from one selected
 * relationship link or from exactly two selected entities. The command then checks which direction
 * the document allows the merge. It asks the user in a dialog for the non-key fields and a prefix,
 * and passes these to the document's Merge. Any exception raised on the way is caught and shown as
 * an error message.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using System.Linq;

namespace Selmerel.TransferControls;

public class DataModel2CommandDeNormalizeEntities : DataModelGeneralCommandBase
{
    public DataModel2CommandDeNormalizeEntities()
    {
        Descriptor = Localizable.Commands.DatamodelCommandDenormalizeEntities;

        var image = IconManager.GetImage(Localizable.Images.DenormalizeEntities);
        MenuImage = image;
        ToolbarImage = image;

        ShortcutKeys.Add(AKeys.N | AKeys.Control);
    }

    protected override void Perform()
    {
        try
        {
            // Without an open document there is nothing to merge, so the command silently does
            // nothing.
            if (DataModelDocument == null) return;
            var parent = "";
            var child = "";

            // A lone selected link supplies parent and child from its relationship. Otherwise the
            // first selected entity becomes the parent and the second the child, so the order of
            // selection matters.
            if (DiagramView.Selection.Count == 1 && DiagramView.Selection.Primary is DataModelLinkControl link)
            {
                parent = link.RelationshipConnector.ParentActionName;
                child = link.RelationshipConnector.ChildActionName;
            }
            else if (SelectedActions is { Length: 2 })
            {
                parent = SelectedActions[0].Name;
                child = SelectedActions[1].Name;
            }

            // Both names stay empty when neither selection shape matches, for example with three
            // selected entities, and the user is then asked to select two.
            if (string.IsNullOrEmpty(parent) || string.IsNullOrEmpty(child))
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.SelectTwoEntitiesToDeNormalize.Text);
                return;
            }

            // The parent-into-child direction is tried first and the reversed pair second. The
            // entity whose fields are offered in the dialog is always the first argument of the
            // CanMerge that succeeded.
            if (DataModelDocument.CanMerge(parent, child))
            {
                // Primary key fields are left out, so only the names of the remaining fields are
                // offered for copying.
                var entityAToBeMerged =
                ((DataModelItemDataEntityTable)DataModel.Actions[parent].ItemData)
                                .Layout.Fields.ToArray()
                                .Where(bf => !bf.IsPrimaryKey)
                                .Select(bf => bf.Name)
                                .ToList();

                var form = new FormSelectElementToDenormalizeWpf(parent)
                {
                    Elements = entityAToBeMerged,
                };
                form.ShowDialog();

                // Unless the dialog reports a true result, the model is left unchanged.
                if (!form.DialogResult.Value)
                {
                    return;
                }

                var list = form.GetList();
                var prefix = form.Prefix;
                DataModelDocument.Merge(parent, child, prefix, list);
            }
            else if (DataModelDocument.CanMerge(child, parent))
            {
                var entityAToBeMerged =
                 ((DataModelItemDataEntityTable)DataModel.Actions[child].ItemData)
                                .Layout.Fields.ToArray()
                                .Where(bf => !bf.IsPrimaryKey)
                                .Select(bf => bf.Name)
                                .ToList();
                var form = new FormSelectElementToDenormalizeWpf(child)
                {
                    Elements = entityAToBeMerged,
                };
                form.ShowDialog();

                if (!form.DialogResult.Value)
                {
                    return;
                }

                var list = form.GetList();
                var prefix = form.Prefix;
                DataModelDocument.Merge(child, parent, prefix, list);
            }
            else
            {
                // When neither direction can merge, the message shown depends on whether the first
                // selected entity has more than one child table.
                var entityTable = (DataModelItemDataEntityTable)SelectedActions[0].ItemData;
                InfoBoxWPF.ShowMessage(DataModelDocument.GetChildEntityTables(entityTable).Count() > 1 ? Localizable.Messages.ToDenormalizeEntitiesParentEntityShouldHaveOnlyOneChildEntity.Text
                    : Localizable.Messages.ToNormalizeEntitiesParentAndChildShouldHaveOnlyOneRelationship.Text);
            }
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }
}
