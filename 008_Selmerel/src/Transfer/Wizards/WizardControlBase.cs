/*
 * Hosts an ordered series of editor pages in a WinForms user control and shows one page at a time
 * under a title bar and a toolbar. Subclasses fill the list of page types through SetupWizard and
 * CreateWizardPages, and decide for each type whether it counts as visible. Next, Back, GoToIndex
 * and the SelectedWizardPageIndex setter move the index through GetNextPage and GetPrevPage. These
 * dispose the outgoing page and use Activator to build a new instance of the incoming one.
 * ShowPage then docks that page, sets its title and rebuilds the toolbar commands. A timer keeps
 * refreshing the enabled state of the toolbar links until Clean unhooks it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using QuaneniaSoftware.UIStudio.Bar;
using QuaneniaSoftware.UIStudio.NavigationBar;
using NavigationBarPanel = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanel;

namespace Selmerel.Transfer.Wizards
{
	public class WizardControlBase : BaseUserControl, IEditor, ICleanable
	{
		/// <summary>
		/// Receives a copy of the page list once CreateWizardPages has filled it.
		/// </summary>
		public delegate void WizardSetup(EditorPageInList[] pages);

		/// <summary>
		/// Holds page types and flags in wizard order, not controls; a page is only instantiated
		/// when navigation reaches it.
		/// </summary>
		private readonly List<EditorPageInList> _WizardPages = new List<EditorPageInList>();
		/// <summary>
		/// Index into _WizardPages of the page on screen; GetNextPage and GetPrevPage change it as
		/// they step.
		/// </summary>
		private int _SelectedWizardPageIndex;
		protected internal PageCommandBuilder _CommandBuilder;

		public WizardControlBase()
		{
			InitializeComponent();
			BaseUserControl.CheckRTL = false;
			AllowSkinning = false;

			// Each tick re-evaluates which toolbar links are enabled, so Clean must run to unhook
			// this handler.
			Timer.Start();
			Timer.Tick += Instance_TimerTick;

			_CommandBuilder = new PageCommandBuilder(this);
		}

		/// <summary>
		/// Stops the toolbar refreshes first, then drops the page and its toolbar commands before
		/// the builder and the child controls are cleaned.
		/// </summary>
		public void Clean()
		{
			Timer.Tick -= Instance_TimerTick;
			CleanCurrentPage();
			_CommandBuilder?.Clean();
			CleanAll(this);
		}

		/// <summary>
		/// Only a WizardPageBase page is cleaned, removed and disposed; any other kind of current
		/// page stays in place, and CurrentPage keeps pointing at it.
		/// </summary>
		private void CleanCurrentPage()
		{
			if (CurrentPage != null && CurrentPage is WizardPageBase)
			{
				UnregisterPageCommands();
				((WizardPageBase)CurrentPage).Clean();
				if (panelWizardBody.Contains((WizardPageBase)CurrentPage))
				{
					panelWizardBody.Controls.Remove((WizardPageBase)CurrentPage);
				}
				((Control)CurrentPage).Dispose();
				CurrentPage = null;
			}
		}

		#region Properties

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedWizardPageIndex
		{
			get => _SelectedWizardPageIndex;
			set
			{
				// Setting the same index does nothing and raises no event.
				if (_SelectedWizardPageIndex == value)
				{
					return;
				}

				// ShowPage(int) walks to the target one step at a time, so the index reached can
				// differ from value if a page on the way refuses to move.
				ShowPage(value);
				RaiseSelectedIndexChanged();
			}
		}

		public int PageCount => _WizardPages.Count;

		/// <summary>
		/// With no current page the wizard may always close.
		/// </summary>
		public virtual bool CanClose => CurrentPage?.CanClose ?? true;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEditorPage CurrentPage { get; set; }

		public bool IsFirstPage => _SelectedWizardPageIndex == 0;

		/// <summary>
		/// An empty list counts as the last page, so GetNextPage returns null there.
		/// </summary>
		public bool IsLastPage => _WizardPages.Count == 0 || _WizardPages.Count - 1 == _SelectedWizardPageIndex;

		public EditorPageInList[] WizardPages => _WizardPages.ToArray();

		public LocWizardPageDesc[] PageProperties
		{
			get
			{
				// Rebuilt on every read by reflection over each page type; if even one type lacks
				// PagePropertiesAttribute, the whole read throws DataTransferUIException.
				var properties = new LocWizardPageDesc[_WizardPages.Count];
				for (var i = 0; i < _WizardPages.Count; ++i)
				{
					var att = (PagePropertiesAttribute)Attribute.GetCustomAttribute(WizardPages[i].PageType, typeof(PagePropertiesAttribute));
					if (att != null)
					{
						properties[i] = GetLocalizedDescription(att, WizardPages[i].PageType);
					}
					else
					{
						throw new DataTransferUIException(String.Format(Localizable.Messages.PagePropertyAttributeNotFoundForThePageP0.Text, WizardPages[i].PageType));
					}
				}

				return properties;
			}
		}

		private LocWizardPageDesc GetLocalizedDescription(PagePropertiesAttribute att, Type type)
		{
			// A localized entry keyed by the type's full name wins; otherwise the attribute's own
			// title, tooltip and image name are used.
			var desc = Localizable.WizardPages[type.FullName];
			return desc ?? new LocWizardPageDesc
			{
				Name = type.FullName,
				Title = att.Title,
				Tooltip = att.Tooltip,
				ImageName = att.ImageName
			};
		}
		#endregion

		#region Events

		public event EventHandler SelectedWizardPageIndexChanged;
		public event WizardSetup WizardSetupCompleted;
		public event EventHandler<WizardCommandInvokeEventArgs> CommandInvokeRequested;

		public void RaiseCommandInvokeEvent(string fullName)
		{
			CommandInvokeRequested?.Invoke(this, new WizardCommandInvokeEventArgs(fullName));
		}

		#endregion

		#region Navigation

		/// <summary>
		/// Returns false only when leaving the page is refused. When leaving is allowed but no
		/// later visible page exists, it still returns true and the page stays put.
		/// </summary>
		public bool Next()
		{
			IEditorPage nextPage;
			bool isSafeModeSet = false;
			var flowActionEditorPage = this.CurrentPage as IFlowActionEditorPage;
			// In safe mode the page's own CanMoveToNextPage check is bypassed.
			if (flowActionEditorPage != null && (this.CurrentPage as IFlowActionEditorPage).DesignerContext != null)
			{
				isSafeModeSet = flowActionEditorPage.DesignerContext.IsSafeMode;
			}
			if (isSafeModeSet || (this.CurrentPage != null && this.CurrentPage.CanMoveToNextPage))
			{
				nextPage = GetNextPage(false);
			}
			else
			{
				return false;
			}

			if (nextPage != null)
				{
					ShowPage(nextPage);
					RaiseSelectedIndexChanged();
				}
			return true;
		}

		/// <summary>
		/// Jumps straight to the final page and skips the CanMoveToNextPage checks, the visibility
		/// test and the index-changed event.
		/// </summary>
		public void ShowLastpage()
		{
			if (this.WizardPages.Length != 0 && this.WizardPages[this.WizardPages.Length - 1] != null)
			{
				CurrentPage = ConstructWizardPage(this.WizardPages[this.WizardPages.Length - 1].PageType);
				_SelectedWizardPageIndex = this.WizardPages.Length - 1;
				ShowPage(CurrentPage);
			}
		}

		/// <summary>
		/// Mirrors Next: false when leaving is refused, true otherwise, even if no earlier visible
		/// page exists.
		/// </summary>
		public bool Back()
		{
			IEditorPage prevPage;

			var isSafeModeSet = false;
			if (this.CurrentPage is IFlowActionEditorPage && (this.CurrentPage as IFlowActionEditorPage).DesignerContext != null)
			{
				isSafeModeSet = (this.CurrentPage as IFlowActionEditorPage).DesignerContext.IsSafeMode;
			}
			if (isSafeModeSet || (this.CurrentPage != null && this.CurrentPage.CanMoveToPrevPage))
			{
				prevPage = GetPrevPage(false);
			}
			else
			{
				return false;
			}

			if (prevPage != null)
			{
				ShowPage(prevPage);
				RaiseSelectedIndexChanged();
			}

			return true;
		}

		/// <summary>
		/// Out-of-range targets return 0 or the last index without moving. Otherwise it steps one
		/// page at a time, invisible pages included, and stops at the first page whose CanMove
		/// check fails. For example, going from 1 to 3 when page 2 refuses ends at 2 and returns 2.
		/// It does not display the page; ShowPage(int) does that.
		/// </summary>
		public int GoToIndex(int index)
		{
			if (index < 0)
			{
				return 0;
			}

			if (index > _WizardPages.Count - 1)
			{
				return _WizardPages.Count - 1;
			}

			if (_SelectedWizardPageIndex == index)
			{
				return _SelectedWizardPageIndex;
			}

			var page = CurrentPage;

			if (_SelectedWizardPageIndex < index)
			{
				for (var i = _SelectedWizardPageIndex; i < index; ++i)
				{
					if (page == null || !page.CanMoveToNextPage)
					{
						break;
					}
					page = GetNextPage(true);
					// GetNextPage(true) has already advanced the index by one, so this keeps it
					// equal to the loop position.
					_SelectedWizardPageIndex = i + 1;
				}
			}
			else
			{
				for (var i = _SelectedWizardPageIndex; i > index; --i)
				{
					if (page == null || !page.CanMoveToPrevPage)
					{
						break;
					}
					page = GetPrevPage(true);
					_SelectedWizardPageIndex = i - 1;
				}
			}
			CurrentPage = page;
			return _SelectedWizardPageIndex;
		}

		/// <summary>
		/// Moves forward like Next but without safe mode. If the new page is an ILayoutPage, it
		/// blocks the calling thread in 100 ms sleeps until that page's layout build is done.
		/// Returns false when there is no page or the page refuses to move.
		/// </summary>
		public bool IsCurrentPageHealthOK()
		{
			if (CurrentPage == null)
			{
				return false;
			}

			IEditorPage nextPage;
			if (this.CurrentPage.CanMoveToNextPage)
			{
				nextPage = GetNextPage(false);
			}
			else
			{
				return false;
			}

			if (nextPage != null)
			{
				ShowPage(nextPage);
				RaiseSelectedIndexChanged();
				if (nextPage is ILayoutPage)
				{
					var layoutPage = (ILayoutPage)nextPage;
					while (layoutPage.IsLayoutBuildNeeded)
					{
						System.Threading.Thread.Sleep(100);
					}
				}
			}

			return true;
		}

		#endregion
		public event EventHandler PageChanged;
		private IEditorPage GetNextPage(bool showInvisible)
		{
			// Refusal is decided before CleanCurrentPage runs, so a null result leaves the current
			// page intact.
			if (IsLastPage || (!showInvisible && GetNextVisibleIndex() < 0))
			{
				return null;
			}
			// The outgoing page is disposed, and every visit builds a new instance of the next
			// type.
			CleanCurrentPage();
			while (_SelectedWizardPageIndex + 1 < _WizardPages.Count)
			{
				++_SelectedWizardPageIndex;
				if (showInvisible || IsPageVisible(_WizardPages[_SelectedWizardPageIndex].PageType))
				{
					CurrentPage = ConstructWizardPage(_WizardPages[_SelectedWizardPageIndex].PageType);
					break;
				}
			}
			return CurrentPage;
		}

		internal int GetNextVisibleIndex()
		{
			for (var i = _SelectedWizardPageIndex + 1; i < _WizardPages.Count; ++i)
			{
				if (IsPageVisible(_WizardPages[i].PageType))
				{
					return i;
				}
			}
			return -1;
		}

		internal int GetPrevVisibleIndex()
		{
			for (var i = _SelectedWizardPageIndex - 1; i >= 0; --i)
			{
				if (IsPageVisible(_WizardPages[i].PageType))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// The default treats every page as visible; the IsVisible flag passed to AddWizardPage is
		/// not read here, so subclasses override this method to hide pages.
		/// </summary>
		public virtual bool IsPageVisible(Type type)
		{
			return true;
		}

		private IEditorPage GetPrevPage(bool showInvisible)
		{
			if (IsFirstPage || (!showInvisible && GetPrevVisibleIndex() < 0))
			{
				return null;
			}
			CleanCurrentPage();
			while (_SelectedWizardPageIndex - 1 >= 0)
			{
				--_SelectedWizardPageIndex;
				if (showInvisible || IsPageVisible(_WizardPages[_SelectedWizardPageIndex].PageType))
				{
					CurrentPage = ConstructWizardPage(_WizardPages[_SelectedWizardPageIndex].PageType);
					break;
				}
			}
			return CurrentPage;
		}

		/// <summary>
		/// AssignToolbar registers commands from CurrentPage rather than from page, so callers set
		/// CurrentPage first.
		/// </summary>
		protected virtual void ShowPage(IEditorPage page)
		{
			AssignPage(page);
			AssignToolbar();
		}

		private void AssignToolbar()
		{
			ToolBar.Hide();
			UnregisterPageCommands();
			RegisterPageCommands();
			// Width is 25 pixels per link; for example, four links give 100.
			ToolBar.Width = 25 * ToolBar.CommandLinks.Count;
			ToolBar.Show();
		}

		protected void AssignPage(IEditorPage page)
		{
			// Every page type must derive from UserControl, or this cast throws.
			var ctrl = (UserControl)page;
			ctrl.Size = panelWizardBody.Size;
			ctrl.Dock = DockStyle.Fill;
			// Clear detaches whatever was shown without disposing it; disposal is left to
			// CleanCurrentPage.
			panelWizardBody.Controls.Clear();
			panelWizardBody.Controls.Add(ctrl);

			// Reads the full PageProperties array, so the index must be in range and every page
			// type needs its attribute.
			var pageProps = PageProperties[_SelectedWizardPageIndex];
			if (pageProps != null)
			{
				pageTitle.Text = pageProps.Title;
			}
			pageTitle.Refresh();
		}

		protected void ShowPage(int index)
		{
			// With no current page, the first page is built whatever index was asked for.
			if (CurrentPage == null)
			{
				CurrentPage = ConstructWizardPage(WizardPages[0].PageType);
			}
			else
			{
				GoToIndex(index);
			}
			
			ShowPage(CurrentPage);
		}

		protected void RaisePageChanged()
		{
			PageChanged?.Invoke(this, null);
		}

		/// <summary>
		/// Each popup-button link becomes one parent command, with the commands of its default
		/// links added as sub-commands. Plain button links pass through, and other link types are
		/// dropped.
		/// </summary>
		protected List<ICommand> GetCommandsFromLinks(List<BarCommandLink> commandLinks)
		{
			var commands = new List<ICommand>();

			foreach (var link in commandLinks)
			{
				if (link.CommandCore is ToolBarPopupButtonCommand)
				{
					var parentCommand =
						((ToolBarPopupButtonCommand)link.CommandCore).Command;

					foreach (BarCommandLink commandLink in ((BarPopupButtonCommand)(((ToolBarPopupButtonCommand)link.CommandCore).CommandCore)).DefaultCommandLinks)
					{
						parentCommand.SubCommands.Add(((ToolBarButtonCommand)commandLink.CommandCore).Command);
					}

					commands.Add(parentCommand);
				}
				else if (link.CommandCore is ToolBarButtonCommand)
				{
					commands.Add(((ToolBarButtonCommand)link.CommandCore).Command);
				}
			}
			return commands;
		}

		private void Instance_TimerTick(object sender, EventArgs e)
		{
			var menubarCommands = IdeManager.Instance.RefreshEnabledDisabled(this.ToolBar.CommandLinks);
		}

		/// <summary>
		/// Gathers commands in a fixed order: WizardPageBase commands, then ISupportCommands
		/// commands wrapped as links, then the subclass's base commands.
		/// </summary>
		protected internal void RegisterPageCommands()
		{
			var commandLinks = new List<BarCommandLink>();

			if (CurrentPage is WizardPageBase)
			{
				commandLinks.AddRange(((WizardPageBase)CurrentPage).GetPageCommands());
			}

			if (CurrentPage is ISupportCommands)
			{
				commandLinks.AddRange(AddLinks(((ISupportCommands)CurrentPage).GetPageCommands()));
			}

			commandLinks.AddRange(GetBaseCommands());
			
			_CommandBuilder.RegisterPageCommands(ToolBar, commandLinks);
		}

		private BarCommandLink[] AddLinks(ICommand[] commands)
		{
			var links = new List<BarCommandLink>();
			var IdeToolBarBuilder = new ToolBarBuilderBase();

			foreach (ICommand cmnd in commands)
			{
				links.Add(ToolBarBuilderBase.MakeLink(cmnd));
			}
			return links.ToArray();
		}

		protected internal virtual List<BarCommandLink> GetBaseCommands()
		{
			return new List<BarCommandLink>();
		}

		protected internal void UnregisterPageCommands()
		{
			_CommandBuilder.RemovePreviousPageCommands(ToolBar);
		}

		/// <summary>
		/// Clearing first keeps a second setup from appending to the old list, and listeners are
		/// told only after the list is complete.
		/// </summary>
		protected void SetupWizard()
		{
			ResetWizard();

			CreateWizardPages();

			RaiseWizardSetupCompletedEvent();
		}

		protected virtual void CreateWizardPages()
		{
		}

		protected internal virtual void AssignDefaultLayoutBuildingOptions(IEditorPage page)
		{
		}

		protected void RaiseWizardSetupCompletedEvent()
		{
			WizardSetupCompleted?.Invoke(WizardPages);
		}



		protected IEditorPage ConstructWizardPage(Type type)
		{
			// The type needs a public parameterless constructor; OnPageConstructed then lets a
			// subclass hand the page its data before it is shown.
			IEditorPage page = (IEditorPage)Activator.CreateInstance(type);
			OnPageConstructed(page);
			return page;
		}

		protected virtual void OnPageConstructed(IEditorPage page)
		{

		}

		private void RaiseSelectedIndexChanged()
		{
			if (SelectedWizardPageIndexChanged != null)
			{
				SelectedWizardPageIndexChanged(this, new EventArgs());
			}
		}

		#region Wizard Pages

		internal void AddWizardPage(Type pageType, bool isVisible)
		{
			_WizardPages.Add(new EditorPageInList()
			{
				PageType = pageType,
				IsVisible = isVisible

			});
		}

		internal void AddWizardPage(Type pageType)
		{
			_WizardPages.Add(new EditorPageInList()
			{
				PageType = pageType,
				IsVisible = true

			});
		}

		/// <summary>
		/// Only the page list is cleared; CurrentPage and the selected index keep their values.
		/// </summary>
		protected void ResetWizard()
		{
			_WizardPages.Clear();


		}
		#endregion

		#region Properties

		public List<ICommand> Commands { get; set; }
		public string Title { get; set; }

		public int CustomWidth { get; set; }

		#endregion

		#region Winform

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			pageTitle.Text = Localizable.Controls.WizardControlBase_pageTitle_Text;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.panelWizardBody = new System.Windows.Forms.Panel();
			this.pageTitle = new SelmerelNavigationBarPanel();
			this.ToolBar = new SelmerelToolbar();
			this.panelTop = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.pageTitle)).BeginInit();
			this.panelTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelWizardBody
			// 
			this.panelWizardBody.BackColor = System.Drawing.SystemColors.Window;
			this.panelWizardBody.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelWizardBody.Location = new System.Drawing.Point(0, 59);
			this.panelWizardBody.Name = "panelWizardBody";
			this.panelWizardBody.Size = new System.Drawing.Size(759, 404);
			this.panelWizardBody.TabIndex = 0;
			// 
			// pageTitle
			// 
			this.pageTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pageTitle.BackColor = System.Drawing.SystemColors.Window;
			this.pageTitle.Location = new System.Drawing.Point(1, 28);
			this.pageTitle.Name = "pageTitle";
			this.pageTitle.Size = new System.Drawing.Size(759, 27);
			this.pageTitle.Style = NavigationBarPanelStyle.Office2003;
			this.pageTitle.TabIndex = 0;
			this.pageTitle.Text = "Wizard Page Title";
			// 
			// ToolBar
			// 
			this.ToolBar.BackColor = System.Drawing.SystemColors.Window;
			this.ToolBar.Dock = System.Windows.Forms.DockStyle.Top;
			this.ToolBar.Location = new System.Drawing.Point(0, 0);
			this.ToolBar.Name = "ToolBar";
			this.ToolBar.Size = new System.Drawing.Size(759, 23);
			this.ToolBar.TabIndex = 1;
			// 
			// panelTop
			// 
			this.panelTop.BackColor = System.Drawing.SystemColors.Window;
			this.panelTop.Controls.Add(this.ToolBar);
			this.panelTop.Controls.Add(this.pageTitle);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(759, 59);
			this.panelTop.TabIndex = 2;
			// 
			// WizardControlBase
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.panelWizardBody);
			this.Controls.Add(this.panelTop);
			this.Name = "WizardControlBase";
			this.Size = new System.Drawing.Size(759, 463);
			((System.ComponentModel.ISupportInitialize)(this.pageTitle)).EndInit();
			this.panelTop.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		protected System.Windows.Forms.Panel panelTop;
		protected SelmerelToolbar ToolBar;
		protected SelmerelNavigationBarPanel pageTitle;
		private System.ComponentModel.IContainer components;
		protected System.Windows.Forms.Panel panelWizardBody;

		#endregion

		#region IEditor Members

		void IEditor.Show()
		{
			this.Show();
		}

		#endregion
	}
}
