/*
 * Hosts two add-new-item panels, one on an artifacts tab and one on a connections tab, and reports
 * the item created through either panel back to the caller. The constructor passes the create mode
 * to both panels, marks the artifacts page as selected and subscribes to their events. Switching
 * tabs keeps the form's and the active panel's SelectedTabPage in step. When a panel raises
 * NewItemAdded, its file name, document type, full path and dialog result are copied onto this
 * form's properties, and a panel's Closed event ends the dialog with false. Unloaded removes every
 * handler the constructor added.
 */
using System.Windows;
using QuaneniaSoftware.Windows.Controls.Docking;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.ServerManager;
using Selmerel.TransferControls;
using System;
using System.Windows.Controls;

namespace Selmerel.QueryEditor
{
    public partial class FormAddNewProjectItemWPF : BaseWindowWpf
    {
        public string CreatedItemFileName { get; set; } = string.Empty;

        public FileType DocumentType { get; set; }

        public string SelectedTabPage { get; set; } = string.Empty;

        public string NewItemFullPath { get; set; } = string.Empty;

        /// <summary>
        /// Reads from the artifacts panel only, giving an empty string if that panel is not yet
        /// created. A set writes to both panels, so either tab starts from the same folder.
        /// </summary>
        public string Directory
        {
            get { return artifactsTabAddNewItem == null ? string.Empty : artifactsTabAddNewItem.Directory; }
            set
            {
                artifactsTabAddNewItem.Directory = value;
                connectionsTabAddNewItem.Directory = value;
            }
        }

        public FormAddNewProjectItemWPF(bool createMode = false)
        {
            InitializeComponent();
            Title = Localizable.Strings.AddNewItem;
            SetMacProperties();
            ArtifactsTabPage.Header = Localizable.Strings.Artifacts;
            ConnectionsTabPage.Header = Localizable.Strings.Connections;
            artifactsTabAddNewItem.CreateMode = createMode;
            connectionsTabAddNewItem.CreateMode = createMode;
            // Artifacts is the initially selected page, so SelectedTabPage is already set before
            // any SelectionChanged event fires.
            SetSelectedTabInUserControl(artifactsTabAddNewItem, nameof(ArtifactsTabPage));

            artifactsTabAddNewItem.NewItemAdded += ArtifactsTabAddNewItem_NewItemAdded;
            connectionsTabAddNewItem.NewItemAdded += ConnectionsTabAddNewItem_NewItemAdded;

            artifactsTabAddNewItem.Closed += FormAddNewProjectItemWPF_Closed;
            connectionsTabAddNewItem.Closed += FormAddNewProjectItemWPF_Closed;

            tabControl.SelectionChanged += TabControl_SelectedIndexChanged;
            Unloaded += FormAddNewProjectItemWPF_Unloaded;
        }

        private void SetMacProperties()
        {
            if (!JaldaLinContext.IsMac) return;

            // Only on Mac, the tab headers get 30 units of horizontal and 8 of vertical padding.
            tabControl.TabPadding = new Thickness(30, 8, 30, 8);
        }

        private void FormAddNewProjectItemWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            artifactsTabAddNewItem.NewItemAdded -= ArtifactsTabAddNewItem_NewItemAdded;
            connectionsTabAddNewItem.NewItemAdded -= ConnectionsTabAddNewItem_NewItemAdded;
            artifactsTabAddNewItem.Closed -= FormAddNewProjectItemWPF_Closed;
            connectionsTabAddNewItem.Closed -= FormAddNewProjectItemWPF_Closed;
            tabControl.SelectionChanged -= TabControl_SelectedIndexChanged;
        }

        private void FormAddNewProjectItemWPF_Closed()
        {
            DialogResult = false;
        }

        private void TabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selectedItem = (TabItem)tabControl.SelectedItem;
            if (selectedItem is null) return;

            // Any tab not named ArtifactsTabPage is treated as the connections page.
            if (selectedItem.Name == nameof(ArtifactsTabPage))
            {
                SetSelectedTabInUserControl(artifactsTabAddNewItem, nameof(ArtifactsTabPage));
            }
            else
            {
                SetSelectedTabInUserControl(connectionsTabAddNewItem, nameof(ConnectionsTabPage));
            }
        }

        /// <summary>
        /// Stores the page name on this form, where callers read it, and on the panel.
        /// </summary>
        private void SetSelectedTabInUserControl(UserControlAddNewProjectItemWPF userControl, string pageName)
        {
            SelectedTabPage = pageName;
            userControl.SelectedTabPage = pageName;
        }

        private void ConnectionsTabAddNewItem_NewItemAdded()
        {
            CreatedItemFileName = connectionsTabAddNewItem.NewItemFileName;
            DocumentType = connectionsTabAddNewItem.DocumentType;
            NewItemFullPath = connectionsTabAddNewItem.NewItemFullPath;
            // The created item's details are copied first, so they are already set when the
            // panel's result becomes the form's result.
            DialogResult = connectionsTabAddNewItem.DialogResult;
        }

        private void ArtifactsTabAddNewItem_NewItemAdded()
        {
            CreatedItemFileName = artifactsTabAddNewItem.NewItemFileName;
            DocumentType = artifactsTabAddNewItem.DocumentType;
            NewItemFullPath = artifactsTabAddNewItem.NewItemFullPath;
            DialogResult = artifactsTabAddNewItem.DialogResult;
        }
    }
}
