/*
 * Hosts a workflow diagram as an IDE document window. When CurrentInstance changes, the base class
 * attaches the document to its DiagramViewWorkflow, restores the diagram through
 * FlowDiagramPersister and removes invalid maps. If the document asks for it, the base class also
 * runs one auto layout. Save and RefreshInstance call the persister's Save with the document and
 * the view. Cut, copy, delete, select-all and undo/redo reach inherited members through explicit
 * interface implementations. The two concrete windows build identical views and differ only in
 * FileTypes and in the document type their persister handles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Subclasses must supply a DiagramViewWorkflow as DiagramView, because WorkflowDiagram is null
    /// for any other view and most members here dereference it.
    /// </summary>
    public class DocumentWindowWorkflowBase : DocumentWindowDiagram, ISupportsVerify, ISupportsCutCopyPaste, ISupportsCopy, ISupportsUndoRedo, ISupportsGoToItem
    {
        public DocumentWindowWorkflowBase()
        {
            FileType = Localizable.DocDesc.Workflow.DocWinStr;
            FileTypes = FileTypes.FlowWorkflow;
            MruTag = "Workflow";
            Image = IconManager.GetImage(Localizable.Images.Workflow16);
        }

        /// <summary>
        /// Only the view is null-checked, so this yields null for a non-workflow view but throws if
        /// the view's WorkflowDocument is unset.
        /// </summary>
        public WorkflowDocumentBase WorkflowDocument => WorkflowDiagram?.WorkflowDocument.FlowDocument;

        /// <summary>
        /// Assigned in OnCurrentInstanceChanged and null until then, in which case SearchInDiagram
        /// returns null.
        /// </summary>
        internal DiagramDocumentFlowBase DiagramDocument { get; set; }

        public void GoToItem(string itemName)
        {
            try
            {
                var success = WorkflowDiagram.GoToItem(itemName);

                // GoToItem reports a missing item with a message built from its name, and any
                // exception is shown instead of propagating.
                if (!success)
                {
                    InfoBox.ShowMessage(string.Format(Localizable.Messages.P0NotFound.Text, itemName));
                }
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        public override bool Save()
        {
            // these lines were placed here to save the state of document in case the user does not save by clicking save button

            var document = WorkflowDiagram.WorkflowDocument.FlowDocument;
            // The persister's Save is called before base.Save, so it runs first.
            new FlowDiagramPersister().Save(document, WorkflowDiagram);

            return base.Save();
        }

        public void RefreshInstance()
        {
            // Makes the same persister call as Save but skips base.Save.
            new FlowDiagramPersister().Save(WorkflowDiagram.WorkflowDocument.FlowDocument, WorkflowDiagram);
        }

        protected override void OnCurrentInstanceChanged()
        {
            try
            {
                // The cast is unchecked, so an instance of another type throws
                // InvalidCastException, which the catch below reports.
                var document = (WorkflowDocumentBase)CurrentInstance;

                WorkflowDiagram.WorkflowDocument.FlowDocument = document;
                DiagramDocument = WorkflowDiagram.WorkflowDocument;

                var persister = new FlowDiagramPersister();
                // Restore runs only after the document has been placed in the view and
                // DiagramDocument has been set.
                persister.Restore(document, WorkflowDiagram);

                // If missing, remove invalid maps 
                document.RemoveInvalidMaps();

                if (document.AutoLayoutOnNextLoad)
                {
                    // The flag is cleared before layout so the auto layout happens only once, and
                    // Invoke runs AutoLayout on this control's thread.
                    document.AutoLayoutOnNextLoad = false;

                    Invoke(new MethodInvoker(WorkflowDiagram.AutoLayout));
                }
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(this, ex);
            }
        }

        protected DiagramViewWorkflow WorkflowDiagram => DiagramView as DiagramViewWorkflow;

        protected override void AddCommandsToMainMenu()
        {
            base.AddCommandsToMainMenu();

            var builder = new WorkflowToolbarBuilder();
            // The workflow menu is inserted at position 4, and RemoveCommandsFromMainMenu removes
            // the entry named Workflow.Workflow.
            AddCommandToMenu(builder.BuildWorkflowMenu(), 4);
        }

        protected override void RemoveCommandsFromMainMenu()
        {
            base.RemoveCommandsFromMainMenu();
            RemoveCommandFromMenu("Workflow.Workflow");
        }

        protected override void AttachCommonCommands()
        {
            base.AttachCommonCommands();
            AttachCommand("Wizard.RunSetting", "Workflow.RunWorkflow");
        }

        protected override DiagramToolbarBuilder GetToolbarBuilder(IIdeManager ideManager)
        {
            return new WorkflowToolbarBuilder();
        }

        protected override List<string> SearchInDiagram(string objectName)
        {
            // Only the ActionName part of the parsed LineagePath is searched, and each match's
            // Item is cast to ActionProperties to read its name.
            var searchTerm = new LineagePath(objectName);

            return DiagramDocument?.SearchFlowNode(searchTerm.ActionName).Select(item => ((ActionProperties)item.Item).Name)
                .ToList();
        }

        protected override void FindNodeInFlow(string actionName)
        {
            var dataflowDiagram = DiagramView as DiagramViewWorkflow;
            // The view is read with as and ?., so a non-workflow view makes this a no-op.
            dataflowDiagram?.GoToItem(actionName);
        }

        public override void NewObject()
        {
            // Sets CurrentInstance to the document already shown instead of creating a new one.
            CurrentInstance = WorkflowDocument;
        }

        public object VerifyObject
        {
            get
            {
                var persister = GetPersister();
                // Verification receives a clone made by this window's persister, not
                // WorkflowDocument itself.
                var verifyObject = persister.CloneObject(WorkflowDocument);
                return verifyObject;
            }
        }

        /// <summary>
        /// These explicit interface members forward to inherited members of the same names.
        /// </summary>
        bool ISupportsCutCopyPaste.CanCut => CanCut;

        bool ISupportsCutCopyPaste.CanPaste => CanPaste;

        bool ISupportsCutCopyPaste.CanDelete => CanDelete;

        void ISupportsCutCopyPaste.Cut()
        {
            Cut();
        }

        void ISupportsCutCopyPaste.SelectAll()
        {
            SelectAll();
        }

        void ISupportsCutCopyPaste.Delete()
        {
            Delete();
        }

        bool ISupportsCopy.CanCopy => CanCopy;

        void ISupportsCopy.Copy()
        {
            Copy();
        }

        bool ISupportsUndoRedo.CanUndo => CanUndo;

        bool ISupportsUndoRedo.CanRedo => CanRedo;

        void ISupportsUndoRedo.Undo(int commandCount = 1)
        {
            Undo(commandCount);
        }

        void ISupportsUndoRedo.Redo(int commandCount = 1)
        {
            Redo(commandCount);
        }
    }

    public class DocumentWindowWorkflow : DocumentWindowWorkflowBase
    {
        private IContainer components;
        protected DiagramViewWorkflow diagramViewDataFlow;

        public DocumentWindowWorkflow()
        {
            InitializeComponent();

            // BuildToolbar receives diagramViewDataFlow, so InitializeComponent must run first to
            // create it.
            BuildToolbar(diagramViewDataFlow);

            SizeChanged += new EventHandler(DiagramViewDataflow_SizeChanged);
        }

        private void DiagramViewDataflow_SizeChanged(object sender, EventArgs e)
        {
            // The view sits below the toolbar and fills the rest of the window; for example, at a
            // height of 703 with a 23-pixel toolbar it is placed at (0, 23) and is 680 high.
            diagramViewDataFlow.Location = new Point(0, toolBarDiagram.Height);
            diagramViewDataFlow.Size = new Size(Width, Height - toolBarDiagram.Height);
        }

        public override DiagramViewBase DiagramView => diagramViewDataFlow;

        protected override IObjectPersister CreatePersister()
        {
            // Persists documents as WorkflowDocument, which is the only difference from
            // DocumentWindowWorkflow2 apart from FileTypes.
            return new WorkflowBasePersisterBase<WorkflowDocument>(null, false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// SetChildIndex with 0 moves a control to the front of the z-order, so the view goes first
        /// and the toolbar ends up in front of it.
        /// </summary>
        private void InitializeComponent()
        {
            diagramViewDataFlow = new DiagramViewWorkflow();

            SuspendLayout();
            // 
            // toolBarDiagram
            // 
            toolBarDiagram.Size = new System.Drawing.Size(838, 23);
            // 
            // diagramViewDataFlow
            // 
            diagramViewDataFlow.ArrowMoveLarge = 10F;
            diagramViewDataFlow.ArrowMoveSmall = 1F;
            diagramViewDataFlow.AutoScrollDelay = 400;
            diagramViewDataFlow.AutoScrollRegion = new Size(50, 50);
            diagramViewDataFlow.AutoScrollTime = 50;
            diagramViewDataFlow.BackColor = Color.White;
            diagramViewDataFlow.ContextClickSingleSelection = false;
            diagramViewDataFlow.Dock = DockStyle.None;
            diagramViewDataFlow.HoverDelay = 300;
            diagramViewDataFlow.IsFrozen = false;
            diagramViewDataFlow.Location = new Point(0, 0);
            diagramViewDataFlow.Name = "diagramViewDataFlow";
            diagramViewDataFlow.ShadowColor = Color.FromArgb(125, 0, 0, 0);
            diagramViewDataFlow.ShowEditors = false;
            diagramViewDataFlow.Size = new Size(838, 703);
            diagramViewDataFlow.TabIndex = 3;
            diagramViewDataFlow.UseOrthogonalLinks = false;
            // 
            // DocumentWindowWorkflow
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(diagramViewDataFlow);
            Name = "DocumentWindowWorkflow";
            Size = new Size(838, 703);
            Controls.SetChildIndex(diagramViewDataFlow, 0);
            Controls.SetChildIndex(toolBarDiagram, 0);
            ResumeLayout(false);
            PerformLayout();
        }
    }

    public class DocumentWindowWorkflow2 : DocumentWindowWorkflowBase
    {
        private IContainer components;
        protected DiagramViewWorkflow diagramViewDataFlow;

        public DocumentWindowWorkflow2()
        {
            // FileTypes is set before InitializeComponent and replaces the FlowWorkflow value set
            // by the base constructor.
            FileTypes = FileTypes.FlowWorkflow2;

            InitializeComponent();

            // As in DocumentWindowWorkflow, the view must exist before the toolbar is built.
            BuildToolbar(diagramViewDataFlow);

            SizeChanged += new EventHandler(DiagramViewDataflow_SizeChanged);
        }

        private void DiagramViewDataflow_SizeChanged(object sender, EventArgs e)
        {
            // Same layout rule as DocumentWindowWorkflow: the view sits under the toolbar and
            // takes the remaining height.
            diagramViewDataFlow.Location = new Point(0, toolBarDiagram.Height);
            diagramViewDataFlow.Size = new Size(Width, Height - toolBarDiagram.Height);
        }

        public override DiagramViewBase DiagramView => diagramViewDataFlow;

        protected override IObjectPersister CreatePersister()
        {
            // Persists documents as WorkflowDocument2, matching the FlowWorkflow2 file type set in
            // the constructor.
            return new WorkflowBasePersisterBase<WorkflowDocument2>(null, false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the same layout as DocumentWindowWorkflow, including its Name value, with the
        /// toolbar placed in front of the view.
        /// </summary>
        private void InitializeComponent()
        {
            diagramViewDataFlow = new DiagramViewWorkflow();

            SuspendLayout();
            // 
            // toolBarDiagram
            // 
            toolBarDiagram.Size = new System.Drawing.Size(838, 23);
            // 
            // diagramViewDataFlow
            // 
            diagramViewDataFlow.ArrowMoveLarge = 10F;
            diagramViewDataFlow.ArrowMoveSmall = 1F;
            diagramViewDataFlow.AutoScrollDelay = 400;
            diagramViewDataFlow.AutoScrollRegion = new Size(50, 50);
            diagramViewDataFlow.AutoScrollTime = 50;
            diagramViewDataFlow.BackColor = Color.White;
            diagramViewDataFlow.ContextClickSingleSelection = false;
            diagramViewDataFlow.Dock = DockStyle.None;
            diagramViewDataFlow.HoverDelay = 300;
            diagramViewDataFlow.IsFrozen = false;
            diagramViewDataFlow.Location = new Point(0, 0);
            diagramViewDataFlow.Name = "diagramViewDataFlow";
            diagramViewDataFlow.ShadowColor = Color.FromArgb(125, 0, 0, 0);
            diagramViewDataFlow.ShowEditors = false;
            diagramViewDataFlow.Size = new Size(838, 703);
            diagramViewDataFlow.TabIndex = 3;
            diagramViewDataFlow.UseOrthogonalLinks = false;
            // 
            // DocumentWindowWorkflow
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(diagramViewDataFlow);
            Name = "DocumentWindowWorkflow";
            Size = new Size(838, 703);
            Controls.SetChildIndex(diagramViewDataFlow, 0);
            Controls.SetChildIndex(toolBarDiagram, 0);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
