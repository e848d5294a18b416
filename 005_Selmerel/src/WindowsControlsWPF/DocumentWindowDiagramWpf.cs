/*
 * A document window that hosts a diagram view under a toolbar and forwards editing, undo/redo,
 * print and find commands to that view; each command does nothing while no view is set. Assigning
 * DiagramView places the view in the content area and links it back to this window. Initializing
 * creates a one-second timer. Its ticks enable the toolbar and refresh its command states only
 * while this window is the selected document. Subclasses supply the toolbar builder, the search
 * and the node lookup through virtual hooks. Close and Closed detach the IDE, view and timer
 * handlers, clear the toolbar links and dispose the current instance if it is disposable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;

namespace Selmerel.WindowsControlsWPF
{
    public class DocumentWindowDiagramWpf : DocumentWindowPersistableBaseWPF, ISupportsPrintAndPreview, ISupportsPrint,
        ISupportsFind, IDocumentWindowDiagram, IDocumentWindowFile, IDocumentWindowContentControl
    {
        protected WPFToolbar ToolBarDiagram;
        protected ContentControl DiagramControl;
        protected Label LabelLoadTime;

        /// <summary>
        /// Backing field for DiagramView; assign it through the property so that Initialize runs on
        /// every change.
        /// </summary>
        private DiagramViewBaseWPF        _diagramView;
        /// <summary>
        /// Created in Initializing rather than in the constructor, so it stays null until then, and
        /// DisposeTimer checks for that.
        /// </summary>
        protected  DispatcherTimer       TimerDiagram;

        public DocumentWindowDiagramWpf(IDocumentWindow holder) : base(holder)
        {
            InitializeComponent();

            // Routes the base class's instance changes to the OnCurrentInstanceChanged hook;
            // Closed unsubscribes it.
            CurrentInstanceChanged += DocumentWindowDiagram_CurrentInstanceChanged;
        }

        public override IPersistable CurrentInstance
        {
            get => base.CurrentInstance;
            set
            {
                if (value != base.CurrentInstance)
                {
                    // Only a different instance gets here, and if it has no dirty hash yet the
                    // persister resets its dirty flag before the base setter stores it; a null
                    // value also reaches ResetDirty.
                    if (value?.DirtyHashCode == null)
                    {
                        ResetDirty(value);
                    }
                }

                base.CurrentInstance = value;
            }
        }

        /// <summary>
        /// Each Can* property asks the view and reports false when no view is set.
        /// </summary>
        public bool CanCut => DiagramView?.CanEditCut() ?? false;

        public bool CanCopy => DiagramView?.CanEditCopy() ?? false;

        public virtual bool CanDelete => DiagramView?.CanEditDelete() ?? false;

        public bool CanPaste => DiagramView?.CanEditPaste() ?? false;

        public bool CanUndo => DiagramView?.CanUndo() ?? false;

        public bool CanRedo => DiagramView?.CanRedo() ?? false;
        
        public bool ToolBarVisible
        {
            get => ToolBarDiagram.IsVisible;
            // Collapsed rather than Hidden, so the Auto-height toolbar row shrinks to nothing and
            // the diagram takes the space.
            set => ToolBarDiagram.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        protected virtual void ResetDirty(IPersistable value)
        {
            GetPersister().ResetDirtyFlag(value);
        }

        public void BuildToolbar(DiagramViewBaseWPF view)
        {
            // Does nothing unless a subclass overrides GetToolbarBuilder, because the base version
            // returns null.
            GetToolbarBuilder()?.BuildToolbar(ToolBarDiagram, view);
        }

        protected virtual DiagramToolbarBuilder GetToolbarBuilder()
        {
            return null;
        }

        /// <summary>
        /// Full teardown: unlike Close it also disposes the diagram view and drops the view and
        /// toolbar references, so forwarded commands and Can* properties become no-ops afterwards.
        /// </summary>
        public override void Closed()
        {
            CurrentInstanceChanged -= DocumentWindowDiagram_CurrentInstanceChanged;

            DisposeTimer();

            ToolBarDiagram?.CommandLinks?.Clear();

            if (DiagramView != null)
            {
                DiagramView.ObjectContextClicked -= DiagramView_ObjectContextClicked;
                DiagramView.Dispose();
            }

            IdeManager.Instance.SelectedDocumentChanged -= IdeManager_SelectedDocumentChanged;

            // Detaches the grid from the window before the current instance is disposed.
            Content = null;
            (CurrentInstance as IDisposable)?.Dispose();

            // Goes through the setter, so Initialize also clears DiagramControl's content.
            DiagramView = null;
            ToolBarDiagram = null;
        }

        private void DisposeTimer()
        {
            if (TimerDiagram != null)
            {
                // Unhooks the tick handler so later ticks no longer reach this window.
                TimerDiagram.Tick -= timerDiagram_Tick;
            }
        }


        private void Initialize()
        {
            // The host control and the view are checked separately because the setter can run with
            // either one missing, including a null view during teardown.
            if (DiagramControl != null)
            {
                DiagramControl.Content = DiagramView;
            }

            // link to the parent DesignWindow.
            // Providing the DesignWindow reference will allow designer to access the flowpad
            if (DiagramView != null)
            {
                DiagramView.DiagramWindow = this;
            }
        }

        #region Forwarded Commands

        public void Cut()
        {
            DiagramView?.EditCut();
        }

        public void Copy()
        {
            DiagramView?.EditCopy();
        }

        public virtual void Paste()
        {
            DiagramView?.EditPaste();
        }

        public void SelectAll()
        {
            DiagramView?.SelectAll();
        }

        public void Delete()
        {
            DiagramView?.EditDelete();
        }

        /// <summary>
        /// One step by default; the count goes to the view unchanged.
        /// </summary>
        public void Undo(int commandCount = 1)
        {
            DiagramView?.Undo(commandCount);
        }

        public void Redo(int commandCount = 1)
        {
            DiagramView?.Redo(commandCount);
        }

        #endregion
        /// <summary>
        /// A two-row grid: the toolbar sits in an Auto-height row on top and the diagram host fills
        /// the star-sized row below.
        /// </summary>
        private void InitializeComponent()
        {
            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            ToolBarDiagram = new WPFToolbar { Name = "Toolbar" };
            Grid.SetRow(ToolBarDiagram, 0);
            Grid.SetColumn(ToolBarDiagram, 0);

            DiagramControl = new ContentControl
            {
                Name = "DiagramControl",
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch
            };
            Grid.SetRow(DiagramControl, 1);
            Grid.SetColumn(DiagramControl, 0);

            grid.Children.Add(ToolBarDiagram);
            grid.Children.Add(DiagramControl);

           
            Content = grid;
        }
        
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Skips the IDE subscription at design time so the designer does not touch the
            // IdeManager singleton; the new DependencyObject serves only as the argument for the
            // design-mode check.
            if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                IdeManager.Instance.SelectedDocumentChanged += IdeManager_SelectedDocumentChanged;
            }
        }

        private void IdeManager_SelectedDocumentChanged(object sender,
            DocumentWindowsEventArgs e)
        {
            if (DiagramView == null)
            {
                return;
            }

            // Editors show only while this window is the IDE's selected document, so every other
            // diagram window hides them when the selection moves.
            DiagramView.ShowEditors = Equals(IdeManager.Instance.SelectedDocument, this);
        }

        #region ISupportsPrintAndPreview Members

        public void PrintPreview()
        {
            // Errors from the view go to an error box instead of propagating to the caller, as
            // they also do in PageSetup and Print.
            try
            {
                DiagramView?.PrintPreview();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        public void PageSetup()
        {
            try
            {
                DiagramView?.PageSetup();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        #endregion

        #region ISupportsPrint Members

        public void Print(bool showDialog)
        {
            try
            {
                DiagramView?.Print();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        #endregion

        private void DocumentWindowDiagram_CurrentInstanceChanged(object sender, EventArgs e)
        {
            OnCurrentInstanceChanged();
        }

        private void DiagramView_ObjectContextClicked(object sender, EventArgs e)
        {
            OnObjectContextClicked(e);
        }

        protected virtual void OnObjectContextClicked(EventArgs e) { }

        protected virtual void OnCurrentInstanceChanged() { }

        /// <summary>
        /// Lighter than Closed: it runs the base close first, then detaches the handlers and
        /// content and disposes the current instance, but it keeps the view and toolbar references
        /// and does not dispose the view.
        /// </summary>
        public override void Close(TabbedMdiWindowCloseReason reason)
        {
            base.Close(reason);
            DisposeTimer();

            // for handling any closing (from backstage document X button)
            ToolBarDiagram?.CommandLinks.Clear();

            if (DiagramView != null)
            {
                DiagramView.ObjectContextClicked -= DiagramView_ObjectContextClicked;
            }
            IdeManager.Instance.SelectedDocumentChanged -= IdeManager_SelectedDocumentChanged;

            Content = null;
            (CurrentInstance as IDisposable)?.Dispose();
        }

        public override void Initializing()
        {
            base.Initializing();

            TimerDiagram = new System.Windows.Threading.DispatcherTimer();
            TimerDiagram.Start();
            // The context-click hook is attached only if DiagramView was already assigned when
            // Initializing runs.
            if (DiagramView != null)
            {
                DiagramView.ObjectContextClicked += DiagramView_ObjectContextClicked;
            }
            TimerDiagram.Interval = TimeSpan.FromSeconds(1);
            TimerDiagram.Tick += timerDiagram_Tick;
        }

        private void timerDiagram_Tick(object sender, EventArgs e)
        {
            // Ticks in unselected windows return at once, so only the selected diagram refreshes
            // its toolbar each second.
            var documentIsSelected = Equals(IdeManager.Instance.SelectedDocument, this);
            if (!documentIsSelected)
            {
                return;
            }

            if (ToolBarDiagram != null)
            {
                // With no view the comparison is null == false, which is false, so the toolbar is
                // disabled; it is enabled only for an existing view that is not frozen.
                ToolBarDiagram.Enabled = DiagramView?.IsFrozen == false;

                IdeManager.Instance.RefreshEnabledDisabled(ToolBarDiagram.CommandLinks);
            }
        }

        protected virtual void FindNodeInFlow(string actionName) { }

        /// <summary>
        /// The base version returns null, and FormFindItemWpf's ItemList setter then leaves the
        /// combo unpopulated.
        /// </summary>
        protected virtual List<string> SearchInDiagram(string objectName)
        {
            return null;
        }

        public void Find()
        {
            // Asks for matches to an empty name and fills the dialog's combo with whatever list
            // comes back.
            var form = new FormFindItemWpf { ItemList = SearchInDiagram(string.Empty) };

            // Check if the dialog is accepted (OK button clicked)
            if (form.ShowDialog() == true && !string.IsNullOrWhiteSpace(form.Result))
            {
                // Result comes from the combo's selected item, so typed text with no selected
                // entry gives null and no search runs.
                FindNodeInFlow(form.Result);
            }
        }

        public virtual void RefreshDiagram()
        {
            var diagram = DiagramView?.DiagramDocument;
            diagram?.RefreshDiagram(false);
        }

        public virtual void SetDiagramColor()
        {
            var diagram = DiagramView?.DiagramDocument;
            diagram?.SetDiagramColor();
        }

        /// <summary>
        /// The base returns null. This is separate from DiagramView.DiagramDocument, which
        /// RefreshDiagram and SetDiagramColor use.
        /// </summary>
        public virtual IDiagramDocument DiagramDocument => null;

        public virtual DiagramViewBaseWPF DiagramView
        {
            get => _diagramView;
            set
            {
                _diagramView = value;
                Initialize();
            }
        }

        /// <summary>
        /// The view acts as the undo/redo observer, so there is none until a view is assigned.
        /// </summary>
        protected override IUndoRedoCommandObserver GetObserver() => DiagramView;
    }
}
