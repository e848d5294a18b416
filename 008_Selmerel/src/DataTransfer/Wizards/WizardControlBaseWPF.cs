using Selmerel.BaseControls;
using Selmerel.BaseControls.IDE;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.Transfer.Wizards;
using Selmerel.TransferControls;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.DataTransfer.Wizards
{
    /// <summary>
    /// Base class for all wizard controls. Contains all the plumbing used for the setup and navigation within the wizard.
    /// </summary>
    /// <seealso cref="Selmerel.BaseControls.BaseUserControlWPF" />
    /// <seealso cref="Selmerel.DataTransfer.IWizardControlBase" />
    public abstract class WizardControlBaseWPF : Selmerel.BaseControls.BaseUserControlWPF, IWizardControlBase, INotifyPropertyChanged
    {
        int _selectedWizardPageIndex = 0;
        bool _isLoading;
        protected internal PageCommandBuilder CommandBuilder;

        /// <summary>
        /// The event that is raised when user click on confirm or ok button.
        /// </summary>
        public event EventHandler Confirmed;

        /// <summary>
        /// The event that is raised when user click on cancel button.
        /// </summary>
        public event EventHandler Cancelled;


        public abstract ISelmerelBarManager BarManager { get; set; }

        private readonly List<EditorPageInList> _wizardPages = [];

        protected WizardControlBaseWPF()
        {
            BaseUserControlWPF.CheckRTL = false;
            AllowSkinning = false;
            Timer.Start();
            CommandBuilder = new PageCommandBuilder(this);
            Loaded += (_, _) => OnLoad();
        }

        private void OnLoad()
        {
            Timer.Tick += Instance_TimerTick;
        }

        /// <summary>
        /// Cleans this instance and it's controls.
        /// As well as it's registered component(s) like "Timer".
        /// </summary>
        public void Clean()
        {
            Timer.Tick -= Instance_TimerTick;
            CleanCurrentPage();
            CommandBuilder?.Clean();
            CleanAll(this);
        }

        protected abstract void CleanCurrentPage();

        protected abstract void Instance_TimerTick(object sender, EventArgs e);

        protected internal abstract void RegisterPageCommands();

        protected internal abstract void UnregisterPageCommands();

        #region IDataflowEditor Implementations

        /// <summary>
        /// This event is Raised if Selected wizard page index has changed.
        /// </summary>
        public event EventHandler SelectedWizardPageIndexChanged;

        /// <summary>
        /// This event is Raised when the wizard controls gets the wizard pages to be displayed in the wizard.
        /// </summary>
        public event WizardSetup WizardSetupCompleted;

        /// <summary>
        /// This event is Raised when any command is invoking.
        /// </summary>
        public event EventHandler<WizardCommandInvokeEventArgs> CommandInvokeRequested;


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        /// <summary>
        /// This property returns the index of the page currently displayed in the wizard.
        /// </summary>
        public int SelectedWizardPageIndex
        {
            get
            {
                return _selectedWizardPageIndex;
            }
        }

        /// <summary>
        /// This method when set navigates the user to the page based on the index provided.
        /// </summary>
        /// <param name="value">The value.</param>
        public async Task SetSelectedWizardPageIndex(int value)
        {
            if (_selectedWizardPageIndex == value)
            {
                return;
            }

            await ShowPageAsync(value);
            RaiseSelectedIndexChanged();
        }

        public int PageCount
        {
            get => _wizardPages.Count;
        }

        /// <summary>
        /// A property is used to confirm user's navigation event.
        /// If user wants to leave Wizard, editor asks user to if user wants to save changes.
        /// </summary>
        public virtual bool CanClose
        {
            get
            {
                return CurrentPage == null || CurrentPage.CanClose;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        /// <summary>
        /// This property is used to get\set current page to be displayed in the wizard.
        /// </summary>
        public IEditorPage CurrentPage { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        /// <summary>
        /// This property is set\get to indicate whether wizard is loading or not.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                if (_isLoading != value)
                {
                    _isLoading = value;
                    OnPropertyChanged(nameof(IsLoading));
                    RaisePageChanged();
                }
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// This property is used to tell whether the current page is the first page or not.
        /// </summary>
        public bool IsFirstPage
        {
            get
            {
                return _selectedWizardPageIndex == 0;
            }
        }

        /// <summary>
        /// This property is used to tell whether the current page is the last page or not.
        /// </summary>
        public bool IsLastPage
        {
            get { return ((_wizardPages.Count == 0) || (_wizardPages.Count - 1) == _selectedWizardPageIndex); }
        }

        /// <summary>
        /// This property returns the pages to be displayed in the wizard.
        /// </summary>
        public EditorPageInList[] WizardPages
        {
            get { return _wizardPages.ToArray(); }
        }

        /// <summary>
        /// This property is returns the page properties for all the wizard pages to be displayed.
        /// </summary>
        public LocWizardPageDesc[] PageProperties
        {
            get
            {
                LocWizardPageDesc[] ret = new LocWizardPageDesc[_wizardPages.Count];
                for (int i = 0; i < _wizardPages.Count; ++i)
                {
                    var attribute = (PagePropertiesAttribute)Attribute.GetCustomAttribute(WizardPages[i].PageType, typeof(PagePropertiesAttribute));
                    if (attribute != null)
                    {
                        ret[i] = GetLocalizedDescription(attribute, WizardPages[i].PageType);
                    }
                    else
                    {
                        throw new DataTransferUIException(string.Format(Messages.PagePropertyAttributeNotFoundForThePageP0.Text, WizardPages[i].PageType));
                    }
                }

                return ret;
            }
        }

        private LocWizardPageDesc GetLocalizedDescription(PagePropertiesAttribute att, Type type)
        {
            var loc = Localizable.WizardPages[type.FullName];
            if (loc == null) // just in case.
            {
                loc = new LocWizardPageDesc()
                {
                    Name = type.FullName,
                    Title = att.Title,
                    Tooltip = att.Tooltip,
                    ImageName = att.ImageName
                };
            }

            return loc;
        }
        #endregion

        #region IWizardControlBase Implementations
        /// <summary>
        /// This event is Raised when user take an action on wizard control.
        /// i.e when user click on confirm or ok button <see cref="Confirmed"/> is raised.
        /// to cancel <see cref="Cancelled"/> is raised.
        /// </summary>
        /// <param name="fullName">Full name of the command.</param>
        public void RaiseCommandInvokeEvent(string fullName)
        {
            CommandInvokeRequested?.Invoke(this, new WizardCommandInvokeEventArgs(fullName));
        }

        /// <summary>
        /// This method is used to go to the next page.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if successful; <c>false</c> otherwise.
        /// </returns>
        public async Task<bool> NextAsync()
        {
            IEditorPage nextPage;

            //A condition check was added so on jump pages, checks are ignored if user clicks on the next page in the wizard.
            //Added it here instead of every method to reduce clutter
            var isSafeMode = false;

            if (CurrentPage is IFlowActionEditorPage currentFlowActionPage && currentFlowActionPage.DesignerContext != null)
            {
                isSafeMode = (currentFlowActionPage).DesignerContext.IsSafeMode;
            }

            if (isSafeMode || CurrentPage is { CanMoveToNextPage: true })
            {
                nextPage = await GetNextPage(false);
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

        public async Task ShowLastpage()
        {
            if (WizardPages.Length > 0 && WizardPages.Last() != null)
            {
                try
                {
                    IsLoading = true;
                    CleanCurrentPage();
                    _selectedWizardPageIndex = WizardPages.Length - 1;
                    CurrentPage = await ConstructWizardPage(WizardPages[WizardPages.Length - 1].PageType);
                    ShowPage(CurrentPage);
                    RaiseSelectedIndexChanged();
                }
                finally
                {
                    IsLoading = false;
                }
            }
        }

        /// <summary>
        /// This method is used to go to the previous page.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if successful; <c>false</c> otherwise.
        /// </returns>
        public async Task<bool> BackAsync()
        {
            IEditorPage prevPage;

            //A condition check was added so on jump pages, checks are ignored if user clicks on the back page in the wizard.
            //Added it here instead of every method to reduce clutter
            var isSafeMode = false;

            if (CurrentPage is IFlowActionEditorPage currentFlowActionPage && currentFlowActionPage.DesignerContext != null)
            {
                isSafeMode = (currentFlowActionPage).DesignerContext.IsSafeMode;
            }

            if (isSafeMode || CurrentPage is { CanMoveToPrevPage: true })
            {
                prevPage = await GetPrevPage(false);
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
        /// This method is used to jump to any page based on the index provided.
        /// </summary>
        /// <returns>
        /// returns -1 if move to the provided page was not successful, otherwise returns the last index that was shown successfully.
        /// </returns>
        public async Task<int> GoToIndexAsync(int index)
        {
            // check for invalid index passed and set them accordingly to allow max move.
            if (index < 0)
            {
                return 0;
            }
            else if (index > _wizardPages.Count - 1)
            {
                return _wizardPages.Count - 1;
            }

            // if index passed and current page are equal, no need to process.
            if (_selectedWizardPageIndex == index)
            {
                return _selectedWizardPageIndex;
            }

            IEditorPage nextPage = CurrentPage;
            if (_selectedWizardPageIndex < index)
            {
                // jump logic
                for (var i = _selectedWizardPageIndex; i < index; i++)
                {
                    if (nextPage == null || !nextPage.CanMoveToNextPage)
                    {
                        // move didnt complete task, break here and assign.
                        break;
                    }

                    nextPage = await GetNextPage(true);
                    _selectedWizardPageIndex = i + 1;
                }
            }
            else
            {
                for (int i = _selectedWizardPageIndex; i > index; i--)
                {
                    if (nextPage == null || !nextPage.CanMoveToPrevPage)
                    {
                        // move didnt complete task, break here and assign.
                        break;
                    }

                    nextPage = await GetPrevPage(true);
                    _selectedWizardPageIndex = i - 1;
                }
            }

            CurrentPage = nextPage;
            return _selectedWizardPageIndex;
        }

        /// <summary>
        /// Gets a value indicating whether to enable or disable the Ok button.
        /// </summary>
        /// <value>
        /// <c>true</c> if [enable ok button]; otherwise, <c>false</c>.
        /// </value>
        public bool EnableOkButton
        {
            get
            {
                if (CurrentPage == null)
                {
                    return true;
                }
                return CurrentPage.EnableOkButton;
            }
        }

        public async Task<bool> IsAllPrecedingtPagesHealthOK()
        {
            if (CurrentPage == null)
            {
                return false;
            }

            if (CurrentPage.CanMoveToNextPage)
            {
                IEditorPage nextPage = await GetNextPage(false);
                while (nextPage != null)
                {
                    if (nextPage.CanMoveToNextPage == false)
                    {
                        ShowPage(nextPage);
                        RaiseSelectedIndexChanged();
                        if (nextPage is ILayoutPage)
                        {
                            ILayoutPage layoutPage = nextPage as ILayoutPage;
                            while (layoutPage.IsLayoutBuildNeeded)
                            {
                                Thread.Sleep(100);
                            }

                        }
                        return false;
                    }
                    nextPage = await GetNextPage(false);
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        public async Task<bool> IsCurrentPageHealthOk()
        {
            if (CurrentPage == null)
            {
                return false;
            }
            IEditorPage nextpage;

            if (CurrentPage.CanMoveToNextPage)
            {
                nextpage = await GetNextPage(false);
            }
            else
            {
                return false;
            }

            if (nextpage != null)
            {
                ShowPage(nextpage);
                RaiseSelectedIndexChanged();

                if (nextpage is ILayoutPage nextLayoutPage)
                {
                    while (nextLayoutPage.IsLayoutBuildNeeded)
                    {
                        Thread.Sleep(100);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The set of commands added by the wizard.
        /// They will be added to the ToolBar on top of the wizard control.
        /// </summary>
        public List<ICommand> Commands { get; set; }

        /// <summary>
        /// The Title of the wizard as it will be displayed in the Popup Window Caption
        /// </summary>

        public string Title { get; set; }

        /// <summary>
        /// Provides the ability to open custom wizards in a desired width in a popup form.
        /// </summary>

        public int CustomWidth { get; set; }

        #endregion

        protected virtual void ShowPage(IEditorPage page)
        {
            AssignPage(page);
            AssignToolbar();
        }

        protected async Task ShowPageAsync(int index)
        {
            if (CurrentPage == null)
            {
                CurrentPage = await ConstructWizardPage(WizardPages[0].PageType);
            }
            else
            {
                await GoToIndexAsync(index);
            }

            ShowPage(CurrentPage);
        }

        protected abstract void AssignToolbar();

        protected abstract void AssignPage(IEditorPage page);

        protected void RaisePageChanged()
        {
            PageChanged?.Invoke(this, null);
        }

        public event EventHandler PageChanged;

        /// <summary>
        /// method raises current page's cleanup and returns a new instance of next page from the wizard pages list.
        /// </summary>
        /// <param name="showInvisible">if set to <c>true</c> [show invisible] pages.</param>
        /// <returns></returns>
        private async Task<IEditorPage> GetNextPage(bool showInvisible)
        {
            if (IsLastPage || (!showInvisible && GetNextVisibleIndex() < 0))
            {
                return null;
            }
            CleanCurrentPage();
            while (_selectedWizardPageIndex + 1 < _wizardPages.Count)
            {
                _selectedWizardPageIndex++;
                if (showInvisible || IsPageVisible(_wizardPages[_selectedWizardPageIndex].PageType))
                {
                    try
                    {
                        IsLoading = true;
                        CurrentPage = await ConstructWizardPage(_wizardPages[_selectedWizardPageIndex].PageType);
                    }
                    finally
                    {
                        IsLoading = false;
                    }
                    break;
                }
            }

            return CurrentPage;
        }

        public int GetNextVisibleIndex()
        {
            for (int i = _selectedWizardPageIndex + 1; i < _wizardPages.Count; i++)
            {
                if (IsPageVisible(_wizardPages[i].PageType))
                {
                    return i;
                }
            }
            return -1;
        }

        public int GetPrevVisibleIndex()
        {
            for (int i = _selectedWizardPageIndex - 1; i >= 0; i--)
            {
                if (IsPageVisible(_wizardPages[i].PageType))
                {
                    return i;
                }
            }
            return -1;
        }

        public virtual bool IsPageVisible(Type type)
        {
            //Return true only by default or when not overridden;
            return true;
        }

        /// <summary>
        /// method raises current page's cleanup and returns a new instance of previous page from the wizard pages list.
        /// </summary>
        /// <param name="showInvisible">if set to <c>true</c> [show invisible] pages.</param>
        private async Task<IEditorPage> GetPrevPage(bool showInvisible)
        {
            if (IsFirstPage || (!showInvisible && GetPrevVisibleIndex() < 0))
            {
                return null;
            }
            CleanCurrentPage();
            while (_selectedWizardPageIndex - 1 >= 0)
            {

                _selectedWizardPageIndex--;
                if (showInvisible || IsPageVisible(_wizardPages[_selectedWizardPageIndex].PageType))
                {
                    try
                    {
                        IsLoading = true;
                        CurrentPage = await ConstructWizardPage(_wizardPages[_selectedWizardPageIndex].PageType);
                    }
                    finally
                    {
                        IsLoading = false;
                    }
                    break;
                }

            }

            return CurrentPage;
        }

        protected async Task<IEditorPage> ConstructWizardPage(Type type)
        {
            var page = (IEditorPage)Activator.CreateInstance(type);
            await OnPageConstructedAsync(page);
            return page;
        }

        protected virtual async Task OnPageConstructedAsync(IEditorPage page)
        {

        }

        private void RaiseSelectedIndexChanged()
        {
            SelectedWizardPageIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        private ISelmerelBarCommandLink[] AddLinks(ICommand[] commands)
        {
            List<ISelmerelBarCommandLink> links = [];
            var tbb = new ToolBarBuilderBase();
            foreach (var command in commands)
            {
                ToolBarBuilderBase.MakeLink(command);
            }

            return links.ToArray();
        }

        protected internal virtual List<ISelmerelBarCommandLink> GetBaseCommands()
        {
            return [];
        }

        protected List<ICommand> GetCommandsFromLinks(List<ISelmerelBarCommandLink> commandLinks)
        {
            var commands = new List<ICommand>();

            foreach (var link in commandLinks)
            {
                if (link.CommandCore is ToolBarPopupButtonCommand popupCommand)
                {
                    var parentCommand = popupCommand.Command;

                    foreach (ISelmerelBarCommandLink commandLink in popupCommand.DefaultCommandLinks)
                    {
                        parentCommand.SubCommands.Add(((ToolBarButtonCommand)commandLink.CommandCore).Command);
                    }

                    commands.Add(parentCommand);
                }
                else if (link.CommandCore is ToolBarButtonCommand buttonCommand)
                {
                    commands.Add(buttonCommand.Command);
                }
            }
            return commands;
        }

        /// <summary>
        /// Starts the wizard by resetting it and creating its pages.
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

        internal void AddWizardPage(Type pageType, bool isVisible)
        {
            _wizardPages.Add(new EditorPageInList
            {
                PageType = pageType,
                IsVisible = isVisible
            });
        }

        internal void AddWizardPage(Type pageType)
        {
            _wizardPages.Add(new EditorPageInList
            {
                PageType = pageType,
                IsVisible = true
            });
        }

        protected void ResetWizard()
        {
            _wizardPages.Clear();
        }

        /// <summary>
        /// This method raises the Confirm event if any event is registered to it.
        /// It is generally invoked by the Dataflow flow when the wizard has reached the last page
        /// and user has clicked finish.
        /// </summary>
        public void Confirm()
        {
            Confirmed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// This method raises the Cancel event if any event is registered to it.
        /// </summary>
        public void Cancel()
        {
            Cancelled?.Invoke(this, EventArgs.Empty);
        }

        /// Defines a custom delegate for capturing the SetupWizard event.
        public delegate void WizardSetup(EditorPageInList[] pages);
    }

    /// <summary>
    /// Event data for a command invoked from the wizard.
    /// </summary>
    public class WizardCommandInvokeEventArgs : EventArgs
    {
        public string CommandFullName;

        public WizardCommandInvokeEventArgs(string commandFullName)
        {
            CommandFullName = commandFullName;
        }
    }
}
