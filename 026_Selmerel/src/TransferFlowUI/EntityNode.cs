/*
 * Tree node for one data model entity, built either from a flow action in a document or from a
 * database meta object. The image and tooltip come from the action's item data when there is an
 * action, and from Table otherwise. Removal and renaming go through the document by node text. A
 * TransferException, or any error during a rename, is shown in an error box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.UserInterface;
using Selmerel.UserInterface.Interfaces;
using Selmerel.WindowsControls;
using Selmerel.IDE;

namespace Selmerel.TransferFlowUI
{
    public class EntityNode : BaseNode, IRemovableNode
    {
        /// <summary>
        /// The node text is the item's display name passed through FilePath.GetFileName.
        /// </summary>
        public EntityNode(DataModelDocumentBase document, FlowDocumentItemAction action)
            : base(FilePath.GetFileName(action.ItemData.DisplayName))
        {
            Document = document;
            Action = action;
            Renamable = true;
            UpdateToolTipText();
            AssignImages();
        }

        /// <summary>
        /// Action and Table stay null here, and AssignImages reads Table when Action is null, so
        /// one of them must be set before calling it.
        /// </summary>
        public EntityNode(DataModelDocumentBase document)
            : base("")
        {
            Document = document;
        }
        /// <summary>
        /// Document stays null here, so removal goes through Document and needs it set
        /// afterwards; the node is not renamable.
        /// </summary>
        public EntityNode(IDbDataModel document, IDbMetaObject metaObject)
            : base(FilePath.GetFileName(metaObject.Name))
        {
            Table = metaObject;
            Renamable = false;
            UpdateToolTipText();
            AssignImages();
        }
        public DataModelDocumentBase Document { get; set; }

        public FlowDocumentItemAction Action { get; set; }
        public IDbMetaObject Table { get; set; }

        public void HandleRemove()
        {
            try
            {
                // The node text is the entity name handed to the document, wrapped as a one-item
                // array.
                Document.RemoveEntityNode(new[] { Text });
            }
            catch (TransferException e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }

        public void HandleRemove(IEnumerable<string> actionNames)
        {
            try
            {
                Document.RemoveEntityNode(actionNames.ToArray());
            }
            catch (TransferException exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        public override void AssignImages()
        {
            if (Action != null)
            {
                // Entity tables map by entity and dimension type, while virtual entities and
                // generic mappings use their template name; any other item data leaves the image
                // key unchanged.
                if (Action.ItemData is DataModelItemDataEntityTable dataEntity)
                {
                    ImageKey = GetImageKeyFromEntityType(dataEntity.EntityType, dataEntity.DimensionType);
                }
                else if (Action.ItemData.TemplateType is FlowActionTemplateType.VirtualModelEntity
                         or FlowActionTemplateType.GenericMapping)
                {
                    ImageKey = Action.ActionTemplate.Name;
                }
            }
            else
            {
               ImageKey = GetImageKeyFromEntityType(Table.EntityType);
            }
        }

        public void UpdateToolTipText()
        {
            if (Action != null)
            {
                // When an action is set, only entity tables get a tooltip.
                if (Action.ItemData is DataModelItemDataEntityTable dataEntity)
                {
                    ToolTip = string.Format(Strings.NameP0TypeP1, dataEntity.Name, dataEntity.EntityType);
                }
            }
            else
            {
                ToolTip = string.Format(Strings.NameP0TypeP1, Table.Name, Table.EntityType);
            }

        }
        public override void HandleAfterEdit(RenameNodeEventArgs e)
        {
            if (e.CancelEdit || e.Label == null)
            {
                HeaderText = Name;
            }
            else
            {
                try
                {
                    // Passes the diagram view name of the selected data model window, or null when
                    // another kind of document is selected.
                    Document.ObjectRenamed(e.Label, Text, (IdeManager.Instance.SelectedDocument as DocumentWindowDataModelBaseWpf)?.DiagramView.Name);
                    // Sets Name, while the element node sets HeaderText after a rename.
                    Name = e.Label;
                }
                catch (Exception ex)
                {
                    // Marks the edit as cancelled when the document rejects the rename.
                    e.CancelEdit = true;
                    InfoBoxWPF.ShowError(ex);
                }
            }
        }
    }
}
