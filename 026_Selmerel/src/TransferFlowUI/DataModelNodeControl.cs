/*
 * Handles data model diagram nodes: it decides whether a dragged node may be dropped here and runs
 * the merge dialog on drop. It also supplies context-menu commands and reacts to presses on the
 * node's tree item ports. The dragged node is always taken as the first selected object in the
 * diagram control, not read from the drag data. The drop check calls CanMerge, and the drop calls
 * Merge, both on the DataModelDocument reached through the view's FlowDocument. A port press can
 * change the selection, select matching relationship links, and then start the temporary diagram's
 * linking tool with this control as the start element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;
using Northwoods.GoXam;
using Northwoods.GoXam.Tool;

namespace Selmerel.TransferFlowUI
{
    public class DataModelNodeControl : NodeControl
    {
        /// <summary>
        /// Alias for the inherited Item.
        /// </summary>
        private FlowDocumentItemAction Action
        {
            get { return this.Item; }
        }

        /// <summary>
        /// Built from the IDE's selected diagram document rather than this control's own diagram.
        /// The result is null when there is no selection, and otherwise keeps only selected objects
        /// whose top-level object is an IFlowNode.
        /// </summary>
        protected FlowDocumentItemAction[] Items
        {
            get
            {
                IDiagramSelection selection = (IdeManager.Instance.SelectedDocument as DocumentWindowDiagramWpf)?.DiagramView.Selection;
                if (selection?.First?.TopLevelObject == null)
                {
                    return null;
                }

                return selection.Where(obj => obj.TopLevelObject is IFlowNode)
                    .Select(obj => ((IFlowNode)obj.TopLevelObject).Item).ToArray();
            }
        }

        /// <summary>
        /// The base handler is not called and the event is always marked handled. Effects are set
        /// to None only when RejectDrop says so.
        /// </summary>
        protected override void OnPreviewDragOver(DragEventArgs e)
        {
            if (RejectDrop(e))
            {
                e.Effects = System.Windows.DragDropEffects.None;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Returns true only in one case: a data model view whose first selection is a different
        /// DataModelNodeControl on a DataModelDocument, where CanMerge returns false. Every other
        /// case allows the drop.
        /// </summary>
        private bool RejectDrop(DragEventArgs e)
        {
            var view = GetDiagramControl().ContextControl as DiagramViewDataModelBaseWpf;

            if (view != null)
            {
                DataModelNodeControl source = GetDiagramControl().Selection.First as DataModelNodeControl;

                if (source == null)
                {
                    return false;
                }

                var dataModel = view.FlowDocument as DataModelDocument;

                if (dataModel == null)
                {
                    return false;
                }

                // Dropping a node onto itself is not rejected here; the drop handler returns early
                // for it instead.
                if (source.Action.Name == this.Action.Name)
                {
                    return false;
                }

                var result = dataModel.CanMerge(source.Action.Name, this.Action.Name);

                if (result == false)
                {
                    return true;
                }
            }
            return false;
        }

        protected override void OnDrop(DragEventArgs e)
        {
            DataModelNodeControl source = GetDiagramControl().Selection.First as DataModelNodeControl;

            if (source == null)
            {
                return;
            }

            var view = GetDiagramControl().ContextControl as DiagramViewDataModelBaseWpf;

            if (view != null)
            {
                this.OnSelectionDroppedDataModel(source, view);
            }

            // Runs after the merge handling whether or not the view matched. It is skipped when
            // the selection holds no data model node.
            base.OnDrop(e);
        }

        private void OnSelectionDroppedDataModel(DataModelNodeControl source, DiagramViewDataModelBaseWpf view)
        {
            DataModelDocument dataModel = view.FlowDocument as DataModelDocument;

            if (dataModel == null)
            {
                return;
            }

            try
            {
                FlowDocumentItemAction draggedItem = source.Action;

                // The candidate list holds every non-key field name of the dragged table. A failed
                // cast here is not a TransferException, so the catch below does not handle it.
                var fieldNames =
                    ((DataModelItemDataEntityTable)draggedItem.ItemData)
                        .Layout.Fields.ToArray()
                        .Where(bf => !bf.IsPrimaryKey)
                        .Select(bf => bf.Name)
                        .ToList();

                if (draggedItem.Name == this.Action?.Name)
                {
                    return;
                }

                var view1 = new FormSelectElementToDenormalizeWpf(draggedItem.Name)
                {
                    Elements = fieldNames
                };

                // ShowDialog returns a nullable bool, so both cancel and null leave the model
                // unchanged.
                if (view1.ShowDialog() != true)
                {
                    return;
                }

                var selectedFieldNames = view1.GetList();
                var prefix = view1.Prefix;

                // Merges the chosen fields of the dragged entity into this one using the entered
                // prefix. A TransferException from the merge is shown to the user in a message
                // box.
                dataModel.Merge(draggedItem.Name, this.Action?.Name, prefix, selectedFieldNames);
            }
            catch (TransferException exp)
            {
                InfoBoxWPF.Show(exp.Message);
            }
        }

        public override List<Selmerel.Core.ICommand> GetContextSpecificCommands()
        {
            // General data model documents build commands for the whole IDE selection, which may
            // be null. Other documents use only this node's item.
            if (this.Document is DiagramDocumentDataModelGeneral)
            {
                var entityPopup = new DatamodelGeneralEntityPopupMenuFlow();
                return entityPopup.GetEntityPopupCommands(Items);
            }

            var virtualPopup = new DatamodelVirtualEntityPopupMenuFlow();
            return virtualPopup.GetEntityPopupCommands(Item);
        }
        
        protected override void TreeViewItemPort_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Right-button presses, and presses in documents that are not flow models, are
            // ignored, and no linking starts.
            if (!(Document is DiagramDocumentFlowModel diagram) || e.ChangedButton == MouseButton.Right)
                return;

            if (sender is IDiagramObject diagramObject)
            {
                var diagramControl = GetDiagramControl();
                
                // The result is null when there is no diagram control or no selection, and only an
                // explicit false changes the selection.
                bool? selected = diagramControl?.Selection?.Contains(diagramObject);

                if (selected == false)
                {
                    // Without Ctrl the press replaces the selection; with Ctrl it adds to it.
                    if ((Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control)
                        diagramControl.Selection.Clear();

                    diagramControl.Selection.Add(diagramObject);

                    string header = ((TreeItem) ((TreeViewItemPort) sender).DataContext).Text;

                    foreach (Link linkControl in Node.LinksConnected)
                    {
                        var linkData = linkControl.Data as DataModelLinkData;

                        var relationship = linkData.RelationshipConnector;

                        // A link is selected when the ChildElement of its relationship's first
                        // element equals the text of the pressed tree item, so Elements must not
                        // be empty.
                        if (relationship.Elements[0].ChildElement.Equals(header))
                        {
                            ((DataModelLinkControl)((Document as DiagramDocumentDataModelBase)?.FindRelationshipLink(relationship)))?.SelectLink();
                        }
                    }
                }
            }

            // Linking starts on every handled left press, whether or not the selection changed,
            // provided the diagram view allows links and a temporary diagram exists.
            Northwoods.GoXam.Diagram tempLink = GetDiagramTemp();

            if (diagram.DiagramViewComponent.AllowLink && tempLink != null)
            {
                tempLink.LinkingTool.StartElement = this;
                tempLink.CurrentTool = tempLink.LinkingTool;
                tempLink.CurrentTool.DoActivate();
            }
        }
    }
}
