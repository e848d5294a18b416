/*
 * Hosts a data model document in a docking window whose diagram area is a tab strip of subject
 * areas docked at the bottom, with one diagram view per tab. The SubjectAreaManager created in the
 * constructor owns those views. DiagramView resolves to the default view while only one tab exists
 * and to the selected subject area's view otherwise, while the document itself is always reached
 * through the default view's data model. Saving passes the default view and then all subject-area
 * views to one DataModelFlowDiagramPersister before the base save runs. The window also adds data
 * model menus to the main menu and detaches its static event handlers in Closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Docking;
using QuaneniaSoftware.Windows.Themes;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.DataModel;
using Selmerel.TransferFlowUI;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;
using Selmerel.Persistence;
using System.Windows.Input;

namespace Selmerel.TransferControls
{
    public class DocumentWindowDataModelBaseWpf :
	    DocumentWindowDiagramWpf,
        ISupportsVerify,
        ISupportsCutCopyPaste,
        ISupportsCopy,
        ISupportsUndoRedo,
        ISupportsGoToItem,
        IWindowWithSubjectAreas,
        IAcceptItem
    {
        /// <summary>
        /// Created once in the constructor, after the design-mode return, so it is null for a
        /// window built in design mode; DiagramView and DefaultView both go through it at run time.
        /// </summary>
        protected readonly SubjectAreaManager  SubjectAreaManager;

        /// <summary>
        /// Set as the diagram control's content before the design-mode check, so it exists in every
        /// mode; its tab count decides which view DiagramView returns.
        /// </summary>
        private AdvancedTabControl _tabStripSubjectAreas;
        /// <summary>
        /// Holds the Tools menu commands added by AddCommandsToMainMenu so
        /// RemoveCommandsFromMainMenu can remove them by full name; it stays null until the first
        /// add, which is why the removal uses a null-conditional call.
        /// </summary>
        private ISelmerelBarCommand[] _mainMenuCommands;

	    /// <summary>
	    /// Delete is refused while the document's current view is a DataModelFlowDiagramInfo, and
	    /// otherwise needs at least one selected item in the active view; when the as-cast gives
	    /// null, the is-test is false and only the selection counts.
	    /// </summary>
	    public override bool CanDelete =>
		    !((DataModelDocument as DataModelDocument)?.CurrentView is DataModelFlowDiagramInfo) &&
		    DiagramView.Selection.Any();

        /// <summary>
        /// Collects the View and Edit menu additions made in AddToMainMenu; they take effect when
        /// ApplyChanges is called there.
        /// </summary>
        private readonly MainMenuModifier _mainMenuModifier = new MainMenuModifier(true);

        public DocumentWindowDataModelBaseWpf(IDocumentWindow holder)
            : base(holder)
        {
            // Runs before the design-mode return, so the designer also gets the tab strip.
            InitializeDiagramControl();
            if (DesignMode)
            {
                return;
            }
            FileType = Localizable.DocDesc.DataModel.DocWinStr;
            FileTypes = new[] { Selmerel.Core.FileType.Mdl };
            MruTag = "Data Model";
            Name = "DocumentWindowDataModelBase";

            // Must be created before anything reads DiagramView, DefaultView or DataModelDocument,
            // because all of them resolve through the manager.
            SubjectAreaManager = new SubjectAreaManager(this);
            // These subscriptions are removed in Closed, so the static IdeManager and
            // ThemeManager do not keep this window reachable after it closes.
            IdeManager.Instance.SelectedDocumentChanged += InstanceOnSelectedDocumentChanged;
            ThemeManager.CurrentThemeChanged += ThemeManager_CurrentThemeChanged;
        }

        public override void Closed()
        {
            IdeManager.Instance.SelectedDocumentChanged -= InstanceOnSelectedDocumentChanged;
            ThemeManager.CurrentThemeChanged -= ThemeManager_CurrentThemeChanged;
            base.Closed();
        }

        private void ThemeManager_CurrentThemeChanged(object sender, EventArgs e)
        {
            // Guards against a theme change arriving while the tab strip is null.
            if (_tabStripSubjectAreas is null)
            {
                return;
            }
            // Re-reads SelectedItemColor so the active tab follows the new theme; the cast
            // requires that resource to be a SolidColorBrush.
            _tabStripSubjectAreas.TabBackgroundActiveSelected = (SolidColorBrush)FindResource("SelectedItemColor");
        }

        private void InitializeDiagramControl()
        {
            // FindResource throws if SelectedItemColor cannot be found, so the resource must be
            // available when the window is constructed.
            _tabStripSubjectAreas = new AdvancedTabControl
            {
                TabStripPlacement = Dock.Bottom,
                AllowDrop = true,
                HasTabImages = true,
                FontSize = 12,
                TabBackgroundActiveSelected = (SolidColorBrush)FindResource("SelectedItemColor"),
            };
            // A right-click selects the tab under the pointer before the context menu opens, so
            // the menu acts on that subject area.
            _tabStripSubjectAreas.MouseRightButtonUp += TabStripSubjectAreasOnMouseRightButtonUp;
            DiagramControl.Content = _tabStripSubjectAreas;
            
        }

        
        private void TabStripSubjectAreasOnMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only clicks whose routed source is a TabItem select a tab and show the menu; clicks
            // on other parts of the strip are ignored.
            if (e.Source is TabItem tabItem)
            {
                tabItem.IsSelected = true;
                ShowPopupMenu();
            }
        }

        private void InstanceOnSelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
        {
            if (DiagramView is DiagramViewDataModelBaseWpf diagramView)
            {
                // The progress form is shown only while this window is the selected document, so
                // switching away turns it off for this window's active view.
                diagramView.ShowProgressForm = Equals(e.Window, this);
            }
        }

        /// <summary>
        /// Reaches the document through the default view's data model; the direct casts throw
        /// InvalidCastException if the default view is not a DiagramViewDataModelGeneralWpf, or if
        /// its model does not implement IContainsFlowDocument.
        /// </summary>
        public DataModelDocumentBase DataModelDocument => (DataModelDocumentBase)((IContainsFlowDocument)DefaultViewDataModel.DataModel).FlowDocument;

        FlowDocument IWindowWithSubjectAreas.CurrentInstance
        {
            get => (FlowDocument) CurrentInstance;
            set => CurrentInstance = value;
        }

        public AdvancedTabControl SubjectAreaTabstrip => _tabStripSubjectAreas;

        IDiagramFlowDocument IWindowWithSubjectAreas.DiagramDocument
        {
            get => DiagramDocument;
            set { }
        }

        internal DiagramDocumentDataModelBase DiagramDocument { get; set; }

        /// <summary>
        /// With a single tab the default view is used; otherwise the manager's selected view is.
        /// For example, with the default tab plus two subject areas and the third tab selected,
        /// callers act on the third tab's view.
        /// </summary>
        public override DiagramViewBaseWPF DiagramView =>
            _tabStripSubjectAreas.Items.Count == 1 ? DefaultView : SubjectAreaManager.GetSelectedView();

        public DiagramViewFlowBaseWpf DefaultView => SubjectAreaManager.DefaultView;

        private DiagramViewDataModelGeneralWpf DefaultViewDataModel
        {
            get => (DiagramViewDataModelGeneralWpf)DefaultView;
        }

        /// <summary>
        /// Builds a view for a stored view description. When viewInfo is not a
        /// DataModelFlowDiagramInfo, the view keeps its default settings; otherwise five display
        /// settings are copied inside a single BatchUpdateProperties call.
        /// </summary>
        public virtual DiagramViewFlowBaseWpf CreateDiagramView(FlowDiagramView viewInfo)
        {
            var modelSaInfo = viewInfo as DataModelFlowDiagramInfo;
            var diagramView = new DiagramViewDataModelBaseWpf();

            if (modelSaInfo == null)
            {
                return diagramView;
            }

            diagramView.BatchUpdateProperties(() =>
            {
                diagramView.ViewLevel = modelSaInfo.DataModelViewMode;
                diagramView.ShowDataTypes = modelSaInfo.ShowDataTypes;
                diagramView.ShowAliases = modelSaInfo.ShowAliases;
                diagramView.ViewOptions = modelSaInfo.ViewOptions;
                diagramView.ShowVerbs = modelSaInfo.ShowVerbs;
            });

            return diagramView;
        }

        /// <summary>
        /// Creates a view with only its name set; no display settings are copied.
        /// </summary>
        public virtual DiagramViewFlowBaseWpf CreateDiagramView(string viewName)
        {
            return new DiagramViewDataModelBaseWpf
            {
                Name = viewName,
            };
        }

        public void ShowPopupMenu() { GetPopupMenu().Show(this); }

        public override void RefreshDiagram()
        {
            // RefreshDiagram and RefreshDiagramWithAutoLayout both refresh only the default view
            // and differ only in the flag, which is true for the auto-layout variant.
            DefaultView.RefreshDiagram(false);
        }

        public void RefreshDiagramWithAutoLayout()
        {
            DefaultView.RefreshDiagram(true);
        }

        public override void SetDiagramColor()
        {
            // Colours only the active view. With new colours enabled it uses the skin's DataModel
            // canvas background; otherwise it uses the fixed ARGB value.
            DiagramView.PaperColor = new SolidColorBrush(FlowColors.USE_NEW_COLORS ?
                                        FlowColors.GetColor(FlowColors.DiagramSkin.Canvas["DataModel"].BackgroundColor)
                                        : Color.FromArgb(255, 245, 245, 245));
        }


        public virtual ModelBrowserBaseTreeWPF CreateDataModelBrowserTree()
        {
            return new ModelBrowserBaseTreeWPF();
        }

        public void BeginRenameView()
        {
            SubjectAreaManager.BeginRenameView();
        }

        public void SetSelectedSubjectArea(string name)
        {
            this.SubjectAreaManager.SetSelectedSubjectArea(name);
        }

        public DatamodelBrowserToolbarBuilder CreateDataModelBrowserToolbarBuilder(ModelBrowserBaseControlWPF control)
        {
            return new DatamodelBrowserToolbarBuilder(control);
        }

        public void GoToItem(string itemName)
        {
            try
            {
                // While the diagram control is still loading, the same call is queued to run after
                // loading finishes, so a jump requested during open is deferred instead of
                // searching a half-loaded diagram.
                var diagramControl = DiagramDocument?.DiagramControl;
                if (diagramControl?.IsLoading == true)
                {
                    diagramControl?.AddActionToPostLoadQueue(() => GoToItem(itemName));
                    return;
                }

                // Searches only the default view. A miss shows the localized not-found message
                // containing the name, and any exception is shown in an error box instead of
                // propagating.
                var found = DefaultView.GoToItem(itemName);
                if (!found)
                {
                    InfoBoxWPF.ShowMessage(string.Format(Localizable.Messages.P0NotFound.Text, itemName));
                }
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        protected IEnumerable<DiagramViewBaseWPF> GetAllViews()
        {
            return SubjectAreaManager.GetAllViews();
        }


        public PopupMenuBase GetPopupMenu()
        {
            return BuildPopupMenu();
        }


        protected PopupMenuBase BuildPopupMenu()
        {
            // A new context menu is built on every call and added to the IDE bar manager's popup
            // menu collection before being returned.
            var popupMenu = new DatamodelViewToolbarBuilder().BuildViewContextMenu();
            IdeManager.Instance.BarManager.PopupMenus.Add(popupMenu);
            return popupMenu;
        }

        protected override IObjectPersister CreatePersister()
        {
            return new DataModelDocumentPersister(null, false);
        }

        public FlowDiagramPersister CreateDiagramPersister()
        {
            return new DataModelFlowDiagramPersister();
        }

        public override void NewObject()
        {
            // Makes the document already held by the default view the current instance instead of
            // creating a new one.
            CurrentInstance = DataModelDocument;
        }

        public override bool Save()
        {
            // Passes the document with the default view, and then with all subject-area views, to
            // the same persister; only after both succeed does the base save run, and an exception
            // in either step skips it.
            var dataModelDocument = ((IContainsFlowDocument)DefaultViewDataModel.DataModel).FlowDocument;

            var dataModelPersister = new DataModelFlowDiagramPersister();
            dataModelPersister.Save(
                dataModelDocument,
                DefaultView);

            var allViews = SubjectAreaManager.GetAllViews();

            dataModelPersister.Save(dataModelDocument, allViews);

            return base.Save();
        }

        public override string FilePath
        {
            get => base.FilePath;
            set
            {
                // Keeps the document's Name equal to the window's file path; the null check skips
                // renaming when no document is set.
                base.FilePath = value;

                if (DataModelDocument is not null)
                {
                    DataModelDocument.Name = value;
                }
            }
        }

        public void RefreshInstance()
        {
            // Performs the same first step as Save, passing only the default view to the
            // persister, without touching subject-area views or writing the file.
            var dataModelPersister = new DataModelFlowDiagramPersister();
            dataModelPersister.Save(
                ((IContainsFlowDocument)DefaultViewDataModel.DataModel).FlowDocument,
                DefaultView);
        }

		protected override void OnCurrentInstanceChanged()
		{
			// Rebuilds the subject-area views whenever the current instance changes, so the tabs
			// match the document now shown.
			SubjectAreaManager.SetupViews();
		}

		private void AddToMainMenu()
        {
            var commandBuilder = new DataModelGeneralToolbarBuilder();
            var zoomPopupCommand = commandBuilder.BuildZoomPopupCommand();

            // Zoom and appearance items are placed before the View entry and edit items after the
            // Edit entry; none of them appear until ApplyChanges runs.
            _mainMenuModifier.Add("Main.View", CommandAddType.Before, zoomPopupCommand);
            _mainMenuModifier.Add("Main.View", CommandAddType.Before, commandBuilder.BuildAppearanceForViewMenu());
            _mainMenuModifier.Add("Main.Edit", CommandAddType.After, commandBuilder.BuildEditForViewMenu());

            _mainMenuModifier.ApplyChanges();
        }
		protected override void AddCommandsToMainMenu()
		{
            base.AddCommandsToMainMenu();

            // The direct cast requires any GetToolbarBuilder override to return a
            // DataModelToolbarBuilder or a subclass of it, otherwise adding menus throws.
            var toolbarBuilder = (DataModelToolbarBuilder)GetToolbarBuilder();
            _mainMenuCommands = new ISelmerelBarCommand[]
			{
				toolbarBuilder.BuildDataModelWarehouseMenu(),
                toolbarBuilder.BuildDataModelDiscoverMenu(),
				toolbarBuilder.BuildDataModelMenu(),
				toolbarBuilder.BuildDataModelDatabaseMenu()
			};

			// Each of the four data model menus goes under Tools and is remembered in
			// _mainMenuCommands for later removal.
			_mainMenuCommands.ForEach(command => AddCommandToMenu(command, MainMenuPositions.Tools));

            AddToMainMenu();
        }

		protected override void RemoveCommandsFromMainMenu()
		{
            base.RemoveCommandsFromMainMenu();

            // Removes the Tools commands recorded in AddCommandsToMainMenu, matching them by full
            // name.
            _mainMenuCommands?.ForEach(command => RemoveCommandFromMenu(command.FullName));
        }

		protected override DiagramToolbarBuilder GetToolbarBuilder()
        {
            return new DataModelToolbarBuilder();
        }

        protected override List<string> SearchInDiagram(string objectName)
        {
            var lineageParams = new LineagePath(objectName, false, true);
            return DiagramDocument != null ? new List<string>() : null;
        }

        protected override void FindNodeInFlow(string actionName)
        {
            // Acts only when the active view is a DiagramViewDataModelBaseWpf; any other view
            // ignores the request.
            if (DiagramView is DiagramViewDataModelBaseWpf diagramViewDataModel)
            {
                diagramViewDataModel.GoToItem(actionName);
            }
        }

        public void AcceptItem(ToolboxItem item)
        {
            // Null items are ignored; any other item is handed to the active view's toolbox
            // double-click handling.
            if (item == null)
            {
                return;
            }

            if (DiagramView is DiagramViewDataModelBaseWpf diagramViewDataModel)
            {
                diagramViewDataModel.ProcessToolboxDoubleClick(item);
            }
        }

        #region Multi-select copy/cut/paste

        /// <summary>
        /// These explicit implementations route the interface calls to the inherited members of the
        /// same names.
        /// </summary>
        bool ISupportsCopy.CanCopy => CanCopy;
        void ISupportsCopy.Copy() => Copy();

        bool ISupportsCutCopyPaste.CanCut => CanCut;

        bool ISupportsCutCopyPaste.CanPaste => CanPaste;

        void ISupportsCutCopyPaste.Cut() => Cut();

        void ISupportsCutCopyPaste.SelectAll() => SelectAll();

        void ISupportsCutCopyPaste.Delete() => Delete();

        #endregion

        #region ISupportsVerify members

        /// <summary>
        /// Each read calls the persister's CloneObject on the current document and returns that
        /// result for verification.
        /// </summary>
        public object VerifyObject => GetPersister().CloneObject(DataModelDocument);

        #endregion ISupportsVerify members

        
        #region Undo/Redo

        bool ISupportsUndoRedo.CanUndo => CanUndo;
        bool ISupportsUndoRedo.CanRedo => CanRedo;
        /// <summary>
        /// Undo and Redo pass the command count through unchanged.
        /// </summary>
        void ISupportsUndoRedo.Undo(int commandCount) => Undo(commandCount);
        void ISupportsUndoRedo.Redo(int commandCount) => Redo(commandCount);

        void IWindowWithSubjectAreas.BuildToolbar(DiagramViewBaseWPF view)
        {
            // Exposes the inherited BuildToolbar to callers that hold the window only as
            // IWindowWithSubjectAreas.
            BuildToolbar(view);
        }

        #endregion Undo/Redo
    }
}
