/*
 * Hosts a dataflow diagram in a WPF document window. Both constructors install a
 * DiagramViewDataflowWpf, and many members reach the document only through that view, so they
 * return null or do nothing while it is absent. Opening runs in two halves: BeginOpenAsync hides
 * and freezes the view, and EndOpenAsync restores the layout and unfreezes it only when the load
 * succeeded. Saving first writes diagram state onto the flow document through a
 * DataflowDiagramPersister and then calls the base window's save. Work that touches the view is
 * marshalled to the UI dispatcher, and item navigation waits on a background thread until the file
 * has settled.
 */
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using Selmerel.Core;
using Selmerel.IDE.BaseWPF;
using Selmerel.TransferFlowUI;
using Selmerel.TransferFlowUI.Diagram;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.Localization;
using Application = System.Windows.Application;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// The base document window Wpf for Dataflow diagram.
    /// </summary>
    public class DocumentWindowDataflowBaseWpf : DocumentWindowDiagramWpf, ISupportsVerify, ISupportsCutCopyPaste, ISupportsCopy, ISupportsUndoRedo, ISupportsGoToItem, ISupportsPreview, IAcceptItem
    {
        /// <summary>
        /// Gets the diagram view.
        /// </summary>
        /// <value>The diagram view.</value>
        protected DiagramViewDataflowWpf DiagramViewDataflow
        {
            // Null when DiagramView holds something other than a DiagramViewDataflowWpf, which is
            // why the members below check it for null.
            get { return DiagramView as DiagramViewDataflowWpf; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentWindowDataflowBaseWpf"/> class.
        /// </summary>
        /// <param name="holder">The holder.</param>
        public DocumentWindowDataflowBaseWpf(IDocumentWindow holder)
            : base(holder)
        {
            // The view must exist before any other member runs, because the members below reach
            // the document only through it.
            InitializeDiagramControl();
            MruTag = "Dataflow";
        }

        /// <summary>
        /// The parameterless constructor passes a null holder and, unlike the other constructor,
        /// leaves MruTag unset.
        /// </summary>
        public DocumentWindowDataflowBaseWpf() : base(null)
        {
            InitializeDiagramControl();

        }

        private void InitializeDiagramControl()
        {
            DiagramView = new DiagramViewDataflowWpf();
        }

        /// <summary>
        /// Gets the dataflow document.
        /// </summary>
        /// <value>The dataflow document.</value>
        public DataflowDocument DataflowDocument
        {
            // The view's DataflowDocument is a diagram wrapper, and its FlowDocument is cast back
            // to the dataflow model. A missing view yields null through the null-conditional
            // chain.
            get { return (DataflowDocument)DiagramViewDataflow?.DataflowDocument.FlowDocument; }
        }

        /// <summary>
        /// Gets the flow system diagram Wpf as the underlying data for this data flow document window.
        /// </summary>
        public override IDiagramFlowDocument DiagramDocument
        {
            get { return DiagramViewDataflow == null ? null : DiagramViewDataflow.DataflowDocument; }
        }

        /// <summary>
        /// Gets the verify object.
        /// </summary>
        /// <value>The verify object.</value>
        public object VerifyObject
        {
            // Returns whatever the persister's CloneObject produces for the current
            // DataflowDocument.
            get { return GetPersister().CloneObject(DataflowDocument); }
        }

        /// <summary>
        /// Sets the current instance to the dataflow document.
        /// </summary>
        public override void NewObject()
        {
            // Adopts the document the view already holds as the window's current instance instead
            // of creating a new one.
            CurrentInstance = DataflowDocument;
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        public override bool Save()
        {
            // Diagram state is written onto the flow document before base.Save runs, so it is in
            // place when the base class saves. SaveAs and RefreshInstance repeat the same two
            // steps.
            var dataflowDocument = DiagramViewDataflow?.DataflowDocument.FlowDocument;
            var diagramPersister = new DataflowDiagramPersister();
            diagramPersister.Save(dataflowDocument, DiagramViewDataflow);
            return base.Save();
        }

        /// <summary>
        /// Saves as.
        /// </summary>
        public override bool SaveAs()
        {
            // This is the same pre-save step as Save, followed by the base Save As flow.
            var dataflowDocument = DiagramViewDataflow?.DataflowDocument.FlowDocument;
            var diagramPersister = new DataflowDiagramPersister();
            diagramPersister.Save(dataflowDocument, DiagramViewDataflow);
            return base.SaveAs();
        }

        /// <summary>
        /// Refreshes the instance.
        /// </summary>
        public void RefreshInstance()
        {
            // Runs only the diagram-writing step of Save and calls no base save.
            var document = DiagramViewDataflow?.DataflowDocument.FlowDocument;
            var persister = new DataflowDiagramPersister();
            persister.Save(document, DiagramViewDataflow);
        }

        /// <summary>
        /// Adds the commands to main menu strip.
        /// </summary>
        protected override void AddCommandsToMainMenu()
        {
            base.AddCommandsToMainMenu();

            var builder = new DataflowToolbarBuilder();
            
            // The menu is built from the first registered file type only. The value 4 is passed
            // unchanged to AddCommandToMenu.
            AddCommandToMenu(builder.BuildDataflowMenu(FileTypes.First()), 4);

        }

        /// <summary>
        /// Removes the commands from main menu strip.
        /// </summary>
        protected override void RemoveCommandsFromMainMenu()
        {
            base.RemoveCommandsFromMainMenu();

            // The base class removes its own entries first, then these four entries are removed by
            // their key strings.
            RemoveCommandFromMenu("Dataflow.Dataflow");
            RemoveCommandFromMenu("API Flow.API Flow");
            RemoveCommandFromMenu("Subflow.Subflow");
            RemoveCommandFromMenu("Shared Action.Shared Action");
        }

        /// <summary>
        /// Called when [current instance changed].
        /// </summary>
        protected override void OnCurrentInstanceChanged()
        {
            try
            {
                // Invoke is synchronous, so the caller blocks until the UI thread has pushed the
                // instance into the view. An instance that is not a DataflowDocument becomes null
                // through the as cast, and the view's FlowDocument is set to null.
                Dispatcher.Invoke(
                    new Action(
                        () =>
                        {
                            if (DiagramViewDataflow != null)
                            {
                                DiagramViewDataflow.FlowDocument = CurrentInstance as DataflowDocument;
                            }
                        })
                );
            }
            catch (Exception exception)
            {
                // Failures are shown to the user and are not propagated to whoever changed
                // CurrentInstance.
                InfoBoxWPF.ShowError(this, exception);
            }
        }

        /// <summary>
        /// Restores the diagram.
        /// </summary>
        protected void RestoreDiagram()
        {
            // There is nothing to restore when the view is missing or has no diagram document.
            if (DiagramViewDataflow?.DiagramDocument == null)
            {
                return;
            }

            // Restoring uses FlowDiagramPersister, while the save paths use
            // DataflowDiagramPersister.
            var persister = new FlowDiagramPersister();
            persister.Restore(DiagramViewDataflow.DataflowDocument.FlowDocument, DiagramViewDataflow);

        }

        /// <summary>
        /// Begins the open asynchronous.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="context">The context.</param>
        public override bool BeginOpenAsync(string filePath, IFileContext context = null)
        {
            // The diagram is hidden and the view frozen before loading starts. EndOpenAsync
            // reverses this only on success.
            HideDiagram();
            return base.BeginOpenAsync(filePath, context);
        }

        /// <summary>
        /// Ends the open asynchronous.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        public override void EndOpenAsync(string filePath)
        {
            // On a failed load, the restore and unfreeze are skipped, so the view stays as
            // HideDiagram left it and only the base EndOpenAsync runs.
            if (LastLoadSuccessful)
            {
                RestoreDiagram();
                ShowDiagram();
                // Points the Properties browser at the newly loaded instance when that dockable
                // window exists and is a DocumentPropertiesControlWPF.
                var propsBrowser = IdeManager.Instance.GetDockableWindowInnerControl("PropertiesBrowser") as DocumentPropertiesControlWPF;
                if (propsBrowser != null)
                {
                    propsBrowser.CurrentInstance = CurrentInstance;
                }
            }
            base.EndOpenAsync(filePath);
        }

        /// <summary>
        /// Shows the diagram.
        /// </summary>
        private void ShowDiagram()
        {
            if (DiagramViewDataflow == null)
            {
                return;
            }
            // Clearing IsFrozen reverses the freeze set in HideDiagram.
            DiagramViewDataflow.IsFrozen = false;
        }

        /// <summary>
        /// Hides the diagram.
        /// </summary>
        private void HideDiagram()
        {
            if (DiagramViewDataflow == null)
            {
                return;
            }
            (DiagramDocument as DiagramDocumentFlowModel)?.HideDiagram();
            // The view stays frozen until EndOpenAsync calls ShowDiagram after a successful load.
            DiagramViewDataflow.IsFrozen = true;
        }

        /// <summary>
        /// Performs an empty refresh of the diagram.
        /// </summary>
        public override void PerformEmptyDiagramRefresh()
        {
            if (DiagramViewDataflow == null)
            {
                return;
            }

            // BeginInvoke queues the refresh on the UI thread and returns at once. The returned
            // operation is discarded.
            var _ = Dispatcher.BeginInvoke(new Action(() =>
            {
                (DiagramDocument as DiagramDocumentFlowModel)?.CompleteEmptyRefresh();
            }));
        }

        /// <summary>
        /// Gets the tool bar builder.
        /// </summary>
        protected override DiagramToolbarBuilder GetToolbarBuilder()
        {
            return new DataflowToolbarBuilder();
        }

        /// <summary>
        /// Searches for object in diagram and returns corresponding node's name
        /// </summary>
        protected override List<string> SearchInDiagram(string objectName)
        {
            // The object name is parsed as a lineage path, and only its ActionName is searched
            // for.
            var lineage = new LineagePath(objectName, false, true);

            if (DiagramDocument is DiagramDocumentFlowModel flow)
            {
                return flow
                    .SearchFlowNode(lineage.ActionName)
                    .Select(item => item.Item.Name)
                    .ToList();
            }

            // Returns null, not an empty list, when the document is not a flow model. An empty
            // list means a search ran and matched nothing.
            return null;
        }

        /// <summary>
        /// Finds node in the diagram and navigates to it
        /// </summary>
        protected override void FindNodeInFlow(string actionName)
        {
            (DiagramView as DiagramViewDataflowWpf)?.GoToItem(actionName);
        }

        /// <summary>
        /// Navigates to the corresponding node in the Flow
        /// </summary>
        public void GoToItem(string itemName)
        {
            var diagramControl = (DiagramDocument as DiagramDocumentFlowModel)?.DiagramControl;
            // While the diagram is still loading, the request is queued and this method runs again
            // after the load.
            if (diagramControl?.IsLoading == true)
            {
                diagramControl?.AddActionToPostLoadQueue( () => GoToItem(itemName));
                return;
            }

            // A separate thread does the waiting in GoToItemDelegate, so the calling thread is not
            // blocked.
            var t = new Thread(() => GoToItemDelegate(itemName));
            t.Start();
        }

        private void GoToItemDelegate(string itemName)
        {
            try
            {
                // Polls for up to 30 seconds until no file change is in progress and FilePath is
                // set. On timeout the request is dropped without a message.
                if (!SpinWait.SpinUntil(() => !ChangingFile && FilePath != null, new TimeSpan(0, 0, 0, 30)))
                {
                    return;
                }

                // No navigation is attempted once termination has been requested.
                if (JaldaLinContext.TerminationRequested)
                {
                    return;
                }

                // WPF elements may only be touched on their UI thread, so the navigation itself is
                // marshalled there.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Comparing with false means a missing view (null result) shows no message;
                    // only a failed lookup reports the item as not found.
                    if (DiagramViewDataflow?.GoToItem(itemName) == false)
                    {
                        InfoBoxWPF.ShowMessage(string.Format(Localizable.Messages.P0NotFound.Text, itemName));
                    }
                });
            }
            catch (Exception e)
            {
                // Errors on this thread are shown to the user instead of being rethrown.
                InfoBoxWPF.ShowError(e);
            }
        }


        public bool CanPreviewRemotely()
        {
            // The decision rests only on the window's current file path.
            return DocumentWindowPreviewMethods.CanPreviewRemotely(FilePath);
        }

        public void AcceptItem(ToolboxItem item)
        {
            // A null item is ignored; any other item is handled the same way as a toolbox
            // double-click.
            if (item == null)
            {
                return;
            }

            DiagramViewDataflow?.ProcessToolboxDoubleClick(item);
        }

        #region ISupportsCutCopyPaste members
        /// <summary>
        /// These explicit implementations forward each interface member to the inherited member of
        /// the same name.
        /// </summary>
        bool ISupportsCutCopyPaste.CanCut { get { return CanCut; } }
        bool ISupportsCutCopyPaste.CanPaste { get { return CanPaste; } }

        void ISupportsCutCopyPaste.Cut() { Cut(); }
        void ISupportsCutCopyPaste.SelectAll() { SelectAll(); }
        void ISupportsCutCopyPaste.Delete() { Delete(); }
        #endregion

        #region ISupportsCopy members

        bool ISupportsCopy.CanCopy { get { return CanCopy; } }

        void ISupportsCopy.Copy() { Copy(); }
        #endregion

        #region ISupportsUndoRedo members
        bool ISupportsUndoRedo.CanUndo { get { return CanUndo; } }

        bool ISupportsUndoRedo.CanRedo { get { return CanRedo; } }

        /// <summary>
        /// The command count is passed through unchanged, and Redo below does the same.
        /// </summary>
        void ISupportsUndoRedo.Undo(int commandCount) { Undo(commandCount); }

        void ISupportsUndoRedo.Redo(int commandCount) { Redo(commandCount); }
        #endregion
    }
}
