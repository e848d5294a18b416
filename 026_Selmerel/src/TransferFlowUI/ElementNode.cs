/*
 * Tree node for one field of a data model entity, used to show, remove and rename that field. The
 * main constructor links the node to a document and a flow action, sets rename rights from the
 * foreign key flag, and then builds the tooltip and the image. Removal and renaming go through the
 * document, keyed by the action name and the node text. A TransferException, or any error during a
 * rename, is shown in an error box instead of propagating.
 */
using System;
using System.Collections.Generic;
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface;
using Selmerel.UserInterface.Interfaces;
using Selmerel.WindowsControls;
using Selmerel.IDE;

namespace Selmerel.TransferFlowUI
{
    public class ElementNode : BaseNode, IRemovableNode
    {
        /// <summary>
        /// Field must be a DbLayoutField, because the cast for Renamable throws otherwise; foreign
        /// key fields cannot be renamed.
        /// </summary>
        public ElementNode(DataModelDocumentBase document, FlowDocumentItemAction action, IMetaElementWithKey field)
            : base(field.Name)
        {
            Document = document;
            Action = action;
            // Table is null when the action's item data is not a DataflowItemDataWithLayout.
            Table = action.ItemData as DataflowItemDataWithLayout;
            Field = field;
            Renamable = !((DbLayoutField)Field).IsForeignKey;
            UpdateToolTipText();
            AssignImages();
        }

        public ElementNode(DataModelDocumentBase document)
            : base("")
        {
            Document = document;
        }

        /// <summary>
        /// Only Field is stored here, so Document and Action stay null and must be set before
        /// removing or renaming through this node.
        /// </summary>
        public ElementNode(IDbDataModel document, IDbMetaObject action, IMetaElementWithKey field)
            : base(field.Name)
        {
            Field = field;
            Renamable = !((DbLayoutField)Field).IsForeignKey;
            UpdateToolTipText();
            AssignImages();
        }

        public DataModelDocumentBase Document { get; set; }
        public FlowDocumentItemAction Action { get; set; }
        public DataflowItemDataWithLayout Table { get; set; }
        public IMetaElementWithKey Field { get; set; }

        public void HandleRemove()
        {
            try
            {
                // The path joins the action name and the field text through a localized format,
                // and the item data decides whether that element may be removed.
                var elementPath = string.Format(Strings.ElementPathP0P1, Action.Name, Text);
                if (Action.ItemData.CanAddRemoveElement(elementPath))
                {
                    Document.RemoveElement(elementPath);
                }
            }
            catch (TransferException exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        public void HandleRemove(IEnumerable<string> elementNames)
        {
            try
            {
                // Removes all the given names in one call, with no check for each element, unlike
                // the single remove above.
                Document.RemoveElements(elementNames);
            }
            catch (TransferException exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        public override void AssignImages()
        {
            // The checks run in order: a field that is both kinds of key shows
            // PrimaryAndForeignKey, then a primary key, then a foreign key; otherwise the data
            // type's name is the key, and Unknown shows as String.
            if (Field is DbLayoutField field && field.IsPrimaryKey && field.IsForeignKey)
            {
                ImageKey = "PrimaryAndForeignKey";
            }
            else if (Field.IsPrimaryKey)
            {
                ImageKey = "PrimaryKey";
            }
            else if (Field is DbLayoutField f && f.IsForeignKey)
            {
                ImageKey = "ForeignKey";
            }
            else if (Field.DataType == DataType.Unknown)
            {
                ImageKey = "String";
            }
            else
            {
                ImageKey = Field.DataType.ToString();
            }
        }

        public void UpdateToolTipText()
        {
            ToolTip = string.Format(Strings.NameP0TypeP1, Field.Name, Field.DataType.ToString());
        }
        public override void HandleAfterEdit(RenameNodeEventArgs e)
        {
            // A cancelled or empty edit restores the header from Name and does not touch the
            // document.
            if (e.CancelEdit || e.Label == null)
            {
                HeaderText = Name;
            }
            else
            {
                try
                {
                    Document.RenameElement(Action.Name, e.Label, Text);
                    // Renaming a key field also refreshes the diagram, but only when the selected
                    // document is a general data model window.
                    if (e.Node.ImageKey == "PrimaryKey" || e.Node.ImageKey == "PrimaryAndForeignKey")
                    {
                        if (IdeManager.Instance.SelectedDocument is DocumentWindowDataModelGeneralWpf documentWindow)
                        {
                            documentWindow.DiagramDocument.RefreshDiagram(false);
                        }
                    }
                    HeaderText = e.Label;
                }
                catch (Exception ex)
                {
                    e.CancelEdit = true;
                    InfoBoxWPF.ShowError(ex);
                }
                finally
                {
                    // This runs on success as well, so every edit ends cancelled and the shown
                    // header is only what this method set.
                    e.CancelEdit = true;
                }
            }
        }
    }
}
