/*
 * Binds a Snowflake connection's settings, including its optional Amazon S3 or Azure Blob staging
 * details, between a DatabaseInfo object and the controls of a WPF user control. Assigning DbInfo
 * calls RefreshView, which copies stored values into the text boxes and combo boxes while
 * _ChangingProgrammatically is set; otherwise each TextChanged or SelectionChanged handler writes
 * the edited, usually trimmed, value straight back into DbInfo. Changing the staging provider
 * clears the other provider's fields and redraws through SetAmazonS3AndAzureDetails. S3 buckets
 * are loaded lazily when the bucket drop-down opens, and selecting one looks up its region and
 * raises DatabaseModified.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for SnowflakeConnectionControlWPF.xaml
    /// </summary>
    public partial class SnowflakeConnectionControlWPF : BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl
    {
        #region Private Fields

        /// <summary>
        /// True once the bucket list has been fetched, so later drop-down openings skip the network
        /// call; S3 key or secret edits reset it so the next opening reloads.
        /// </summary>
        private bool _BucketsPopulated;

        /// <summary>
        /// Connection info cached by the drop-down or bucket selection handlers and reused for the
        /// region lookup; PerformS3ConnectionTest and PrepareFtpInfo use their own locals instead.
        /// </summary>
        private FtpConnectInfo ftpInfo;

        /// <summary>
        /// Set only during RefreshView so the change handlers, which fire when text is assigned in
        /// code, do not write the same values back into DbInfo.
        /// </summary>
        private bool _ChangingProgrammatically;
        private DatabaseInfo _DbInfo;
        #endregion

        #region Events

        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseSelected;
        /// <summary>
        /// Raised with the current DbInfo after a bucket is chosen and its region resolved.
        /// </summary>
        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseModified;

        #endregion

        #region Constructors

        public SnowflakeConnectionControlWPF()
        {
            InitializeComponent();

            // The Snowflake fields (account, warehouse, role, schema) are shown on the shared base
            // control while the port field is hidden.
            baseConnectionControl.panelAccount.Visibility = Visibility.Visible;
            baseConnectionControl.panelWhareHouse.Visibility = Visibility.Visible;
            baseConnectionControl.panelRole.Visibility = Visibility.Visible;
            baseConnectionControl.panelSchema.Visibility = Visibility.Visible;
            baseConnectionControl.panelPort.Visibility = Visibility.Hidden;

            baseConnectionControl.textBoxAccount.TextChanged += TextBoxAccount_TextChanged;
            baseConnectionControl.textBoxWarehouse.TextChanged += TextBoxWarehouse_TextChanged;
            baseConnectionControl.textBoxRole.TextChanged += TextBoxRole_TextChanged;

            enumComboBoxStaging.SelectionChanged += EnumComboBoxStaging_SelectedIndexChanged;
            textBoxAmazonS3Key.TextChanged += TextBoxAmazonS3Key_TextChanged;
            textBoxAmazonS3Secret.TextChanged += TextBoxAmazonS3Secret_TextChanged;
            s3BucketComboBox.SelectionChanged += s3BucketComboBox_SelectedIndexChanged;
            s3BucketComboBox.DropDownOpened += s3BucketComboBox_DropDown;
            textBoxSasToken.TextChanged += TextBoxSasToken_TextChanged;
            textBoxContainer.TextChanged += TextBoxContainer_TextChanged;
            textBoxAccountName.TextChanged += TextBoxAccountName_TextChanged;
            textBoxAccessKey.TextChanged += TextBoxAccessKey_TextChanged;

            baseConnectionControl.textBoxSchema.TextChanged += TextBoxSchema_TextChanged;
            buttonTestStagingConnection.Click += buttonTestStagingConnection_Click;

            // Ensure user gets to see the latest list of S3 Buckets.
            _BucketsPopulated = false;
            FillComboStaging();
        }

        #endregion

        #region Public Properties        

        /// <summary>
        /// Every handler reads DbInfo without a null check, so it must be assigned before the user
        /// can edit anything; assigning it redraws the whole control.
        /// </summary>
        public DatabaseInfo DbInfo
        {
            get => _DbInfo;
            set
            {
                _DbInfo = value;
                RefreshView();
            }
        }

        public IProvidesFileContext FileContextProvider { get; set; }

        /// <summary>
        /// Null when the provider is not a DesignerContext; RefreshView's null-conditional chain
        /// then makes all four comparisons unequal, so staging is shown.
        /// </summary>
        public DesignerContext DesignerContext => FileContextProvider as DesignerContext;
        public DataProviderType ProviderType { get; set; }
        public bool ShowAdditionalInfo { get; set; }
        public bool AskForDatabaseName { get; set; }

        public bool ShowSchema { get; set; }

        #endregion
        protected override void RefreshView()
        {
            base.RefreshView();
            _ChangingProgrammatically = true;
            // Only non-empty stored values overwrite the boxes below; for example, an empty
            // DbInfo.Account leaves whatever text the account box already holds.
            baseConnectionControl.DbInfo = DbInfo;

            if (!string.IsNullOrEmpty(DbInfo.Account))
            {
                baseConnectionControl.textBoxAccount.Text = DbInfo.Account;
            }

            if (!string.IsNullOrEmpty(DbInfo.Schema))
            {
                baseConnectionControl.textBoxSchema.Text = DbInfo.Schema;
            }

            if (!string.IsNullOrEmpty(DbInfo.Warehouse))
            {
                baseConnectionControl.textBoxWarehouse.Text = DbInfo.Warehouse;
            }

            if (!string.IsNullOrEmpty(DbInfo.Role))
            {
                baseConnectionControl.textBoxRole.Text = DbInfo.Role;
            }


            // Runs before the visibility decision, because the hide branches below must override
            // the panel visibility this call sets.
            SetAmazonS3AndAzureDetails();

            if (FileContextProvider == null)
            {
                HideS3Details();
                buttonTestStagingConnection.Visibility = Visibility.Hidden;
            }
            else
            {
                // Staging is hidden for a DbLookup template or for actions named
                // SQLStatementDestination, DBLookup or SQLLookup; any other action shows the
                // staging selector, while which panel appears is decided by
                // SetAmazonS3AndAzureDetails.
                if (DesignerContext?.Action?.TemplateType != FlowActionTemplateType.DbLookup &&
                   DesignerContext?.Action?.ActionTemplateName != "SQLStatementDestination" &&
                   DesignerContext?.Action?.ActionTemplateName != "DBLookup" &&
                   DesignerContext?.Action?.ActionTemplateName != "SQLLookup")
                {
                    ShowS3Details();
                }
                else
                {
                    HideS3Details();
                    buttonTestStagingConnection.Visibility = Visibility.Hidden;
                }
            }
            _ChangingProgrammatically = false;
        }
        private void TextBoxAccount_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
                return;
            // Trimmed before storing, so " ACME " is saved as "ACME"; the same holds for the other
            // handlers except the SAS token.
            DbInfo.Account = baseConnectionControl.textBoxAccount.Text.Trim();
        }



        #region Staging Region

        /// <summary>
        /// Fills the available staging in combo staging.
        /// </summary>
        public void FillComboStaging()
        {
            // Assigning the enum type populates the staging selector with the StagingProviders
            // values.
            enumComboBoxStaging.EnumType = typeof(StagingProviders);
        }

        /// <summary>
        /// Selects the stored provider in the combo, fills and shows its panel and labels the test
        /// button; any other value, including None, wipes all staging credentials in DbInfo and
        /// hides both panels and the button.
        /// </summary>
        private void SetAmazonS3AndAzureDetails()
        {
            switch (DbInfo.StagingProvider)
            {
                case StagingProviders.AmazonS3Bucket:
                    SetAmazonS3Details();
                    enumComboBoxStaging.CurrentEnumValue = StagingProviders.AmazonS3Bucket;
                    buttonTestStagingConnection.Content = Localizable.Controls.TestS3Connection;
                    buttonTestStagingConnection.Visibility = Visibility.Visible;
                    break;
                case StagingProviders.MicrosoftAzureBlobStorage:
                    SetMicrosoftAzureDetails();
                    enumComboBoxStaging.CurrentEnumValue = StagingProviders.MicrosoftAzureBlobStorage;
                    buttonTestStagingConnection.Content = Localizable.Controls.TestBlobConnection;
                    buttonTestStagingConnection.Visibility = Visibility.Visible;
                    break;
                default:
                    enumComboBoxStaging.CurrentEnumValue = StagingProviders.None;
                    ClearPreviousProviderDetails();

                    HidePanels();
                    buttonTestStagingConnection.Visibility = Visibility.Hidden;
                    break;
            }
        }

        /// <summary>
        /// Clears every S3 and Azure credential held in DbInfo and the bucket list, but leaves the
        /// credential text boxes as they are.
        /// </summary>
        private void ClearPreviousProviderDetails()
        {
            DbInfo.S3ConsumerKey = string.Empty;
            DbInfo.S3ConsumerSecret = string.Empty;
            DbInfo.S3Bucket = string.Empty;
            s3BucketComboBox.Items.Clear();

            DbInfo.AzureAccessKey = string.Empty;
            DbInfo.AzureAccountName = string.Empty;
            DbInfo.AzureContainer = string.Empty;
            DbInfo.AzureSasToken = string.Empty;
        }

        /// <summary>
        /// Sets the amazon s3 details.
        /// </summary>
        public void SetAmazonS3Details()
        {
            // Empty stored values leave the existing box text in place rather than blanking it.
            if (!string.IsNullOrEmpty(DbInfo.S3ConsumerKey))
            {
                textBoxAmazonS3Key.Text = DbInfo.S3ConsumerKey;
            }

            if (!string.IsNullOrEmpty(DbInfo.S3ConsumerSecret))
            {
                textBoxAmazonS3Secret.Text = DbInfo.S3ConsumerSecret;
            }

            // Until the drop-down fetches the full list, the combo holds only the saved bucket;
            // when this runs outside RefreshView, selecting it runs the selection handler and so a
            // region lookup.
            s3BucketComboBox.Items.Clear();
            if (!string.IsNullOrEmpty(DbInfo.S3Bucket))
            {
                s3BucketComboBox.Items.Add(DbInfo.S3Bucket);
                s3BucketComboBox.SelectedIndex = 0;
            }

            HidePanels();
            panelS3.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Validation messages and connection failures both arrive as exceptions and are shown as
        /// errors instead of the success message; with no staging provider nothing is shown.
        /// </summary>
        private void buttonTestStagingConnection_Click(object sender, EventArgs e)
        {
            try
            {
                switch (DbInfo.StagingProvider)
                {
                    case StagingProviders.AmazonS3Bucket:
                        PerformS3ConnectionTest();
                        InfoBoxWPF.Show(Localizable.Messages.ConnectionSuccessful.Text);
                        break;
                    case StagingProviders.MicrosoftAzureBlobStorage:
                        PerformAzureConnectionTest();
                        InfoBoxWPF.Show(Localizable.Messages.ConnectionSuccessful.Text);
                        break;
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void PerformS3ConnectionTest()
        {
            // Checks DbInfo rather than the text boxes, so it reflects the trimmed values the
            // TextChanged handlers stored.
            if (string.IsNullOrEmpty(DbInfo.S3ConsumerKey))
                throw new Exception(Localizable.Messages.PleaseProvideS3Key.Text);
            if (string.IsNullOrEmpty(DbInfo.S3ConsumerSecret))
                throw new Exception(Localizable.Messages.PleaseProvideS3Secret.Text);

            var ftpInfo = new FtpConnectInfo();
            // The key and secret are set both as user name and password and as the authentication
            // consumer key and secret.
            ftpInfo.UserName.Value = DbInfo.S3ConsumerKey;
            ftpInfo.Password.Value = DbInfo.S3ConsumerSecret;
            ftpInfo.Authentication.AuthenticationMethod = AuthenticationMethod.Key;
            ftpInfo.ProviderType = FSProviderType.AmazonS3;

            var amazonAuth = ftpInfo.Authentication;
            amazonAuth.ConsumerKey.Value = DbInfo.S3ConsumerKey;
            amazonAuth.ConsumerSecret.Value = DbInfo.S3ConsumerSecret;

            // The connection is disposed as soon as TestConnection returns or throws.
            using (var conn = new FSFileProviderAmazonS3().CreateConnection(ftpInfo) as FSConnectionAmazonS3)
            {
                conn.TestConnection();
            }
        }

        private void PerformAzureConnectionTest()
        {
            var ftpInfo = new FtpConnectInfo();

            // Access key is validated first, then account name; each missing value raises its own
            // localized message.
            if (string.IsNullOrEmpty(DbInfo.AzureAccessKey))
                throw new Exception(Localizable.Messages.PleaseProvideAzureAccessKey.Text);

            if (string.IsNullOrEmpty(DbInfo.AzureAccountName))
                throw new Exception(Localizable.Messages.PleaseProvideAzureAccountName.Text);

            var amazonAuth = ftpInfo.Authentication;
            // For Azure the account name goes into ConsumerKey and the access key into
            // ConsumerSecret.
            ftpInfo.Authentication.ConsumerKey.Value = DbInfo.AzureAccountName;
            ftpInfo.Authentication.ConsumerSecret.Value = DbInfo.AzureAccessKey;
            ftpInfo.Authentication.AuthenticationMethod = AuthenticationMethod.Key;
            ftpInfo.ProviderType = FSProviderType.Azure;
        }

        private void s3BucketComboBox_DropDown(object sender, EventArgs e)
        {
            if (_BucketsPopulated)
            {
                return;
            }

            var s3Provider = new FSFileProviderAmazonS3();

            try
            {
                // Validation failures, such as an empty key or secret, are shown and leave the
                // list and _BucketsPopulated untouched.
                ftpInfo = PrepareFtpInfo();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);

                return;
            }

            Cursor = Cursors.Wait;
            // The list is emptied before the fetch, so after a failed load it stays empty and,
            // with the flag left false, the next opening retries.
            s3BucketComboBox.Items.Clear();
            try
            {
                using (var s3Conn = s3Provider.CreateConnection(ftpInfo) as FSConnectionAmazonS3)
                {
                    var bucketList = s3Conn.GetBucketList();
                    s3BucketComboBox.Items.Clear();
                    foreach (var item in bucketList)
                    {
                        s3BucketComboBox.Items.Add(item.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                _BucketsPopulated = false;
                InfoBoxWPF.ShowError(ex);
                return;
            }
            finally
            {
                // Runs on success and failure alike, so the wait cursor never stays on.
                Cursor = null;
            }

            _BucketsPopulated = true;
        }

        private FtpConnectInfo PrepareFtpInfo()
        {
            // Returns null when the staging selector is not on Amazon S3; callers must handle that
            // case.
            var ftpInfo = new FtpConnectInfo();
            ftpInfo.ProviderType = FSProviderType.AmazonS3;
            if (enumComboBoxStaging.CurrentEnumValue.ToString() == StagingProviders.AmazonS3Bucket.ToString())
            {
                // The emptiness check reads the text boxes while the values copied come from
                // DbInfo, which the handlers keep as trimmed copies of that text.
                if (string.IsNullOrEmpty(textBoxAmazonS3Key.Text) || string.IsNullOrEmpty(textBoxAmazonS3Secret.Text))
                {
                    throw new Exception(Localizable.Messages.ProvideS3KeyAndSecret.Text);
                }


                var amazonAuth = ftpInfo.Authentication;
                ftpInfo.UserName.Value = DbInfo.S3ConsumerKey;
                ftpInfo.Password.Value = DbInfo.S3ConsumerSecret;
                ftpInfo.Authentication.AuthenticationMethod = AuthenticationMethod.Key;
                ftpInfo.ProviderType = FSProviderType.AmazonS3;
                amazonAuth.ConsumerKey.Value = DbInfo.S3ConsumerKey;
                amazonAuth.ConsumerSecret.Value = DbInfo.S3ConsumerSecret;

                return ftpInfo;
            }

            return null;
        }

        private void s3BucketComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
                return;

            // Clearing the list leaves no item selected; the stored bucket is kept in that case.
            if (s3BucketComboBox.SelectedItem == null)
                return;

            try
            {
                DbInfo.S3Bucket = s3BucketComboBox.SelectedItem?.ToString();

                // The cached connection info is built lazily when a bucket is selected before the
                // drop-down has loaded, for example with the keyboard while it is closed.
                if (ftpInfo == null)
                {
                    // Region lookup only makes sense for S3, so with another provider selected the
                    // handler returns without raising DatabaseModified.
                    if (enumComboBoxStaging.CurrentEnumValue?.ToString() ==
                        StagingProviders.AmazonS3Bucket.ToString())
                    {
                        ftpInfo = PrepareFtpInfo();
                    }
                    else
                    {
                        return;
                    }
                }

                using (var s3Conn =
                       new FSFileProviderAmazonS3().CreateConnection(ftpInfo) as FSConnectionAmazonS3)
                {
                    // The region is resolved for every selection, so a new bucket replaces the
                    // previously stored region.
                    DbInfo.S3Region = s3Conn.GetBucketRegion(DbInfo.S3Bucket);
                }

                // Raised only after the region lookup succeeds; a failure goes to the catch below
                // and no event fires.
                RaiseDatabaseInfoModifiedEvent(true);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Does nothing when nobody is subscribed; the event args carry the DbInfo object itself
        /// rather than a copy.
        /// </summary>
        internal void RaiseDatabaseInfoModifiedEvent(bool isInfoValid)
        {
            if (DatabaseModified != null)
            {
                var args = new DatabaseInfoEventArgs(isInfoValid)
                {
                    DataBaseInfo = DbInfo
                };

                DatabaseModified(args);
            }
        }

        /// <summary>
        /// Sets the Microsoft azure details.
        /// </summary>
        public void SetMicrosoftAzureDetails()
        {
            if (!string.IsNullOrEmpty(DbInfo.AzureAccessKey))
            {
                textBoxAccessKey.Text = DbInfo.AzureAccessKey;
            }

            if (!string.IsNullOrEmpty(DbInfo.AzureAccountName))
            {
                textBoxAccountName.Text = DbInfo.AzureAccountName;
            }

            if (!string.IsNullOrEmpty(DbInfo.AzureContainer))
            {
                textBoxContainer.Text = DbInfo.AzureContainer;
            }

            if (!string.IsNullOrEmpty(DbInfo.AzureSasToken))
            {
                textBoxSasToken.Text = DbInfo.AzureSasToken;
            }

            HidePanels();
            panelAzure.Visibility = Visibility.Visible;
        }

        private void TextBoxAmazonS3Secret_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
                return;
            // A new secret may see different buckets, so the cached list is marked stale.
            _BucketsPopulated = false;
            DbInfo.S3ConsumerSecret = textBoxAmazonS3Secret.Text.Trim();
        }

        private void TextBoxAmazonS3Key_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
                return;
            _BucketsPopulated = false;
            DbInfo.S3ConsumerKey = textBoxAmazonS3Key.Text.Trim();
        }

        private void TextBoxRole_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
            {
                return;
            }

            DbInfo.Role = baseConnectionControl.textBoxRole.Text.Trim();
        }

        private void TextBoxWarehouse_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
            {
                return;
            }

            DbInfo.Warehouse = baseConnectionControl.textBoxWarehouse.Text.Trim();
        }

        private void TextBoxSchema_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
            {
                return;
            }

            DbInfo.Schema = baseConnectionControl.textBoxSchema.Text.Trim();
        }

        private void TextBoxAccessKey_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
                return;
            DbInfo.AzureAccessKey = textBoxAccessKey.Text.Trim();
        }

        private void TextBoxAccountName_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
                return;
            DbInfo.AzureAccountName = textBoxAccountName.Text.Trim();
        }

        private void TextBoxContainer_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
                return;
            DbInfo.AzureContainer = textBoxContainer.Text.Trim();
        }

        private void TextBoxSasToken_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
                return;
            // Stored exactly as typed; unlike the other fields the SAS token is not trimmed.
            DbInfo.AzureSasToken = textBoxSasToken.Text;
        }

        private void EnumComboBoxStaging_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
                return;

            // Not guarded during SetAmazonS3AndAzureDetails, so the text assignments it makes
            // afterwards run the text handlers and write those values back.
            DbInfo.StagingProvider = (StagingProviders)enumComboBoxStaging.CurrentEnumValue;

            if (DbInfo.StagingProvider == StagingProviders.MicrosoftAzureBlobStorage)
            {
                // Switching to Azure blanks all S3 credentials in both DbInfo and the boxes;
                // UseS3ForStaging is set true for either staging provider and false for None.
                DbInfo.S3ConsumerKey = DbInfo.S3ConsumerSecret = DbInfo.S3Bucket = textBoxAmazonS3Key.Text = textBoxAmazonS3Secret.Text = s3BucketComboBox.Text = string.Empty;
                DbInfo.UseS3ForStaging = true;
            }
            else if (DbInfo.StagingProvider == StagingProviders.AmazonS3Bucket)
            {
                // Switching to S3 blanks all four Azure fields in DbInfo and their text boxes.
                DbInfo.AzureAccountName = DbInfo.AzureAccessKey = DbInfo.AzureContainer = DbInfo.AzureSasToken = textBoxAccountName.Text = textBoxAccessKey.Text = textBoxContainer.Text = textBoxSasToken.Text = string.Empty;
                DbInfo.UseS3ForStaging = true;
            }
            else
            {
                DbInfo.UseS3ForStaging = false;
            }

            // Redraws panels and the test button for the newly chosen provider.
            SetAmazonS3AndAzureDetails();
        }

        /// <summary>
        /// Hides the selector, its label, the bucket combo and both credential panels.
        /// </summary>
        private void HideS3Details()
        {
            labelStaging.Visibility = Visibility.Hidden;
            enumComboBoxStaging.Visibility = Visibility.Hidden;
            s3BucketComboBox.Visibility = Visibility.Hidden;
            HidePanels();
        }

        /// <summary>
        /// Panels are not shown here; SetAmazonS3AndAzureDetails decides which one is visible.
        /// </summary>
        private void ShowS3Details()
        {
            labelStaging.Visibility = Visibility.Visible;
            enumComboBoxStaging.Visibility = Visibility.Visible;
            s3BucketComboBox.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hides the panels.
        /// </summary>
        public void HidePanels()
        {
            panelS3.Visibility = Visibility.Hidden;
            panelAzure.Visibility = Visibility.Hidden;
        }
        #endregion
    }
}
