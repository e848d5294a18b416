/*
 * A WPF user control that embeds an Azure SQL connection control set to the Azure Synapse provider
 * and adds a staging-location group. Assigning a non-null DbInfo calls RefreshView. RefreshView
 * passes DbInfo and FileContextProvider to the inner control and decides whether the staging group
 * is shown, filling its text from the FTP connection details. The staging button opens a modal
 * dialog on the same DbInfo and then reloads that text.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;
using System.Windows;
using Selmerel.Transfer;
using Application = System.Windows.Application;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for AzureSynapseConnectionControlWPF.xaml
    /// </summary>
    public partial class AzureSynapseConnectionControlWPF : BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl
    {
        private DatabaseInfo _DbInfo;
        /// <summary>
        /// Assigning null stores it but skips RefreshView, so the inner control keeps its previous
        /// DbInfo until a non-null value is assigned.
        /// </summary>
        public DatabaseInfo DbInfo
        {
            get { return _DbInfo; }
            set
            {
                _DbInfo = value;
                if (value != null)
                {
                    RefreshView();
                }
            }
        }

        public IProvidesFileContext FileContextProvider { get; set; }
        /// <summary>
        /// Null whenever the provider is not a DesignerContext; the null-conditional checks in
        /// RefreshView depend on this.
        /// </summary>
        public DesignerContext DesignerContext => FileContextProvider as DesignerContext;

        public DataProviderType ProviderType { get; set; }

        public bool ShowAdditionalInfo { get; set; }

        public bool AskForDatabaseName { get; set; }

        public bool ShowSchema { get; set; }

        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseSelected;

        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseModified;

        public AzureSynapseConnectionControlWPF()
        {
            InitializeComponent();
            azureSqlConnection.ProviderType = DataProviderType.AzureSynapse;
            buttonStaging.Click += buttonStaging_Click;
        }

        protected override void RefreshView()
        {
            base.RefreshView();
            azureSqlConnection.DbInfo = DbInfo;
            azureSqlConnection.FileContextProvider = FileContextProvider;
            // The inner control's flag stays raised while DbInfo, FileContextProvider and the
            // staging group are updated, and is lowered at the end of the method.
            azureSqlConnection.baseConnectionControl._ChangingProgrammatically = true;
            if (azureSqlConnection.FileContextProvider == null)
            {
                groupBoxStaging.Visibility = Visibility.Collapsed;
            }
            else
            {
                // The staging group is shown when there is no action, or the action's template is
                // not a Destination, and its template name is neither of the two listed. For
                // example, a Destination action hides it, and so does any action named "DBLookup".
                if ((DesignerContext?.Action == null || DesignerContext?.Action.TemplateType != FlowActionTemplateType.Destination) && DesignerContext?.Action?.ActionTemplateName != "SQLStatementDestination" && DesignerContext?.Action?.ActionTemplateName != "DBLookup")
                {
                    groupBoxStaging.Visibility = Visibility.Visible;
                    SetFTPDetails();
                }
                else
                {
                    groupBoxStaging.Visibility = Visibility.Collapsed;
                }
            }
            azureSqlConnection.baseConnectionControl._ChangingProgrammatically = false;
        }

        protected void SetAuthControls()
        {
            azureSqlConnection.SetAuthControls();
        }

        private void buttonStaging_Click(object sender, System.EventArgs e)
        {
            // The dialog receives this control's DbInfo, so SetFTPDetails afterwards reads
            // whatever the dialog changed.
            var frm = new FormStagingConnectionWPF(DbInfo);
            frm.Owner = Application.Current.MainWindow;
            frm.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            frm.ShowDialog();
            SetFTPDetails();
        }
        private void SetFTPDetails()
        {
            // When RootPath is null the text box is left as it was, so earlier text can remain.
            if (DbInfo.FtpConnectInfo.RootPath != null)
            {
                textBoxStaging.Text = DbInfo.FtpConnectInfo.Detail;
            }
        }

        /// <summary>
        /// Runs the base localization first, then sets the staging label and group header from the
        /// localized control strings.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            LabelStaging.Content = Localizable.Controls.AzureSynapseStagingConnection;
            groupBoxStaging.Header = Localizable.Controls.AzureSynapseStagingLocation;
        }
    }
}
