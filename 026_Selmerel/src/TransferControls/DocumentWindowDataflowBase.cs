/*
 * Document window that shows a dataflow diagram below a toolbar and connects it to the IDE's open,
 * save, search and edit commands. Opening hides and freezes the diagram, and only a successful
 * load restores and shows it again. Setting CurrentInstance pushes the document into the view and
 * runs a one-time auto layout when the document asks for it. Saves first run
 * DataflowDiagramPersister over the document and view, then leave the file write to the base
 * class. GoToItem waits on a background thread for any pending load before selecting the item on
 * the UI thread.
 */
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using Resources = Selmerel.Localization.Localizable;
using WinFormsControl = System.Windows.Forms.Control;

namespace Selmerel.TransferControls
{
	public class DocumentWindowDataflowBase : DocumentWindowDiagram, ISupportsVerify, ISupportsCutCopyPaste, ISupportsCopy, ISupportsUndoRedo, ISupportsGoToItem
    {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The diagram view created in InitializeComponent; the document, search and navigation
		/// members reach the flow document through it.
		/// </summary>
		protected DiagramViewDataflow diagramViewDataflow;

		public DocumentWindowDataflowBase()
		{
			InitializeComponent();

			MruTag = "Dataflow";

			// The toolbar is built only at run time, not in the designer.
			if (!DesignMode) BuildToolbar(diagramViewDataflow);

			/** By using the event handler for construction, we were getting "The relative order of the specified anchor controls and the dependent controls is incorrect"
	* error due to code generator writing the dependency on the layout engine before actually any controls were added to the control collection. Moving it here
	* ensures correct order of calls.
	*/
			SizeChanged += DiagramViewDataflow_SizeChanged;
        }

        /// <summary>
        /// Keeps the view directly under the toolbar and filling the rest of the window: with a
        /// height of 703 and a 23-pixel toolbar, the view sits at y 23 and is 680 high.
        /// </summary>
        private void DiagramViewDataflow_SizeChanged(object sender, EventArgs e)
        {
            diagramViewDataflow.Location = new Point(0, toolBarDiagram.Height);
            diagramViewDataflow.Size = new Size(this.Width, Height - toolBarDiagram.Height);
        }

        public DataflowDocument DataflowDocument => diagramViewDataflow.DataflowDocument.FlowDocument;

		internal DiagramDocumentFlowBase DiagramDocument { get;  set; }

        public override DiagramViewBase DiagramView => diagramViewDataflow;

        public void GoToItem(string itemName)
        {
            // Runs on a new thread so the caller is not blocked while a file is still loading.
            var newThread = new Thread(() => GoToItemDelegate(itemName));
            newThread.Start();
        }

        private void GoToItemDelegate(string itemName)
        {
            try
            {
                // Polls until no file change is under way and FilePath is set, for at most 30
                // seconds; on timeout the request is dropped without a message.
                var complete = SpinWait.SpinUntil(() => !ChangingFile && FilePath != null, new TimeSpan(0, 0, 0, 30));

                if (!complete)
                {
                    return;
                }

                // No navigation is attempted once termination has been requested.
                if (JaldaLinContext.TerminationRequested)
                {
                    return;
                }

                // The view is touched only through Invoke, on the control's thread; an item that
                // is not found gives a message, not an error.
                Invoke(new MethodInvoker(() =>
                {
                    if (!diagramViewDataflow.GoToItem(itemName))
                    {
                        InfoBox.ShowMessage(String.Format(Resources.Messages.P0NotFound.Text, itemName));
                    }
                }));
            }
            catch (Exception ex)
            {
                // Errors are shown rather than rethrown, because this runs on its own thread.
                InfoBox.ShowError(ex);
            }
        }

        public object VerifyObject
        {
            get { return GetPersister().CloneObject(DataflowDocument); }
        }

        public override void NewObject()
        {
            this.CurrentInstance = DataflowDocument;
        }

        public override bool Save()
        {
            var document = diagramViewDataflow.DataflowDocument.FlowDocument;
            // The persister runs before the base save, so whatever it records from the view is in
            // the document when the file is written.
            new DataflowDiagramPersister().Save(document, diagramViewDataflow);
            return base.Save();
        }

        public override bool SaveAs()
        {
            var document = diagramViewDataflow.DataflowDocument.FlowDocument;

            new DataflowDiagramPersister().Save(document, diagramViewDataflow);
            return base.SaveAs();
        }

        public void RefreshInstance()
        {
            // The same persister step as Save, without writing a file.
            new DataflowDiagramPersister().Save(diagramViewDataflow.DataflowDocument.FlowDocument, diagramViewDataflow);
        }

        protected override void AddCommandsToMainMenu()
        {
            base.AddCommandsToMainMenu();

            var commandBuilder = new DataflowToolbarBuilder();

            // The dataflow menu built for this window's file types is added with position argument
            // 4.
            AddCommandToMenu(commandBuilder.BuildDataflowMenu(FileTypes), 4);
        }

        protected override void RemoveCommandsFromMainMenu()
        {
            base.RemoveCommandsFromMainMenu();
            // Removes the menus by these path names when the window stops providing them.
            RemoveCommandFromMenu("Dataflow.Dataflow");
            RemoveCommandFromMenu("&Subflow.&Subflow");
            RemoveCommandFromMenu("&Shared Action.&Shared Action");
        }

