/*
 * A document window that hosts a diagram view under a toolbar docked at the top. Subclasses supply
 * the view, the document and the toolbar builder by overriding DiagramView, DiagramDocument and
 * GetToolbarBuilder, which return null in this class. The window forwards clipboard, undo/redo,
 * print and find requests to the view, and shows the view's editors only while it is the IDE's
 * selected document. A one-second timer enables or disables the toolbar links depending on whether
 * the view is frozen. Event subscriptions are made at construction, in InitLayout and in
 * Initializing, and are removed when the window closes; closing also disposes the view and a
 * disposable current instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public class DocumentWindowDiagram : DocumentWindowPersistableBase, ISupportsPrintAndPreview, ISupportsPrint, ISupportsFind
    {
        protected QuaneniaSoftware.UIStudio.Bar.ToolBar Toolbar { get { return toolBarDiagram; } }

        private IContainer components;
        protected Timer timerDiagram;
        private Label labelLoadTime;

        protected QuaneniaSoftware.UIStudio.Bar.ToolBar toolBarDiagram;

        public DocumentWindowDiagram()
        {
            InitializeComponent();
            Initializing += DocumentWindowDiagram_Initializing;
            CurrentInstanceChanged += DocumentWindowDiagram_CurrentInstanceChanged;
        }

        protected override void InitLayout()
        {
            base.InitLayout();
            if (!DesignMode)
            {
                // Subscribed only outside design mode; the close handler removes it.
                IdeManager.SelectedDocumentChanged += IdeManager_SelectedDocumentChanged;
            }
        }

        private void IdeManager_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
        {
            // Editors are shown only while this window is the IDE's selected document; every other
            // selection hides them.
            if (DiagramView == null)
                return;

            if (!ReferenceEquals(IdeManager.SelectedDocument, this))
            {
                DiagramView.ShowEditors = false;
                return;
            }

            DiagramView.ShowEditors = true;
        }

        public override IPersistable CurrentInstance 
        {
            get
            {
                return base.CurrentInstance;
            }
            set
            {
                // A newly assigned instance without a dirty hash gets its dirty flag reset first,
                // so it starts out clean. The value must not be null when it differs from the
                // current instance.
                if (value != base.CurrentInstance && value.DirtyHashCode == null)
                {
                    ResetDirty(value);
                }

                base.CurrentInstance = value;
            }
        }


        /// <summary>
        /// These members and the edit methods below call DiagramView directly, so they need a
        /// subclass that overrides it to return a view.
        /// </summary>
        public bool CanCut
        {
            get { return DiagramView.CanEditCut(); }
        }

        public bool CanCopy
        {
            get { return DiagramView.CanEditCopy(); }
        }

        public bool CanDelete
        {
            get { return DiagramView.CanEditDelete(); }
        }

        public bool CanPaste
        {
            get { return DiagramView.CanEditPaste(); }
        }

        public bool CanUndo
        {
            get { return DiagramView.CanUndo(); }
        }

        public bool CanRedo
        {
            get { return DiagramView.CanRedo(); }
        }

        public void PrintPreview()
        {
            // Errors are shown in an error box instead of propagating; the page setup and print
            // methods below do the same.
            try
            {
                DiagramView.PrintPreview();
            }
            catch (Exception x)
            {
                InfoBox.ShowError(x);
            }
        }

        public void PageSetup()
        {
            try
            {
                DiagramView.PageSetup();
            }
            catch (Exception x)
            {
                InfoBox.ShowError(x);
            }
        }

        public void Print(bool showDialog)
        {
            try
            {
                DiagramView.Print();
            }
            catch (Exception x)
            {
                InfoBox.ShowError(x);
            }
        }

        protected virtual void ResetDirty(IPersistable value)
        {
            GetPersister().ResetDirtyFlag(value);
        }

        protected void BuildToolbar(DiagramViewBase view)
        {
            // Does nothing while GetToolbarBuilder returns null, as it does in this class.
            DiagramToolbarBuilder builder = GetToolbarBuilder(IdeManager.Instance);
            builder?.BuildToolbar(Toolbar, view);
        }

        protected override void OnTimerTick()
        {
            base.OnTimerTick();
        }

        protected virtual DiagramToolbarBuilder GetToolbarBuilder(IIdeManager ideManager)
        {
            return null;
        }

        protected override void OnClosing(QuaneniaSoftware.UIStudio.Dock.TabbedMdiWindowClosingEventArgs e)
        {
            base.OnClosing(e);
            // The remaining handlers are detached in the Closed handler.
            CurrentInstanceChanged -= DocumentWindowDiagram_CurrentInstanceChanged;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolBarDiagram = new QuaneniaSoftware.UIStudio.Bar.ToolBar();
            this.timerDiagram = new System.Windows.Forms.Timer(this.components);
            this.labelLoadTime = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // toolBarDiagram
            // 
            this.toolBarDiagram.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolBarDiagram.Location = new System.Drawing.Point(0, 0);
            this.toolBarDiagram.Name = "toolBarDiagram";
            this.toolBarDiagram.Size = new System.Drawing.Size(200, 30);
            this.toolBarDiagram.TabIndex = 2;
            this.toolBarDiagram.Text = "toolBar1";
            // 
            // labelLoadTime
            // 
            this.labelLoadTime.AutoSize = true;
            this.labelLoadTime.Location = new System.Drawing.Point(3, 46);
            this.labelLoadTime.Name = "labelLoadTime";
            this.labelLoadTime.Size = new System.Drawing.Size(16, 13);
            this.labelLoadTime.TabIndex = 3;
            this.labelLoadTime.Text = "...";
            this.labelLoadTime.Visible = false;
            // 
            // DocumentWindowDiagram
            // 
            this.BackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.SystemColors.Info);
            this.Controls.Add(this.labelLoadTime);
            this.Controls.Add(this.toolBarDiagram);
            this.Name = "DocumentWindowDiagram";
            this.Size = new System.Drawing.Size(200, 225);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public virtual DiagramDocumentBase DiagramDocument
        {
            get { return null; }
        }

        public virtual DiagramViewBase DiagramView
        {
            get { return null; }
        }

        public void Cut()
        {
            DiagramView.EditCut();
        }

        public void Copy()
        {
            DiagramView.EditCopy();
        }

        public virtual void Paste()
        {
            DiagramView.EditPaste();
        }

        public void SelectAll()
        {
            DiagramView.SelectAll();
        }

        public void Delete()
        {
            DiagramView.EditDelete();
        }

        public void Undo(int commandCount = 1)
        {
            DiagramView.Undo(commandCount);
        }

        public void Redo(int commandCount = 1)
        {
            DiagramView.Redo(commandCount);
        }

        private void DocumentWindowDiagram_CurrentInstanceChanged(object sender, EventArgs e)
        {
            OnCurrentInstanceChanged();
        }

        private void DiagramView_ObjectContextClicked(object sender, Northwoods.Go.GoObjectEventArgs e)
        {
            OnObjectContextClicked(e);
        }

        protected virtual void OnObjectContextClicked(Northwoods.Go.GoObjectEventArgs e)
        {

        }

        protected virtual void OnCurrentInstanceChanged()
        {

        }

        private void DocumentWindowDiagram_Closed(object sender, QuaneniaSoftware.UIStudio.Dock.TabbedMdiWindowEventArgs e)
        {
            // Handlers are detached before the controls are cleared and the view is disposed, and
            // the current instance is disposed last. The timer's Tick handler is removed but the
            // timer itself is not stopped here.
            timerDiagram.Tick -= timerDiagram_Tick;
            Toolbar.CommandLinks.Clear();
            
            DiagramView.ObjectContextClicked -= DiagramView_ObjectContextClicked;
            IdeManager.SelectedDocumentChanged -= IdeManager_SelectedDocumentChanged;

            Controls.Clear();
            DiagramView.Dispose();

            if (CurrentInstance is IDisposable instance)
            {
                instance.Dispose();
            }
        }

        private void DocumentWindowDiagram_Initializing(object sender, QuaneniaSoftware.UIStudio.Dock.TabbedMdiWindowEventArgs e)
        {
            // The timer is started, context clicks are hooked only if a view already exists, and
            // the close cleanup is registered.
            timerDiagram.Start();
            
            if (DiagramView != null)
            {
                DiagramView.ObjectContextClicked += DiagramView_ObjectContextClicked;
            }

            Closed += DocumentWindowDiagram_Closed;
            
            timerDiagram.Interval = 1000;
            timerDiagram.Tick += timerDiagram_Tick;
        }

        private void timerDiagram_Tick(object sender, EventArgs e)
        {
            // Windows that are not selected leave their toolbar alone. Without a view, the
            // toolbar's previous enabled state decides; otherwise a frozen view disables the
            // toolbar and all its links.
            if (!ReferenceEquals(IdeManager.Instance.SelectedDocument, this))
            {
                return;
            }

            if (DiagramView != null)
            {
                toolBarDiagram.Enabled = !DiagramView.IsFrozen;
            }
            if (toolBarDiagram.Enabled == false)
            {
                IdeManager.SetEnabledDisabled(Toolbar.CommandLinks, false);
            }
            else
            {
                IdeManager.SetEnabledDisabled(Toolbar.CommandLinks, true);
            }
            IdeManager.RefreshEnabledDisabled(Toolbar.CommandLinks);
        }

        protected virtual void FindNodeInFlow(string actionName)
        {
        }

        protected virtual List<string> SearchInDiagram(string objectName)
        {
            return null;
        }

        public void Find()
        {
            // SearchInDiagram, which returns null in this class, fills the item list.
            // FindNodeInFlow runs only on OK with a non-empty result.
            var form = new FormFindItem
            {
                ItemList = SearchInDiagram(string.Empty)
            };
            var diagResult = form.ShowDialog();

            if (diagResult == DialogResult.OK && !string.IsNullOrEmpty(form.Result))
            {
                FindNodeInFlow(form.Result);
            }
        }
    }
}
