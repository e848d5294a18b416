/*
 * Hosts the project tree with a toolbar and a search box, and wires them to the IDE's shared
 * toolbar and command system. The constructor sets everything up: a 100 ms timer that keeps the
 * toolbar's enabled states current, a toolbar whose button commands all act on ProjectTree, and
 * the search and advanced-search handlers. When typing starts, the progress bar is shown. When the
 * delayed text-change event fires, the tree is either filtered or restored, and then the bar is
 * hidden again. The advanced search button opens a separate form that is seeded with the current
 * search text.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using Selmerel.BaseControls;
using Selmerel.BaseControls.ImageList;
using Selmerel.BaseControls.Search_TextBox;
using Selmerel.Core;
using Selmerel.Core.Versioning;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.Transfer;
using Selmerel.UserInterface;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public partial class ProjectControlWPF : BaseDockableControlWithBannerWPF
    {
        /// <summary>
        /// Runs for the whole life of the control, because nothing in this class stops it.
        /// </summary>
        private readonly DispatcherTimer ProjectTimer = new DispatcherTimer();


        public ProjectControlWPF()
        {
            InitializeComponent();
            InitializeTimer();
            // Forces the control to be visible right after the XAML is loaded, whatever the markup
            // declares.
            Visibility = Visibility.Visible;
            SetupToolbar();
            searchTextBox.DelayedTextChanged += searchTextBox_DelayedTextChanged;
            searchTextBox.StartTyping += searchTextBox_StartTyping;
            advancedSearchButton.Click += advancedSearchButton_Clicked;
            searchPanelLayout.MouseEnter += SearchLayoutPanel_MouseEnterOrMouseLeave;
            searchPanelLayout.MouseLeave += SearchLayoutPanel_MouseEnterOrMouseLeave;
            buttonImage.Source = IconManager.GetImage(Localizable.Images.AdvancedSearchIcon);
            // Indeterminate mode shows motion without a percentage, because filtering reports no
            // progress; only its Visibility is toggled later.
            progressBar1.IsIndeterminate = true;
        }

        private bool advancedSearchToolTipIsShown;

        private void InitializeTimer()
        {
            // The tick handler and interval are set in the same synchronous call as Start, so no
            // tick is dispatched before they are in place.
            ProjectTimer.Start();
            ProjectTimer.Tick += ProjectTimerTick;
            ProjectTimer.Interval = TimeSpan.FromMilliseconds(100);
        }

        private string _commandhashcode = string.Empty;
        /// <summary>
        /// Every assignment calls Refresh, even when the new value equals the old one.
        /// </summary>
        private string commandhashcode
        {
            set
            {
                _commandhashcode = value;
                this.Refresh();
            }
            get
            {
                return _commandhashcode;
            }
        }

        private void ProjectTimerTick(object sender, EventArgs e)
        {
            // Re-evaluates every toolbar command link each tick (ten times a second) so that
            // buttons enable and disable as project and selection state change.
            IdeManager.Instance.RefreshEnabledDisabled(_toolBar.CommandLinks);
        }

        private ProjectController Controller => ProjectController.Instance;

        public Project Project => ProjectController.Instance.Project;

        public bool AdvancedSearchButtonEnabled
        {
            get => advancedSearchButton.IsEnabled;
            set => advancedSearchButton.IsEnabled = value;

        }

        public bool SearchTextBoxEnabled
        {
            get => searchTextBox.IsEnabled;
            set => searchTextBox.IsEnabled = value;

        }

        public void ClearSearch()
        {
            searchTextBox.Text = String.Empty;
        }


        private void SetupToolbar()
        {
            var ide = IdeManager.Instance;

            var builder = new ProjectMenuBuilder();
            builder.BuildExplorerToolbar(_toolBar);

            _toolBar.BarManager = ide.BarManager;

            // The deep list includes links nested in sub-menus, so that buttons below the top
            // level also get the context control.
            var commandLink = ide.GetDeepCommandLinkList(_toolBar.CommandLinks);

            foreach (var item in commandLink)
            {
                // Only toolbar buttons that have a command are bound; the cast to CommandBaseWPF
                // assumes every such command derives from it.
                var btn = item.CommandCore as IToolBarButton;
                if (btn != null)
                {
                    if (btn.Command != null)
                    {
                        ((CommandBaseWPF)btn.Command).ContextControl = ProjectTree;
                    }
                }

            }
            // Registers the toolbar with the IDE; the timer refresh walks the same CommandLinks.
            ide.ToolBars.Add(_toolBar);

        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            _toolBar.Text = Localizable.Controls.ProjectControl_toolBar_Text;
        }

        /// <summary>
        /// async void, so an exception from FilterTreeAsync surfaces on the dispatcher rather than
        /// to a caller.
        /// </summary>
        private async void searchTextBox_DelayedTextChanged(object sender, EventArgs e)
        {
            ProjectTree.FilterKeyword = searchTextBox.Text;

            // A non-empty keyword filters the tree asynchronously; an empty one, e.g. after
            // ClearSearch, rebuilds the tree from its current state instead.
            if (!string.IsNullOrEmpty(ProjectTree.FilterKeyword))
                await ProjectTree.FilterTreeAsync(ProjectTree.FilterKeyword);
            else
                if (!Dispatcher.CheckAccess())
                    Dispatcher.Invoke(() => ProjectTree.RefreshExistingTreeState());
                else
                    ProjectTree.RefreshExistingTreeState();

            // Reached after either branch completes, which undoes the Visible set in
            // searchTextBox_StartTyping.
            progressBar1.Visibility = Visibility.Hidden;
        }

        private void searchTextBox_StartTyping(object sender, EventArgs e)
        {
            progressBar1.Visibility = Visibility.Visible;
        }

        private void advancedSearchButton_Clicked(object sender, EventArgs e)
        {
            // Without a loaded project there is nothing to search, so the click does nothing.
            if (Project is null) return;

            var advancedSearchWindow = AdvancedSearchFormWPF.GetNewForm();
            advancedSearchWindow.SearchText = searchTextBox.Text;
            advancedSearchWindow.Show();
        }

        /// <summary>
        /// Entering and leaving the search panel both route here, so any pointer movement across
        /// its edge clears the tooltip flag.
        /// </summary>
        private void SearchLayoutPanel_MouseEnterOrMouseLeave(object sender, EventArgs e)
        {
            HideAdvancedSearchToolTip();
        }

        private void HideAdvancedSearchToolTip()
        {
            advancedSearchToolTipIsShown = false;
        }

        public void DisplayAdvancedSearchControls()
        {
            advancedSearchButton.Visibility = Visibility.Visible;
        }
    }
}
