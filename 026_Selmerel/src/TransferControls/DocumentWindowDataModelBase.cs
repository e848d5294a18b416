/*
 * Shows a data model document in a WinForms window as several diagram views, one per tab of
 * tabStripSubjectAreas. Once a document is loaded, the first tab is always the "Default" view,
 * named views follow, and a trailing page keyed NewKey acts as an "add view" button.
 * OnCurrentInstanceChanged binds the document, rebuilds the tabs, registers this window as the
 * document's observer and restores stored layouts. Save writes the layouts back into the document.
 * When the document reports a transaction through DocumentModified, view additions, removals and
 * renames are copied onto the tabs. Selecting a tab records its key as the document's
 * SelectedView, and renaming a tab asks the document to rename the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Layout;
using QuaneniaSoftware.UIStudio.TabStrip;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.DataModel;
using Selmerel.WindowsControls;
using Selmerel.IDE;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.UserInterface;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;


namespace Selmerel.TransferControls
{
    /// <summary>
    /// Most tab work goes through the page Key, which equals the view name. The cut, copy, paste
    /// and undo interfaces at the end only forward to the base diagram window.
    /// </summary>
    public class DocumentWindowDataModelBase : DocumentWindowDiagram, ISupportsVerify, ISupportsCutCopyPaste,
        ISupportsCopy, ISupportsUndoRedo, ISupportsGoToItem, IDocumentObserver
    {
        /// <summary>
        /// Key and name of the first view. It cannot be renamed, gets no tab context menu, is moved
        /// back to the front when dragged, and no other view may be renamed to it, compared without
        /// case.
        /// </summary>
        public const string DEFAULT_NAME = "Default";
        private readonly bool _Suspended;
        /// <summary>
        /// Key of the trailing add-view page. That page never holds a view control, and every
        /// selection change to it is canceled.
        /// </summary>
        private const string NewKey = "$$NEW$$";
        /// <summary>
        /// True while OnCurrentInstanceChanged rebuilds the tabs, so the selections that AddView
        /// makes during loading are not written to the document's SelectedView.
        /// </summary>
        private bool _IsLoading;
        /// <summary>
        /// Set once the add-view dialog closes, whether with OK or not. The next SelectionChanging
        /// is then canceled and the flag cleared, but only when the document is a
        /// DataModelDocument.
        /// </summary>
        private bool canceledNewView;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DocumentWindowDataModelBase()
        {
            InitializeComponent();
            // In the designer the method stops after InitializeComponent, so no localized text,
            // icons or default view are set up there.
            if (DesignMode)
            {
                return;
            }

            FileType = Localizable.DocDesc.DataModel.DocWinStr;
            FileTypes = FileTypes.DataModel;
            MruTag = "Data Model";
            // The Default page must exist before anything reads DefaultView or DataModelDocument,
            // because GetDefaultView throws when the strip has no pages.
            AddDefaultPage();
            // The paper colour comes from the skin's "DataModel" canvas entry when the new colours
            // are on, and otherwise is a fixed light grey (245, 245, 245).
            if (FlowColors.USE_NEW_COLORS)
            {
                DiagramView.Document.PaperColor = FlowColors.GetColor(FlowColors.DiagramSkin.Canvas["DataModel"].BackgroundColor).ColorToColor();
            }
            else
            {
                DiagramView.Document.PaperColor = Color.FromArgb(245, 245, 245);
            }

            Image = IconManager.GetImage(Localizable.Images.DataModel16);
            IsObserving = true;
        }

        /// <summary>
        /// Factory used by both view-creating AddView overloads, so a subclass can supply its own
        /// view type for every tab.
        /// </summary>
        protected virtual DiagramViewDataModelBase CreateDiagramViewDataModel()
        {
            return new DiagramViewDataModelBase();
        }

        /// <summary>
        /// Overridable factories for the model browser tree and its toolbar builder. The base
        /// versions create the plain types.
        /// </summary>
        public virtual ModelBrowserBaseTree CreateDataModelBrowserTree()
        {
            return new ModelBrowserBaseTree();
        }

        public virtual DatamodelBrowserToolbarBuilder CreateDataModelBrowserToolbarBuilder(IIdeManager manager, ModelBrowserBaseControl control)
        {
            return new DatamodelBrowserToolbarBuilder(control);
        }

		#region Properties

        /// <summary>
        /// Always read through the first tab's view, whatever tab is selected. It is null until
        /// AddView or OnCurrentInstanceChanged binds a document to that view.
        /// </summary>
        public DataModelDocumentBase DataModelDocument { get { return DefaultView.DataModel.FlowDocument; } }

        /// <summary>
        /// Assigned in OnCurrentInstanceChanged to the default view's DataModel, and read by
        /// SearchInDiagram. It stays null until a document is loaded.
        /// </summary>
        internal DiagramDocumentDataModelBase DiagramDocument { get; set; }

        public override DiagramViewBase DiagramView
        {
            get
            {
                // With a single page, that page is Default. Otherwise the selected page's view is
                // returned, which is null if the selected page has no control. Example: with pages
                // [Default, Sales, +] and Sales selected, this gives the Sales view.
                if (tabStripSubjectAreas.Pages.Count == 1)
                {
                    return DefaultView;
                }

                return GetSelectedView();
            }
        }

        /// <summary>
        /// Null when the first page's control is not a DiagramViewDataModelBase.
        /// </summary>
        protected DiagramViewDataModelBase DefaultView { get { return GetDefaultView() as DiagramViewDataModelBase; } }

        public bool IsObserving { get; set; }

        #endregion

        #region Observer Methods

        /// <summary>
        /// Observer callback from the document. View-level transaction items are copied onto the
        /// tabs, the tab the transaction names becomes the current one, and the current diagram is
        /// then redrawn.
        /// </summary>
        public void DocumentModified(DocumentTransactionBase transaction)
        {
            try
            {
                var dataModelTransaction = (FlowDocumentTransaction)transaction;

                // Keeps only view-related items. AddedToView has no case in the switch below, but
                // its presence still counts as a view change and forces the redraw further down.
                var views = dataModelTransaction?.Items?.Where(x =>
                x != null &&
                (x.ActionType == TransactionActionType.ViewAdded ||
                x.ActionType == TransactionActionType.ViewRemoved ||
                x.ActionType == TransactionActionType.ViewRenamed ||
                x.ActionType == TransactionActionType.AddedToView)) ?? null;

                var isViewModified = views?.Any() ?? false;

                if (views != null)
                foreach (var item in views)
                {
                    switch (item.ActionType)
                    {
                        case TransactionActionType.ViewAdded:
                            var added = (FlowDocumentViewChange)item.Value;
                            AddView(added.ViewName);
                            break;
                        case TransactionActionType.ViewRemoved:
                            var removed = (FlowDocumentViewChange)item.Value;
                            RemoveView(removed.ViewName);
                            break;
                        case TransactionActionType.ViewRenamed:
                            var changed = (FlowDocumentViewChange)item.Value;
                            RenameView(changed.ViewNameBefore, changed.ViewName);
                            break;
                    }
                }

                // Selecting the tab named by the transaction fires the strip's selection events,
                // so SelectedView is updated as well, unless the window is loading.
                if (!string.IsNullOrEmpty(dataModelTransaction.CurrentView))
                {
                    SetViewTab(dataModelTransaction.CurrentView);
                }

                // Redraws whenever a view item was seen or the current tab is not Default. A
                // transaction that only touches the Default view skips this step.
                if (isViewModified || DiagramView?.Name != DEFAULT_NAME)
                {
                    (DiagramView as DiagramViewDataModelBase).DiagramDocument.RefreshDiagram();
                }
            }
            catch (TransferException exc)
            {
                // Only TransferException is caught and shown. Any other exception goes on to the
                // code that raised the transaction.
                InfoBox.ShowError(exc);
            }
        }

        public void SetSelectedSubjetArea(string viewName)
        {
            SetViewTab(viewName);
        }

        /// <summary>
        /// Searches the Default view only, not the selected one. A not-found result shows a
        /// formatted message containing the item name, and any exception is shown as an error.
        /// </summary>
        public void GoToItem(string itemName)
        {
            try
            {
                if (!DefaultView.GoToItem(itemName))
                {
                    InfoBox.ShowMessage(string.Format(Localizable.Messages.P0NotFound.Text, itemName));
                }
            }
            catch (Exception exc)
            {
                InfoBox.ShowError(exc);
            }
        }

        public object VerifyObject
        {
            get
            {
                // Hands verification the object that the persister's CloneObject returns for the
                // current document, rather than the document itself.
                return GetPersister().CloneObject(DataModelDocument); ;
            }
        }

        #endregion

        #region Tab Strip Methods

        /// <summary>
        /// Appends the add-view page and wires the strip's events. Each handler is removed before
        /// it is added, so RefreshTabs can call this on every load without handlers firing twice.
        /// </summary>
        private void AddNewPage()
        {
            var page = new TabStripPage(NewKey, String.Empty, IconManager.GetImage(Localizable.Images.Subflow16, ImageMode.Flow))
            {
                ToolTipText = "Add New View"
            };

            tabStripSubjectAreas.DoubleClick -= new EventHandler(TabStripSubjectAreas_DoubleClick);
            tabStripSubjectAreas.DoubleClick += new EventHandler(TabStripSubjectAreas_DoubleClick);
            this.tabStripSubjectAreas.SelectionChanging -= new TabStripPageCancelEventHandler(tabStripSubjectAreas_SelectionChanging);
            this.tabStripSubjectAreas.SelectionChanging += new TabStripPageCancelEventHandler(tabStripSubjectAreas_SelectionChanging);
            this.tabStripSubjectAreas.SelectionChanged -= new QuaneniaSoftware.UIStudio.TabStrip.TabStripPageEventHandler(this.TabStripSubjectAreas_SelectionChanged);
            this.tabStripSubjectAreas.SelectionChanged += new QuaneniaSoftware.UIStudio.TabStrip.TabStripPageEventHandler(this.TabStripSubjectAreas_SelectionChanged);
            // The strip gets an empty ContextMenu. Per-tab menus come from the
            // TabStripPageTabContextMenu handler instead.
            tabStripSubjectAreas.ContextMenu = new ContextMenu(); ;
            tabStripSubjectAreas.TabStripPageTabContextMenu -= tabStripSubjectAreas_TabStripPageTabContextMenu;
            tabStripSubjectAreas.TabStripPageTabContextMenu += tabStripSubjectAreas_TabStripPageTabContextMenu;
            tabStripSubjectAreas.TabStripPageTabMoved -= tabStripSubjectAreas_TabStripPageTabMoved;
            tabStripSubjectAreas.TabStripPageTabMoved += tabStripSubjectAreas_TabStripPageTabMoved;

            this.tabStripSubjectAreas.Pages.Add(page);
        }

        private void TabStripSubjectAreas_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking the strip starts an in-place rename of the current view's tab. The
            // Default tab is never renamed.
            if (GetViewTab(DiagramView.Name) is TabStripPage tabPage && tabPage.Key != DEFAULT_NAME)
            {
                BeginRenameView();
            }
        }

        /// <summary>
        /// Keeps Default at index 0 after a drag. A tab dropped into slot 0 is moved to slot 1, and
        /// a moved Default tab is sent back to slot 0.
        /// </summary>
        void tabStripSubjectAreas_TabStripPageTabMoved(object sender, QuaneniaSoftware.UIStudio.TabStrip.TabStripPageEventArgs e)
        {
            if (e.TabStripPage == tabStripSubjectAreas.Pages[0])
            {
                tabStripSubjectAreas.Pages.MoveTo(e.TabStripPage, 1);
            }
            else if (e.TabStripPage.Key == DEFAULT_NAME)
            {
                tabStripSubjectAreas.Pages.MoveTo(e.TabStripPage, 0);
            }
        }

        void tabStripSubjectAreas_TabStripPageTabContextMenu(object sender, QuaneniaSoftware.UIStudio.TabStrip.TabStripPageContextMenuEventArgs e)
        {
            // The check is on the clicked tab, but the editor closed is the one on the current
            // view's tab. The menu is shown on this window.
            if (e.TabStripPage.Key != DEFAULT_NAME)
            {
                CloseEditorIfOpen();
                ShowPopupMenu();
            }
        }

        private void ShowPopupMenu()
        {
            GetPopupMenu().Show(this);
        }


        /// <summary>
        /// The popup is built once and stored in the IDE's bar manager under
        /// "DataModelViewTabPopupMenu". Later calls, from this or any other window, reuse that
        /// entry.
        /// </summary>
        public PopupMenuBase GetPopupMenu()
        {
            if (!IdeManager.Instance.BarManager.PopupMenus.Contains("DataModelViewTabPopupMenu"))
            {
                BuildPopupMenu();
            }

            return (PopupMenuBase)(IdeManager.Instance.BarManager.PopupMenus["DataModelViewTabPopupMenu"]);
        }

        protected void BuildPopupMenu()
        {
            var builder = new DatamodelViewToolbarBuilder();
            IdeManager.Instance.BarManager.PopupMenus.Add(builder.BuildViewContextMenu());
        }

        private void TabStripSubjectAreas_SelectionChanged(object sender, TabStripPageEventArgs e)
        {
            // Redraws the newly selected view. The null check covers a selected page without a
            // view control.
            if (DiagramView != null)
            {
                ((DiagramViewDataModelBase)DiagramView).DiagramDocument.RefreshDiagram();
            }
        }

        private void tabStripSubjectAreas_SelectionChanging(object sender, TabStripPageCancelEventArgs e)
        {
            // Absorbs one selection change after the add-view dialog has been used, and clears the
            // flag.
            if (canceledNewView && DataModelDocument is DataModelDocument)
            {
                e.Cancel = true;
                canceledNewView = false;
            }
            else if (e.TabStripPage != null && e.TabStripPage.Key == NewKey)
            {
                e.Cancel = true;
                FormAddTablesToView frm = new FormAddTablesToView();
                frm.DefaultActions = DataModelDocument.Actions;
                frm.PopulateList();

                if (frm.ShowDialog() != DialogResult.OK)
                {
                    canceledNewView = true;
                    return;
                }

                var viewInfo = new DataModelFlowDiagramInfo
                {
                    Name = DataModelDocument.GetNextViewName(),
                };

                viewInfo.Actions.AddRange(frm.GetList());

                DataModelDocument.AddView(viewInfo);

                canceledNewView = true;
            }

            // Writes the target tab's key into the document's SelectedView, so the same tab can be
            // reselected the next time the document is loaded. This runs for both document types.
            if (!_IsLoading && e.TabStripPage != null && e.TabStripPage.Key != NewKey)
            {
                if (DataModelDocument is DataModelDocument doc)
                {
                    doc.SelectedView = e.TabStripPage.Key;
                }
                else if (DataModelDocument is DataModelDocumentVirtual docVirtual) 
                {
                    docVirtual.SelectedView = e.TabStripPage.Key;
                }
            }

        }

        /// <summary>
        /// Opens the table picker for the current view, filled with the document's actions and the
        /// view's own actions. Nothing happens when the current name has no tab, when the dialog is
        /// not confirmed with OK, or when the list comes back null or empty.
        /// </summary>
        public void AddTableToView()
        {
            var page = GetViewTab(DiagramView.Name);
            if (page == null) 
                return;

            var diag = new FormAddTablesToView();
            diag.DefaultActions = DataModelDocument.Actions;
            // Looks up the view info by the current view's control name. RenameView keeps that
            // name equal to the tab key for this reason.
            var viewInfo = (DataModelFlowDiagramInfo)DataModelDocument.Views[DiagramView.Name];
            diag.ViewActions = viewInfo.Actions;
            diag.PopulateList();

            if (diag.ShowDialog() != DialogResult.OK)
            {
                return;
            }
  
            var list = diag.GetList();

            if (list != null && list.Count > 0)
            {
                ((DiagramViewDataModelBase)DiagramView).FlowDocument.AddToView(list.ToArray(), viewInfo.Name, false);
                ((DiagramViewDataModelBase)DiagramView).DiagramDocument.RefreshDiagram();
            }
        }
        
        private void RefreshTabs()
        {
            // Removes every page except index 0, so the Default view and its control survive the
            // rebuild.
            while (tabStripSubjectAreas.Pages.Count > 1)
            {
                tabStripSubjectAreas.Pages.RemoveAt(tabStripSubjectAreas.Pages.Count - 1);
            }

            if (DataModelDocument != null)
            {
                // Views from the document are added without auto-layout. OnCurrentInstanceChanged
                // restores their stored layouts right after this method.
                foreach (DataModelFlowDiagramInfo info in DataModelDocument.Views)
                {
                    AddView(info);
                }
            }

            // Added last so the add-view page ends up after all views, which GetAllViews relies
            // on.
            AddNewPage();
        }

        #endregion
        protected void AddDefaultPage()
        {
            AddView(DEFAULT_NAME);
        }

        /// <summary>
        /// Builds a tab from stored view info, copying its view mode and data-type display, with no
        /// auto-layout.
        /// </summary>
        private void AddView(DataModelFlowDiagramInfo viewInfo)
        {
            DiagramViewDataModelBase view = CreateDiagramViewDataModel();

            view.Name = viewInfo.Name;
            view.Dock = System.Windows.Forms.DockStyle.Fill;
            view.ViewLevel = viewInfo.ViewMode;
            view.ShowDataTypes = viewInfo.ShowDataTypes;
            AddView(view, false);
        }

        /// <summary>
        /// Builds a tab for a bare name, used for Default and for ViewAdded transactions.
        /// Auto-layout stays on because no layout is stored yet.
        /// </summary>
        private void AddView(string viewName)
        {
            DiagramViewDataModelBase view = CreateDiagramViewDataModel();
            view.Name = viewName;
            view.Dock = System.Windows.Forms.DockStyle.Fill;

            AddView(view);
        }

        private void AddView(DiagramViewDataModelBase modelView, bool autoLayout = true)
        {
            var page = new SelmerelTabStripPage(modelView.Name, modelView.Name);

            page.TextChanged += new EventHandler(page_TextChanged);

            // The add-view page, or any page added while fewer than two exist, is appended. Every
            // other page is inserted before the last one. Example: with [Default, +], a new
            // "Sales" goes to index 1, giving [Default, Sales, +].
            if (modelView.Name == NewKey || tabStripSubjectAreas.Pages.Count < 2)
            {
                tabStripSubjectAreas.Pages.Add(page);
            }
            else
            {
                tabStripSubjectAreas.Pages.Insert(tabStripSubjectAreas.Pages.Count - 1, page);
            }

            page.Controls.Add(modelView);
            // Selecting the page first makes DiagramView resolve to this new view for the
            // AutoLayout call below. It also raises the strip's selection events.
            tabStripSubjectAreas.SelectedPage = page;
            // Every view is bound to the same document, CurrentInstance. In the constructor this
            // may still be unset.
            modelView.DataModel.FlowDocument = (DataModelDocumentBase)this.CurrentInstance;

            if (autoLayout)
            {
                DiagramView.AutoLayout();
            }

            modelView.DataModel.RefreshDiagram();
        }

        /// <summary>
        /// Checks a tab's new text after an in-place edit. Blank, Default and duplicate names are
        /// refused, and the text is set back to the tab's Key. Otherwise the document is asked to
        /// rename the view.
        /// </summary>
        private void page_TextChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

            var page = (SelmerelTabStripPage)sender;

            if (string.IsNullOrWhiteSpace(page.Text))
            {
                InfoBox.ShowError(Localizable.Messages.CannotRenameViewToBlank.Text);
                page.Text = page.Key;
                return;
            }

            // The name is trimmed and lower-cased for comparison only. Example: "  DEFAULT "
            // becomes "default" and is refused.
            string newName = page.Text.Trim().ToLower();

            if (newName == DEFAULT_NAME.ToLower())
            {
                InfoBox.ShowError(Localizable.Messages.CannotRenameViewToDefaultView.Text);

                page.Text = page.Key;
                return;
            }

            // The duplicate check runs over the document's views, also trimmed and compared in
            // lower case.
            var sameName = DataModelDocument.Views.Any(o => o.Name.Trim().ToLower() == newName);

            if (sameName)
            {
                InfoBox.ShowError(Localizable.Messages.CannotRenameViewToDuplicate.Text);

                page.Text = page.Key;
                return;
            }

            string oldViewName = page.Key;
            // The untrimmed text is passed on. The tab's Key is changed only when RenameView runs,
            // which DocumentModified does for ViewRenamed items.
            DataModelDocument.RenameView(oldViewName, page.Text);
        }

        /// <summary>
        /// The view's diagram is removed as an observer of the flow document before its page is
        /// dropped. A name with no tab is ignored.
        /// </summary>
        private void RemoveView(string viewName)
        {
            var page = GetViewTab(viewName);

            if (page != null)
            {
                var view = page.Controls[0] as DiagramViewFlowBase;
                view.DiagramDocument.FlowDocument.RemoveObserver(view.DiagramDocument);

                tabStripSubjectAreas.Pages.Remove(page);
            }
        }

        /// <summary>
        /// Matches on Key exactly, so case matters. Returns null when no tab matches.
        /// </summary>
        private TabStripPage GetViewTab(string viewName)
        {
            var tab = tabStripSubjectAreas.Pages
                .Cast<TabStripPage>()
                .FirstOrDefault(page => page.Key == viewName);

            return tab;
        }

        private void SetViewTab(string viewName)
        {
            var tab = GetViewTab(viewName);

            if (tab != null)
            {
                tabStripSubjectAreas.SelectedPage = tab;
            }
        }

        /// <summary>
        /// Returns the first selected page's view, or null if that page has no control. When no
        /// page is selected, it returns Default.
        /// </summary>
        private DiagramViewBase GetSelectedView()
        {
            foreach (TabStripPage page in tabStripSubjectAreas.Pages)
            {
                if (page.IsSelected)
                {
                    if (page.Controls.Count == 0)
                    {
                        return null;
                    }

                    return page.Controls[0] as DiagramViewBase;
                }
            }
            return DefaultView;
        }

        /// <summary>
        /// Collects the views between index 1 and Count - 2, skipping Default at 0 and the add-view
        /// page at the end. Example: [Default, A, B, +] gives A and B.
        /// </summary>
        private DiagramViewBase[] GetAllViews()
        {
            List<DiagramViewBase> views = new List<DiagramViewBase>();

            for (int x = 1; x < tabStripSubjectAreas.Pages.Count - 1; x++)
            {
                views.Add(tabStripSubjectAreas.Pages[x].Controls[0] as DiagramViewBase);
            }

            return views.ToArray();
        }

        #region Persistable Base Overrides

        protected override Selmerel.Persistence.IObjectPersister CreatePersister()
        {
            return new DataModelDocumentPersister(null, false);
        }

        /// <summary>
        /// A new object reuses the document already bound to the default view.
        /// </summary>
        public override void NewObject()
        {
            CurrentInstance = DataModelDocument;
        }

        /// <summary>
        /// The Default layout and then the other views' layouts are written into the document
        /// before base.Save runs.
        /// </summary>
        public override bool Save()
        {
            var doc = DefaultView.DataModel.FlowDocument;
            DataModelFlowDiagramPersister persister = new DataModelFlowDiagramPersister();
            persister.Save(doc, DefaultView);
            DiagramViewBase[] views = GetAllViews();
            persister.Save(doc, views);
            return base.Save();
        }

        /// <summary>
        /// Writes only the Default view's layout into the document.
        /// </summary>
        public void RefreshInstance()
        {
            DataModelFlowDiagramPersister persister = new DataModelFlowDiagramPersister();
            persister.Save(DefaultView.DataModel.FlowDocument, DefaultView);
        }

        /// <summary>
        /// Loads a new document into the window. The flag set here stops tab selections made during
        /// the rebuild from being written back as SelectedView.
        /// </summary>
        protected override void OnCurrentInstanceChanged()
        {
            try
            {
                _IsLoading = true;
                // The old document stops notifying this window before the views switch to the new
                // one.
                DefaultView.DataModel.FlowDocument?.RemoveObserver(this);
                DefaultView.DataModel.FlowDocument = (DataModelDocumentBase)CurrentInstance;
                DiagramDocument = DefaultView.DataModel;
                DiagramDocument.DefaultView = DefaultView;
                BuildToolbar(DefaultView);
                RefreshTabs();

                // Observing starts only after the tabs are rebuilt, so DocumentModified never sees
                // a half-built strip.
                DefaultView.DataModel.FlowDocument.AddObserver(this);
                DataModelFlowDiagramPersister persister = new DataModelFlowDiagramPersister();
                // Layouts are restored for the Default view and then for the other views, in the
                // same order Save stores them.
                persister.Restore(DefaultView.DataModel.FlowDocument, DefaultView);
                persister.Restore(DefaultView.DataModel.FlowDocument, GetAllViews());
                DefaultView.DataModel.FlowDocument.RemoveInvalidMaps();

                // Reselects the tab saved in the document, for both document types. An empty value
                // leaves the last added tab selected.
                if (DataModelDocument is DataModelDocument doc && !string.IsNullOrEmpty(doc.SelectedView))
                {
                    SetViewTab(doc.SelectedView);
                }
                else if (DataModelDocument is DataModelDocumentVirtual docVirtual
                    && !string.IsNullOrEmpty(docVirtual.SelectedView)) 
                {
                    SetViewTab(docVirtual.SelectedView);
                }

                DefaultView.DataModel.RefreshDiagram();
            }
           
            catch (Exception ex)
            {
                InfoBox.ShowError(this, ex);
            }
            finally
            {
                // The flag is cleared even when loading fails, so later tab selections update
                // SelectedView again.
                _IsLoading = false;
            }
        }

        protected override void AddCommandsToMainMenu()
        {
            base.AddCommandsToMainMenu();

            var datamodelMenu = (DataModelToolbarBuilder)GetToolbarBuilder(IdeManager.Instance);
            // Inserts the data model menu at position 4 of the main menu.
            // RemoveCommandsFromMainMenu removes it again by its "Data Model.Data Model" path.
            AddCommandToMenu(datamodelMenu.BuildDataModelMenu(), 4);
        }

        protected override void RemoveCommandsFromMainMenu()
        {
            base.RemoveCommandsFromMainMenu();
            RemoveCommandFromMenu("Data Model.Data Model");
        }

        protected override DiagramToolbarBuilder GetToolbarBuilder(IIdeManager ideManager)
        {
            return new DataModelToolbarBuilder();
        }

        #endregion

        /// <summary>
        /// Throws with a localized message when the strip has no pages. Otherwise it returns the
        /// first page's first control as a DiagramViewFlowBase, or null if it is another type.
        /// </summary>
        protected DiagramViewFlowBase GetDefaultView()
        {
            if (tabStripSubjectAreas.Pages.Count == 0)
            {
                throw new InvalidOperationException( Localizable.Messages.NoViewsWereAddedToThisDocument_MustHaveAtLeastOneView.Text);
            }

            return tabStripSubjectAreas.Pages
                .Cast<TabStripPage>()
                .Select(tabPage => tabPage.Controls[0] as DiagramViewFlowBase)
                .FirstOrDefault();
        }

        #region View Tab Editing

        /// <summary>
        /// Starts in-place editing on the current view's tab. Nothing happens if that tab is not a
        /// SelmerelTabStripPage.
        /// </summary>
        public void BeginRenameView()
        {
            var selmerelTab = GetViewTab(DiagramView.Name) as SelmerelTabStripPage;

            selmerelTab?.BeginEdit();
        }

        /// <summary>
        /// Ends any in-place edit on the current view's tab. The true argument is passed to EndEdit
        /// as it stands.
        /// </summary>
        public void CloseEditorIfOpen()
        {
            var selmerelTab = GetViewTab(DiagramView.Name) as SelmerelTabStripPage;

            selmerelTab?.EndEdit(true);
        }

        /// <summary>
        /// Renames the tab and the diagram of the view named oldViewName. The page Key is updated along
        /// with the Text, so lookups by name keep working.
        /// </summary>
        public void RenameView(string oldViewName, string newViewName)
        {
            var tab = GetViewTab(oldViewName);

            tab.Text = tab.Key = newViewName;
            // The view control is renamed too, because DiagramView.Name is used to find the
            // current tab and to compare against DEFAULT_NAME.
            tab.Controls[0].Name = newViewName;
        }
		
        #endregion

        /// <summary>
        /// Parses the name as a LineagePath and searches the diagram for its action name, returning
        /// the names of the matches. Returns null before a document is loaded.
        /// </summary>
        protected override List<string> SearchInDiagram(string objectName)
        {
            LineagePath path = new LineagePath(objectName, false, true);

            return DiagramDocument
                ?.SearchFlowNode(path.ActionName)
                .Select(item => item.Item.Name)
                .ToList();
        }

        /// <summary>
        /// Unlike GoToItem, this searches the currently shown view, and only when it is a data
        /// model view.
        /// </summary>
        protected override void FindNodeInFlow(string actionName)
        {
            if (DiagramView is DiagramViewDataModelBase dataModelView)
            {
                dataModelView.GoToItem(actionName);
            }
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Holds one page per view. Index 0 is Default, and after loading the last page is the
        /// add-view page.
        /// </summary>
        protected Selmerel.IDE.SelmerelTabStrip tabStripSubjectAreas;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent ()
        {
            // Designer-generated layout: the tab strip fills the window, has tabs along the
            // bottom, shows overflowing tabs in a drop-down, and uses a renderer with fixed
            // colours and fonts.
            Selmerel.IDE.NewMetroLightDocumentWindowTabStripRenderer newMetroLightDocumentWindowTabStripRenderer1 = new Selmerel.IDE.NewMetroLightDocumentWindowTabStripRenderer();
            this.tabStripSubjectAreas = new Selmerel.IDE.SelmerelTabStrip();
            ((System.ComponentModel.ISupportInitialize)(this.tabStripSubjectAreas)).BeginInit();
            this.SuspendLayout();
            // 
            // toolBarDiagram
            // 
            this.toolBarDiagram.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.toolBarDiagram.Size = new System.Drawing.Size(1257, 30);
            // 
            // tabStripSubjectAreas
            // 
            this.tabStripSubjectAreas.AutoInternalDragDrop = true;
            this.tabStripSubjectAreas.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabStripSubjectAreas.Location = new System.Drawing.Point(0, 30);
            this.tabStripSubjectAreas.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.tabStripSubjectAreas.Name = "tabStripSubjectAreas";
            newMetroLightDocumentWindowTabStripRenderer1.TabStripBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(240))))));
            newMetroLightDocumentWindowTabStripRenderer1.TabStripButtonHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(130)))), ((int)(((byte)(184))))));
            newMetroLightDocumentWindowTabStripRenderer1.TabStripButtonHotPressedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(130)))), ((int)(((byte)(184))))));
            newMetroLightDocumentWindowTabStripRenderer1.TabStripButtonNormalBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(240))))));
            newMetroLightDocumentWindowTabStripRenderer1.TabStripButtonNormalBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223))))));
            newMetroLightDocumentWindowTabStripRenderer1.TabStripPageDefaultBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(240))))));
            newMetroLightDocumentWindowTabStripRenderer1.TabStripTabContainerBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(240))))));
            newMetroLightDocumentWindowTabStripRenderer1.TabStripTabContainerBorderVisible = false;
            newMetroLightDocumentWindowTabStripRenderer1.TabStripTabHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(130)))), ((int)(((byte)(184))))));
            newMetroLightDocumentWindowTabStripRenderer1.TabStripTabSelectedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(130)))), ((int)(((byte)(184))))));
            newMetroLightDocumentWindowTabStripRenderer1.TabStripTabSelectedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223)))));
            newMetroLightDocumentWindowTabStripRenderer1.TabStripTabSelectedFont = new System.Drawing.Font("Segoe UI", 9F);
            newMetroLightDocumentWindowTabStripRenderer1.TabStripTabSelectedUnfocusedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223))))));
            newMetroLightDocumentWindowTabStripRenderer1.TabStripTabUnselectedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(240))))));
            newMetroLightDocumentWindowTabStripRenderer1.TabStripTabUnselectedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223)))));
            newMetroLightDocumentWindowTabStripRenderer1.TabStripTabUnselectedFont = new System.Drawing.Font("Segoe UI", 9F);
            this.tabStripSubjectAreas.Renderer = newMetroLightDocumentWindowTabStripRenderer1;
            this.tabStripSubjectAreas.Size = new System.Drawing.Size(1257, 1052);
            this.tabStripSubjectAreas.TabAlignment = QuaneniaSoftware.UIStudio.TabStrip.TabStripTabAlignment.Bottom;
            this.tabStripSubjectAreas.TabIndex = 4;
            this.tabStripSubjectAreas.TabOverflowStyle = QuaneniaSoftware.UIStudio.TabStrip.TabStripTabOverflowStyle.DropDownMenu;
            // 
            // DocumentWindowDataModelBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabStripSubjectAreas);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "DocumentWindowDataModelBase";
            this.Size = new System.Drawing.Size(1257, 1082);
            // The toolbar ends at child index 1 and the strip at 0. WinForms docks higher indices
            // first, so the Fill strip takes whatever space the toolbar's docking leaves.
            this.Controls.SetChildIndex(this.toolBarDiagram, 0);
            this.Controls.SetChildIndex(this.tabStripSubjectAreas, 0);
            ((System.ComponentModel.ISupportInitialize)(this.tabStripSubjectAreas)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Explicit interface members that forward to the base window's clipboard, delete,
        /// select-all and undo/redo behaviour.
        /// </summary>
        bool ISupportsCutCopyPaste.CanCut => base.CanCut;

        bool ISupportsCutCopyPaste.CanPaste => base.CanPaste;

        bool ISupportsCutCopyPaste.CanDelete => base.CanDelete;

        void ISupportsCutCopyPaste.Cut() => base.Cut();

        void ISupportsCutCopyPaste.SelectAll() => base.SelectAll();

        void ISupportsCutCopyPaste.Delete() => base.Delete();

        bool ISupportsCopy.CanCopy => base.CanCopy;

        void ISupportsCopy.Copy() => base.Copy();

        bool ISupportsUndoRedo.CanUndo => base.CanUndo;

        bool ISupportsUndoRedo.CanRedo => base.CanRedo;

        void ISupportsUndoRedo.Undo(int commandCount) => base.Undo(commandCount);

        void ISupportsUndoRedo.Redo(int commandCount) => base.Redo(commandCount);
    }
}
