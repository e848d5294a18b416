/*
 * Keeps a tab strip of diagram views in step with a flow document, with one tab per view and a
 * trailing "add view" tab. Document transactions reach DocumentModified, which adds, removes,
 * renames or selects tabs, while user actions on the strip (picking a tab, editing a header,
 * clicking the add tab) call back into the document to change, rename or create views. SetupViews
 * does the initial load: it detaches this observer, rebuilds the tabs, restores persisted layouts
 * and reattaches. The flags _isLoading, IsChanging and _modifiedByRefresh stop tab changes made in
 * code from being sent back to the document as if the user had made them.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using QuaneniaSoftware.Windows.Controls.Docking;

using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;


namespace Selmerel.TransferControls
{
	public class SubjectAreaManager : IDocumentObserver
	{
		#region Constants and Fields

		/// <summary>
		/// Supplies the tab strip, the current document and the factories for views and persisters;
		/// every tab and document lookup goes through it.
		/// </summary>
		public readonly IWindowWithSubjectAreas Window;
		/// <summary>
		/// Name given to the trailing "add view" dummy tab; tab lookups, insertion order and the
		/// selection handler all test for it.
		/// </summary>
		private const string NewKey = "NEW";
		private const int _TabStripHeight = 31;
		private const int _TabStripWidth = 40;
		/// <summary>
		/// True only while SetupViews runs, so selection changes raised while the tabs are rebuilt
		/// do not switch the document's current view.
		/// </summary>
		private bool _isLoading = false;

		public SubjectAreaManager(IWindowWithSubjectAreas window)
		{
			Window = window;
			IsObserving = true;

			AddEventHandlers();
		}

		#endregion

		#region Properties

		/// <summary>
		/// While true, SubjectAreaTabstrip_SelectionChanged ignores selection changes, because they
		/// were made in code and not by the user.
		/// </summary>
		public bool IsChanging {get; set;}
		public DiagramViewFlowBaseWpf DefaultView
		{
			// Reading this can add a "Main" page when the strip is empty (see GetDefaultView).
			get { return GetDefaultView(); }
		}
		private FlowDocument FlowDocument
		{
			get { return Window.CurrentInstance; }
		}
		private AdvancedTabControl SelmerelTabStrip
		{
			get { return Window.SubjectAreaTabstrip; }
		}
		
		#endregion


		#region IDocumentObserver Members

		public bool IsObserving{get; set;}
		public void DocumentModified(DocumentTransactionBase transaction)
		{
			// Assumes every transaction sent to this observer is a FlowDocumentTransaction; any
			// other type throws an InvalidCastException here.
			var transferTxn = (FlowDocumentTransaction)transaction;

			try
			{
				// Observing is switched off while items are applied, and the finally block
				// switches it back on even if an exception is thrown. Only TransferException is
				// shown to the user; any other exception propagates.
				IsObserving = false;
				foreach (var txnItem in transferTxn.Items)
					ProcessTransactionItem(txnItem);
			}
			catch (TransferException ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
			finally
			{
				IsObserving = true;
			}
		}
		
		#endregion

		#region Methods
		private void ProcessTransactionItem(TransactionItem txnItem)
		{
			// The header and name are changed under _modifiedByRefresh so that OnHeaderChanged
			// returns early instead of validating the name and renaming the view a second time.
			void RenameView(string oldViewName, string newViewName)
			{
				var subjectAreaTab = GetSubjectAreaTab(oldViewName);

				if (subjectAreaTab == null)
					return;

				_modifiedByRefresh = true;
				subjectAreaTab.Header = subjectAreaTab.Name = newViewName;
				_modifiedByRefresh = false;
				Window.DiagramView.Name = newViewName;
				FlowDocument.SelectedView = newViewName;
			}

			switch (txnItem.ActionType)
			{
				case TransactionActionType.Add:
					AddView(txnItem.Current.View);
					break;
				case TransactionActionType.Remove:
					DeleteView(txnItem.Current.View.Name);
					break;
				case TransactionActionType.Rename:
					RenameView(txnItem.Current.Property.NameBefore, txnItem.Current.Property.Name);
					break;
				case TransactionActionType.PropertyChange:
					// IsChanging makes the selection handler skip the tab switch below, so
					// selecting the page does not send ChangeCurrentView back to the document.
					IsChanging = true;

					try
					{
						var propChange = (PropertyChange)txnItem.Value;
						var pageWpf = SelmerelTabStrip.Items.OfType<SelmerelTabStripPageWpf>().FirstOrDefault(item => item.Name == propChange.Name);

						// Switches only when a page has the changed property's name and it is not
						// already selected; no match leaves the selection as it is.
						if (pageWpf != null && pageWpf.Name != (SelmerelTabStrip.SelectedItem as SelmerelTabStripPageWpf).Name)
							Window.SubjectAreaTabstrip.SelectedItem = pageWpf;
					}
					finally
					{
						IsChanging = false;
					}

					break;
			}
		}

		private delegate void AddViewDelegate(FlowDiagramView viewInfo, bool autoLayout);
		
		private void AddView(FlowDiagramView viewInfo)
		{
			// Tab pages must be created on the tab strip's dispatcher thread. Invoke blocks until
			// AddViewImp has finished, so callers see the tab already added.
			if (!Window.SubjectAreaTabstrip.Dispatcher.CheckAccess())
				Window.SubjectAreaTabstrip.Dispatcher.Invoke(new System.Action(() => AddViewImp(viewInfo, false)));
			else
				AddViewImp(viewInfo, false);
		}

		public void AddDefaultPage()
		{
			AddView("Main");
		}

		private void AddView(string viewName)
		{
			var viewInfo = CreateView(viewName);
			AddView(viewInfo);
		}

		private void AddViewImp(FlowDiagramView viewInfo, bool autoLayout = true)
		{
			DiagramViewFlowBaseWpf flowView = Window.CreateDiagramView(viewInfo);
			flowView.Name = viewInfo.Name;
			var page = new SelmerelTabStripPageWpf(flowView.Name, flowView.Name)
			{
				Height = _TabStripHeight,
			};
			// The header hook is attached before the page is inserted, so edits to the tab header
			// in place reach OnHeaderChanged.
			System.ComponentModel.DependencyPropertyDescriptor
				.FromProperty(TabItem.HeaderProperty, typeof(TabItem))
				.AddValueChanged(page, OnHeaderChanged);
			AddTabPage(flowView, page);

			page.Content = flowView;
			flowView.FlowDocument = Window.CurrentInstance;
			// The diagram is refreshed only after Content and FlowDocument are set, because it
			// draws from that document.
			flowView.RefreshDiagram(false);
			
			if (autoLayout)
				flowView.AutoLayout();
		}

		private void AddTabPage(DiagramViewFlowBaseWpf flowView, SelmerelTabStripPageWpf page)
		{
			// Example: Items [Main, A, NEW] gives count 3, the last item is NEW, and the page is
			// inserted at index 2, giving [Main, A, page, NEW]. With an empty strip, lastItem is
			// null, the test is false and the page is added.
			int count = Window.SubjectAreaTabstrip.Items.Count;
			object lastItem = count > 0
				? Window.SubjectAreaTabstrip.Items[count - 1]
				: null; // first addition into Items list
			bool existsNewDummyTabAtLast = (lastItem as SelmerelTabStripPageWpf)?.Name == NewKey;

			// always keep 'New View' dummy tab as last one in the Subject Areas Tab list
			if (!existsNewDummyTabAtLast)
				Window.SubjectAreaTabstrip.Items.Add(page);
			else
				Window.SubjectAreaTabstrip.Items.Insert(count - 1, page);
		}

		public DiagramViewFlowBaseWpf GetSelectedView()
		{
			foreach (SelmerelTabStripPageWpf page in Window.SubjectAreaTabstrip.Items)
			{
				// Null items and unselected pages are skipped. If no page is selected, the default
				// view is returned.
				if (page?.IsSelected != true)
					continue;

				return page.Content == null
					? null
					: page.Content as DiagramViewFlowBaseWpf;
			}
			return DefaultView;
		}
		public DiagramViewBaseWPF[] GetAllViews()
		{
			// Pages whose content is not a DiagramViewBaseWPF, such as the add tab, give null
			// entries in the array.
			return Window.SubjectAreaTabstrip.Items.OfType<SelmerelTabStripPageWpf>().Select(page => page.Content as DiagramViewBaseWPF).ToArray();
		}

		public void BeginRenameView()
		{
			if (Window.DiagramView == null)
				return;

			var oldName = Window.DiagramView.Name;
			var tab = GetSubjectAreaTab(Window.DiagramView.Name);

			if (tab == null)
				return;

			// After the edit, a header that differs from the old view name is passed to the
			// document as new name first, old name second.
			tab.BeginEdit();

			if (oldName != (string)tab.Header)
				FlowDocument.RenameView(tab.Header.ToString(), oldName);
		}

		public void SetupViews()
		{
			try
			{
				_isLoading = true;
				// The observer is removed for the load so that restoring views does not come back
				// through DocumentModified. It is added again on the last line of the try, so an
				// exception before that line leaves it detached.
				FlowDocument.RemoveObserver(this);

				DefaultView.DiagramDocument.FlowDocument = Window.CurrentInstance;
				Window.DiagramDocument = DefaultView.DiagramDocument;
				Window.BuildToolbar(DefaultView);
				
				// Tabs must exist before GetAllViews is called, because the persister restores
				// layouts into the pages' views.
				RefreshTabsWithoutRefresh();

				var persister = Window.CreateDiagramPersister();

				persister.Restore(DefaultView.FlowDocument, DefaultView);
				persister.Restore(DefaultView.FlowDocument, GetAllViews());
				DefaultView.FlowDocument.RemoveInvalidMaps();
				SetCurrentSubjectAreaTabWithoutRefresh(FlowDocument.SelectedView);

				DefaultView.FlowDocument.AddObserver(this);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
			finally
			{
				_isLoading = false;
			}
		}

		// This method is for sole use of 'SetupViews' method. 
		// - because 'SetupViews' is for initial load, it doesn't make sense to
		//		waste time for unnecessary refresh.
		private void RefreshTabsWithoutRefresh()
		{
			// Removes every item but the first, starting from the end. The first page and its view
			// are kept, since DefaultView was wired to the document just above.
			while (Window.SubjectAreaTabstrip.Items.Count > 1)
				Window.SubjectAreaTabstrip.Items.RemoveAt(Window.SubjectAreaTabstrip.Items.Count - 1);

			foreach (var view in FlowDocument.Views.Where(item => item != null))
				AddViewWithoutRefresh(view);

			// The add tab is appended last, after all view pages.
			AddNewPage();
		}

		private void AddViewWithoutRefresh(FlowDiagramView viewInfo)
		{
			var flowView = Window.CreateDiagramView(viewInfo);
			flowView.Name = viewInfo.Name;
			var page = new SelmerelTabStripPageWpf(flowView.Name, flowView.Name);
			System.ComponentModel.DependencyPropertyDescriptor
				.FromProperty(TabItem.HeaderProperty, typeof(TabItem))
				.AddValueChanged(page, OnHeaderChanged);
			AddTabPageWithoutRefresh(page);

			page.Content = flowView;
			flowView.FlowDocument = Window.CurrentInstance;
		}

		// This method is for sole use of 'AddViewWithoutRefresh' method.
		// Works pretty much identically to 'AddTabPage' method.		
		private void AddTabPageWithoutRefresh(SelmerelTabStripPageWpf page)
		{
			int count = Window.SubjectAreaTabstrip.Items.Count;
			object lastItem = count > 0
				? Window.SubjectAreaTabstrip.Items[count - 1]
				: null;
			bool existsNewDummyTabAtLast = (lastItem as SelmerelTabStripPageWpf)?.Name == NewKey;

			if (!existsNewDummyTabAtLast)
				Window.SubjectAreaTabstrip.Items.Add(page);
			else
				Window.SubjectAreaTabstrip.Items.Insert(count - 1, page);
		}

		// This method is for sole use of 'SetupViews' method. 
		// - because 'SetupViews' is for initial load, it doesn't make sense to
		//		waste time for unnecessary refresh.
		private void SetCurrentSubjectAreaTabWithoutRefresh(string viewName)
		{
			var tab = GetSubjectAreaTab(viewName);

			if (tab == null)
				return;

			Window.SubjectAreaTabstrip.SelectedItem = tab;
		}

		private DiagramViewFlowBaseWpf GetDefaultView()
		{
			// An empty strip gets a "Main" page first, so a view can be returned. The query casts
			// every item to SelmerelTabStripPageWpf, and FirstOrDefault gives the first page's
			// content or null.
			if (Window.SubjectAreaTabstrip.Items.Count == 0)
				AddDefaultPage();

			var views = (from SelmerelTabStripPageWpf tabPage in Window.SubjectAreaTabstrip.Items select tabPage.Content as DiagramViewFlowBaseWpf).ToArray();
			return views.FirstOrDefault();
		}

		private void OnHeaderChanged(object sender, EventArgs e)
		{
			// Changes made in code (refresh, rename or reset) set _modifiedByRefresh and are
			// ignored here.
			if (sender == null || _modifiedByRefresh)
				return;
			var tab = (SelmerelTabStripPageWpf)sender;
			var newName = (string) tab.Header;
			if (!CoreCommon.IsValidName(newName))
			{
				ShowErrorAndResetHeader(tab, Localizable.Messages.P0IsNotAValidName_AValidViewNameMustStartWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacters.Text);
				return;
			}
			// Checks are made in order: a valid name, then not "main" in any letter case, then no
			// existing view with the same trimmed, lower-case name. Example: "Orders" is rejected
			// when a view "orders" already exists.
			var nameToCheck = newName.Trim().ToLower();

			if (nameToCheck == "Main".ToLower())
			{
				ShowErrorAndResetHeader(tab, Localizable.Messages.CannotRenameViewToDefaultView.Text);
				return;
			}

			if (FlowDocument.Views.Any(o => o.Name.Trim().ToLower() == nameToCheck))
			{
				ShowErrorAndResetHeader(tab, Localizable.Messages.CannotRenameViewToDuplicate.Text);
				return;
			}

			string oldName = tab.Name;
			FlowDocument.RenameView(newName, oldName);
			// Updating Name keeps later name-based lookups such as GetSubjectAreaTab working for
			// the renamed tab.
			tab.Name = newName;
		}
		private bool _modifiedByRefresh;
		private void ShowErrorAndResetHeader(SelmerelTabStripPageWpf page, string message)
		{
			// The message's {0} is filled with the rejected header text. The header is then set
			// back to the unchanged Name, with the flag set so that this reset is not validated
			// again.
			InfoBoxWPF.ShowError(string.Format(message, page.Header));
			_modifiedByRefresh = true;
			page.Header = page.Name;
			_modifiedByRefresh = false;
		}

		public SelmerelTabStripPageWpf GetSubjectAreaTab(string viewName)
		{
			// Cast throws if any item is not a SelmerelTabStripPageWpf. Returns null when no page
			// has the name.
			return Window.SubjectAreaTabstrip.Items.Cast<SelmerelTabStripPageWpf>().FirstOrDefault(page => page.Name == viewName);
		}

		public void SetCurrentSubjectAreaTab(string viewName)
		{
			var tab = GetSubjectAreaTab(viewName);

			if (tab == null)
				return;

			Window.SubjectAreaTabstrip.SelectedItem = tab;
			Window.RefreshDiagram();
		}

		private void RefreshTabs()
		{
			// Same rebuild as RefreshTabsWithoutRefresh, but through AddView, so each page's
			// diagram is refreshed.
			while (Window.SubjectAreaTabstrip.Items.Count > 1)
				Window.SubjectAreaTabstrip.Items.RemoveAt(Window.SubjectAreaTabstrip.Items.Count - 1);

			foreach (var view in FlowDocument.Views.Where(item => item != null))
				AddView(view);

			AddNewPage();
		}
		private void AddNewPage()
		{
			var page = new SelmerelTabStripPageWpf(NewKey, string.Empty, IconManager.GetImage(Localizable.Images.Subflow16, ImageMode.Center), 26, 26)
			{
				ToolTip = Localizable.Strings.AddNewView,
				Height = _TabStripHeight,
				Width = _TabStripWidth,
			};

			// Replaces the strip's context menu each time the add tab is appended.
			Window.SubjectAreaTabstrip.ContextMenu = new QuaneniaSoftware.Windows.Controls.Ribbon.Controls.ContextMenu();
			Window.SubjectAreaTabstrip.Items.Add(page);
		}

		private void AddEventHandlers()
		{
			Window.SubjectAreaTabstrip.SelectionChanged += SubjectAreaTabstrip_SelectionChanged;
		}

		private void TabStripSubjectAreas_DoubleClick(object sender, EventArgs e)
		{
			var tab = GetSubjectAreaTab(Window.DiagramView.Name);

			if (tab == null)
				return;

			// The "Main" tab cannot be renamed by double-click.
			if (tab.Name != "Main")
				BeginRenameView();
		}

		private void SubjectAreaTabstrip_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Selection changes are dropped during the load, while a change is being made in code,
			// without a document, or when nothing was added.
			if(_isLoading) return;
			 
			if (IsChanging || FlowDocument == null || e.AddedItems.Count <= 0)
				return;

			var tab = (SelmerelTabStripPageWpf)e.AddedItems[0];

			if (tab == null)
				return;

			if (tab.Name == NewKey)
			{
				// Clicking the add tab creates a view named by GetNextViewName and selects it in
				// the document. The tab is then removed and added again so it moves to the end of
				// Items. IsChanging stops the selection events raised by this remove and add from
				// running this handler again.
				IsChanging = true;
				var viewInfo = CreateView(FlowDocument.GetNextViewName());
				FlowDocument.AddAndSelectView(viewInfo);
				tab.Content = viewInfo;
				Window.SubjectAreaTabstrip.Items.Remove(tab);
				Window.SubjectAreaTabstrip.Items.Add(tab);
				IsChanging = false;
			}
			else
				RaiseSubjectAreaChange(tab.Name, FlowDocument.SelectedView);
		}

		private FlowDiagramView CreateView(string name)
		{
			var viewInfo = Window.CreateDiagramPersister().CreateDiagramInfo();
			viewInfo.Name = name;
			return viewInfo;
		}

		public void SetSelectedSubjectArea(string viewName)
		{
			var before = FlowDocument.SelectedView;
			SetCurrentSubjectAreaTab(viewName);
		}

		private void RaiseSubjectAreaChange(string viewName, string before)
		{
			// No switch is made when there is no previous selection or when the same view is
			// chosen again.
			if (before == null) return;
			if (viewName == before) return;
			FlowDocument.ChangeCurrentView(viewName, before);
		}

		private void DeleteView(string viewName)
		{
			var tabPage = GetSubjectAreaTab(viewName);

			if (tabPage == null)
				return;

			var flowView = (DiagramViewFlowBaseWpf)tabPage.Content;
			// The view's diagram document stops observing the flow document before the tab is
			// removed and the view is dropped; the selection then falls back to "Main".
			flowView.DiagramDocument.FlowDocument.RemoveObserver(flowView.DiagramDocument);
			Window.SubjectAreaTabstrip.Items.Remove(tabPage);
			FlowDocument.RemoveView(tabPage.Name);
			FlowDocument.SelectedView = "Main";
		}
		#endregion
	}
}