        protected override void OnCurrentInstanceChanged()
        {
			try
			{
				// The cast throws if CurrentInstance is not a DataflowDocument; the catch then
				// shows the error instead.
				var dataflowDocument = diagramViewDataflow.DataflowDocument.FlowDocument = (DataflowDocument)CurrentInstance;

				DiagramDocument = diagramViewDataflow.DiagramDocument;

				if (dataflowDocument.AutoLayoutOnNextLoad)
				{
					// Reset this property so that only one layout is done when a document is loaded
					dataflowDocument.AutoLayoutOnNextLoad = false;

					// The layout runs through Invoke so that it happens on the control's thread.
					Invoke(new MethodInvoker(diagramViewDataflow.AutoLayout));
				}
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(this, ex);
			}
		}

		protected void RestoreDiagram()
		{
			var diagramPersister = new FlowDiagramPersister();
            diagramPersister.Restore(diagramViewDataflow.DataflowDocument.FlowDocument, diagramViewDataflow);
        }

		public override bool BeginOpenAsync(string filePath, IFileContext context = null)
		{
            HideDiagram();

			return base.BeginOpenAsync(filePath, context);
		}

		public override void  EndOpenAsync(string filePath)
		{
			// After a failed load the diagram stays hidden and frozen, as BeginOpenAsync left it.
			if(LastLoadSuccessful)
			{
				RestoreDiagram();
				ShowDiagram();
			}

			base.EndOpenAsync(filePath);
		}

		private void ShowDiagram()
		{
			diagramViewDataflow.Visible = true;
			this.diagramViewDataflow.IsFrozen = false;
		}

		private void HideDiagram()
		{
			diagramViewDataflow.Visible = false;
			this.diagramViewDataflow.IsFrozen = true;
		}

        protected override DiagramToolbarBuilder GetToolbarBuilder(IIdeManager ideManager)
        {
            return new DataflowToolbarBuilder();
        }

        protected override List<string>  SearchInDiagram(string objectName)
        {
            var destinationPath = new LineagePath(objectName, false, true);
            
            // Returns null when no diagram document is set, because the null-conditional skips the
            // whole chain. Otherwise it returns the names of the nodes that match the path's
            // action name.
            return DiagramDocument?.SearchFlowNode(destinationPath.ActionName)
                .Select(item => item.Item.Name).ToList();
        }

        protected override void FindNodeInFlow(string actionName)
        {
            var diagramView = DiagramView as DiagramViewDataflow;
            // Does nothing when the view is not a DiagramViewDataflow.
            diagramView?.GoToItem(actionName);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            diagramViewDataflow = new DiagramViewDataflow();
            SuspendLayout();
            //
            // toolBarDiagram
            //
            toolBarDiagram.Size = new Size(838, 23);
            //
            // diagramViewDataflow
            //
            diagramViewDataflow.ArrowMoveLarge = 10;
            diagramViewDataflow.ArrowMoveSmall = 1;
            diagramViewDataflow.BackColor = Color.White;
            diagramViewDataflow.Dock = System.Windows.Forms.DockStyle.None;
            diagramViewDataflow.HoverDelay = 300;
            diagramViewDataflow.IsFrozen = false;
            diagramViewDataflow.Location = new Point(0, 30);
            diagramViewDataflow.Name = "diagramViewDataFlow";
            diagramViewDataflow.Size = new Size(838, 680);
            diagramViewDataflow.TabIndex = 3;
            //
            // DocumentWindowDataflow
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(diagramViewDataflow);
            Name = "DocumentWindowDataflow";
            Size = new Size(838, 703);
            if (BackgroundFill != null && BackgroundFill is QuaneniaSoftware.Drawing.SolidColorBackgroundFill)
                ((QuaneniaSoftware.Drawing.SolidColorBackgroundFill)BackgroundFill).Color = diagramViewDataflow.BackColor;
            Controls.SetChildIndex(toolBarDiagram, 0);
            Controls.SetChildIndex(diagramViewDataflow, 0);
            ResumeLayout(false);

        }
        #endregion

        #region Explicit Interface Implementation
        /// <summary>
        /// These explicit interface members forward to the inherited cut, copy, delete, select-all
        /// and undo/redo members of the same name.
        /// </summary>
        bool ISupportsCutCopyPaste.CanCut
        {
            get
            {
                return CanCut;
            }
        }

        bool ISupportsCutCopyPaste.CanPaste
        {
            get
            {
                return CanPaste;
            }
        }

        bool ISupportsCutCopyPaste.CanDelete
        {
            get
            {
                return CanDelete;
            }
        }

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

        bool ISupportsCopy.CanCopy
        {
            get
            {
                return CanCopy;
            }
        }

        void ISupportsCopy.Copy()
        {
            Copy();
        }

        bool ISupportsUndoRedo.CanUndo
        {
            get
            {
                return CanUndo;
            }
        }

        bool ISupportsUndoRedo.CanRedo
        {
            get
            {
                return CanRedo;
            }
        }

        void ISupportsUndoRedo.Undo(int commandCount)
        {
            Undo(commandCount);
        }

        void ISupportsUndoRedo.Redo(int commandCount)
        {
            Redo(commandCount);
        }
        #endregion
    }

}
