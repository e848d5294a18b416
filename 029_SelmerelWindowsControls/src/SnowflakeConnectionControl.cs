/*
 * A Windows Forms control that edits Snowflake connection settings held in the inherited DbInfo,
 * along with an optional staging area: Amazon S3, Azure Blob storage or none. RefreshView copies
 * DbInfo into the text boxes while _ChangingProgrammatically is set. It then picks the staging
 * panel to show. Each TextChanged handler writes the trimmed text back to DbInfo. Changing the
 * staging provider clears the other provider's credentials and rebuilds the panels. The S3 bucket
 * list is loaded when the drop-down first opens and kept until the key or secret changes, and
 * choosing a bucket looks up its region. The test button builds connection info from DbInfo and
 * opens a connection through the matching file provider.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Snowflake-specific connection editor layered on BaseConnectionControl, adding account,
	/// schema, warehouse, role and staging-area fields to the inherited server group box.
	/// </summary>
	internal class SnowflakeConnectionControl : BaseConnectionControl
    {
		#region Fields

        #region Controls

        private Label labelAccount;
        private Label labelRole;
        private TextBox textBoxRole;
        private Label labelWarehouse;
        private TextBox textBoxWarehouse;
        private Label labelStaging;
        private EnumComboBox enumComboBoxStaging;
        private Panel panelS3;
        private Label labelS3Bucket;
        private Label labelS3Key;
        private TextBox textBoxAmazonS3Key;
        private Label labelS3Secret;
        private TextBox textBoxAmazonS3Secret;
        private Panel panelAzure;
        private Label labelSasToken;
        private TextBox textBoxSasToken;
        private Label labelContainer;
        private TextBox textBoxContainer;
        private Label labelAzureAccount;
        private TextBox textBoxAccountName;
        private Label labelAccessKey;
        private TextBox textBoxAccessKey;
        private Button buttonTestStagingConnection;
        private ComboBox s3BucketComboBox;
        private TextBox textBoxAccount;
        /// <summary>
        /// Connection info for bucket listing, rebuilt on every uncached drop-down and reused by
        /// bucket selection, which builds it itself only while it is still null.
        /// </summary>
        private FtpConnectInfo ftpInfo;
        private TextBox textBoxSchema;
        private Label labelSchema;

        #endregion

        /// <summary>
        /// True after a successful bucket list load, so later drop-downs skip the network call;
        /// cleared when the S3 key or secret is edited or when a load fails.
        /// </summary>
        private bool _BucketsPopulated;

        #endregion

        #region Constructors

        /// <summary>
        /// ProviderType is set before the controls exist, and FillComboStaging must follow
        /// InitializeComponent because it needs the staging combo to be created.
        /// </summary>
        public SnowflakeConnectionControl()
        {
	        ProviderType = DataProviderType.Snowflake;

            InitializeComponent();

            _BucketsPopulated = false;

            FillComboStaging();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Raising the guard flag after base.RefreshView stops the text assignments below from
        /// echoing back into DbInfo through the TextChanged handlers; empty DbInfo values leave the
        /// box text unchanged.
        /// </summary>
        protected override void RefreshView()
        {
            base.RefreshView();

            _ChangingProgrammatically = true;

            if (!string.IsNullOrEmpty(DbInfo.Account))
            {
	            textBoxAccount.Text = DbInfo.Account;
            }

            if (!string.IsNullOrEmpty(DbInfo.Schema))
            {
	            textBoxSchema.Text = DbInfo.Schema;
            }

            if (!string.IsNullOrEmpty(DbInfo.Warehouse))
            {
	            textBoxWarehouse.Text = DbInfo.Warehouse;
            }

            if (!string.IsNullOrEmpty(DbInfo.Role))
            {
	            textBoxRole.Text = DbInfo.Role;
            }

            // Runs under the guard too, so selecting the saved bucket here does not trigger a
            // region lookup in s3BucketComboBox_SelectedIndexChanged.
            SetAmazonS3AndAzureDetails();

            // Staging controls are hidden with no designer context and for extension actions or
            // the three named lookup and statement templates; otherwise ShowS3Details leaves the
            // test button as SetAmazonS3AndAzureDetails set it.
            if (DesignerContext == null)
            {
	            HideS3Details();
                buttonTestStagingConnection.Visible = false;
            }
            else 
            if (DesignerContext.Action?.TemplateType == FlowActionTemplateType.Extension ||
                DesignerContext.Action?.ActionTemplateName == "SQLStatementDestination" ||
                DesignerContext.Action?.ActionTemplateName == "DBLookup" ||
                DesignerContext.Action?.ActionTemplateName == "SQLLookup")
            {
                HideS3Details();
                buttonTestStagingConnection.Visible = false;
            }
            else
            {
                ShowS3Details();
            }

            _ChangingProgrammatically = false;
        }

        private void TextBoxAccount_TextChanged(object sender, EventArgs e)
        {
	        if (_ChangingProgrammatically)
	        {
		        return;
	        }

            DbInfo.Account = textBoxAccount.Text.Trim();
        }

        public void FillComboStaging()
        {
	        enumComboBoxStaging.EnumType = typeof(StagingProviders);
        }

        /// <summary>
        /// Maps DbInfo.StagingProvider to the combo value, the test button caption and the visible
        /// panel; any other value, including None, selects None and hides both panels and the
        /// button.
        /// </summary>
        private void SetAmazonS3AndAzureDetails()
        {
	        switch (DbInfo.StagingProvider)
	        {
		        case StagingProviders.AmazonS3Bucket:
			        SetAmazonS3Details();

			        enumComboBoxStaging.CurrentEnumValue = StagingProviders.AmazonS3Bucket;
                    buttonTestStagingConnection.Text = Localizable.Controls.TestS3Connection;
                    buttonTestStagingConnection.Visible = true;

                    break;
		        case StagingProviders.MicrosoftAzureBlobStorage:
                    SetMicrosoftAzureDetails();

			        enumComboBoxStaging.CurrentEnumValue = StagingProviders.MicrosoftAzureBlobStorage;
                    buttonTestStagingConnection.Text = Localizable.Controls.TestBlobConnection;
                    buttonTestStagingConnection.Visible = true;

                    break;
		        default:

			        enumComboBoxStaging.CurrentEnumValue = StagingProviders.None;

                    HidePanels();
                    buttonTestStagingConnection.Visible = false;

                    break;
	        }
        }

        /// <summary>
        /// The bucket combo receives only the saved bucket, selected at index 0, so the saved
        /// choice shows without contacting S3; the full list is fetched on drop-down.
        /// </summary>
        public void SetAmazonS3Details()
        {
            if (!string.IsNullOrEmpty(DbInfo.S3ConsumerKey))
            {
	            textBoxAmazonS3Key.Text = DbInfo.S3ConsumerKey;
            }

            if (!string.IsNullOrEmpty(DbInfo.S3ConsumerSecret))
            {
	            textBoxAmazonS3Secret.Text = DbInfo.S3ConsumerSecret;
            }

            s3BucketComboBox.Items.Clear();

            if (!string.IsNullOrEmpty(DbInfo.S3Bucket))
            {
                s3BucketComboBox.Items.Add(DbInfo.S3Bucket);
                s3BucketComboBox.SelectedIndex = 0;
            }

            HidePanels();

            panelS3.Visible = true;
        }

        /// <summary>
        /// The success message appears only when the test returns without throwing;
        /// missing-credential and connection exceptions both go to InfoBox.ShowError, and a None
        /// provider does nothing.
        /// </summary>
        private void buttonTestStagingConnection_Click(object sender, EventArgs e)
        {
            try
            {
                switch(DbInfo.StagingProvider)
                {
                    case StagingProviders.AmazonS3Bucket:
                        PerformS3ConnectionTest();
                        InfoBox.Show(Localizable.Messages.ConnectionSuccessful.Text);
                        break;
                    case StagingProviders.MicrosoftAzureBlobStorage:
                                PerformAzureConnectionTest();
                                InfoBox.Show(Localizable.Messages.ConnectionSuccessful.Text);
                        break;
                }
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        /// <summary>
        /// Reads credentials from DbInfo rather than the text boxes, placing key and secret both in
        /// UserName/Password and in the OAuth ConsumerKey/ConsumerSecret. The local ftpInfo hides
        /// the field, so cached bucket-list info is untouched.
        /// </summary>
        private void PerformS3ConnectionTest()
        {
	        FtpConnectInfo ftpInfo = null;

	        if (string.IsNullOrEmpty(DbInfo.S3ConsumerKey))
	        {
		        throw new Exception(Localizable.Messages.PleaseProvideS3Key.Text);
	        }

	        if (string.IsNullOrEmpty(DbInfo.S3ConsumerSecret))
	        {
		        throw new Exception(Localizable.Messages.PleaseProvideS3Secret.Text);
	        }

			ftpInfo = new FtpConnectInfo
			{
				UserName = { Value = DbInfo.S3ConsumerKey },
				Password = { Value = DbInfo.S3ConsumerSecret },
				Authentication = { AuthenticationMethod = AuthenticationMethod.OAuth },
				ProviderType = FSProviderType.AmazonS3
			};

			var amazonS3Info = ftpInfo.Authentication;
			amazonS3Info.ConsumerKey.Value = DbInfo.S3ConsumerKey;
			amazonS3Info.ConsumerSecret.Value = DbInfo.S3ConsumerSecret;

			FSConnectionAmazonS3 s3Connection;
			var provider = new FSFileProviderAmazonS3();
			// The using block disposes the connection as soon as TestConnection returns or throws.
			using (s3Connection = (FSConnectionAmazonS3)provider.CreateConnection(ftpInfo))
			{
		        s3Connection.TestConnection();
			}
        }

        /// <summary>
        /// The account name goes into ConsumerKey and the access key into ConsumerSecret; container
        /// and SAS token play no part in this test. The access key is checked first.
        /// </summary>
        private void PerformAzureConnectionTest()
        {
            var ftpInfo = new FtpConnectInfo();

            if (string.IsNullOrEmpty(DbInfo.AzureAccessKey))
            {
                throw new Exception(Localizable.Messages.PleaseProvideAzureAccessKey.Text);
            }

            if (string.IsNullOrEmpty(DbInfo.AzureAccountName))
            {
                throw new Exception(Localizable.Messages.PleaseProvideAzureAccountName.Text);
            }

            var azureAuthentication = ftpInfo.Authentication;
            azureAuthentication.ConsumerKey.Value = DbInfo.AzureAccountName;
            azureAuthentication.ConsumerSecret.Value = DbInfo.AzureAccessKey;
            azureAuthentication.AuthenticationMethod = AuthenticationMethod.OAuth;
            ftpInfo.ProviderType = FSProviderType.Azure;

            FSConnectionMicrosoftAzure azureConnection;
            var provider = new FSFileProviderMicrosoftAzure();
            using (azureConnection = (FSConnectionMicrosoftAzure)provider.CreateConnection(ftpInfo))
            {
                azureConnection.TestConnection();
            }
        }

        /// <summary>
        /// If PrepareFtpInfo throws, the error is shown and the existing items stay. Once the list
        /// is cleared, a failed load leaves it empty and the flag false, so the next drop-down
        /// retries.
        /// </summary>
        private void s3BucketComboBox_DropDown(object sender, EventArgs e)
        {
            if (_BucketsPopulated)
            {
	            return;
            }

            var provider = new FSFileProviderAmazonS3();
            try
            {
                ftpInfo = PrepareFtpInfo();
            }
            catch(Exception ex)
            {
                InfoBox.ShowError(ex);
                return;
            }

            IEnumerable<FSItem> items;
            FSConnectionAmazonS3 s3Connection;

            // The finally block restores the default cursor whether the bucket listing succeeds or
            // fails.
            Cursor = Cursors.WaitCursor;

            s3BucketComboBox.Items.Clear();

            try
            {
	            using (s3Connection = (FSConnectionAmazonS3)provider.CreateConnection(ftpInfo))
	            {
		            items = s3Connection.GetBucketList();

                    s3BucketComboBox.Items.Clear();

		            foreach (var bucket in items)
		            {
			            s3BucketComboBox.Items.Add(bucket.Name);
		            }
	            }

                _BucketsPopulated = true;

            }
            catch (Exception ex)
            {
	            _BucketsPopulated = false;

	            InfoBox.ShowError(ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Compares by ToString so the check holds whatever object CurrentEnumValue returns. It
        /// validates the text boxes but builds from DbInfo, which the TextChanged handlers keep in
        /// step with trimmed text. Returns null for any provider other than S3.
        /// </summary>
        private FtpConnectInfo PrepareFtpInfo()
        {
            if (enumComboBoxStaging.CurrentEnumValue.ToString() == StagingProviders.AmazonS3Bucket.ToString())
            {
                if (string.IsNullOrEmpty(textBoxAmazonS3Key.Text) || string.IsNullOrEmpty(textBoxAmazonS3Secret.Text))
                {
                    throw new Exception(Localizable.Messages.ProvideS3KeyAndSecret.Text);
                }
                var ftpConntection = new FtpConnectInfo()
                {
                    UserName = { Value = DbInfo.S3ConsumerKey },
                    Password = { Value = DbInfo.S3ConsumerSecret },
                    Authentication = { AuthenticationMethod = AuthenticationMethod.OAuth },
                    ProviderType = FSProviderType.AmazonS3
                };

                var amazonS3info = ftpConntection.Authentication;
                amazonS3info.ConsumerKey.Value = DbInfo.S3ConsumerKey;
                amazonS3info.ConsumerSecret.Value = DbInfo.S3ConsumerSecret;

                return ftpConntection;
            }

            return null;
        }

        /// <summary>
        /// Stores the chosen bucket, then asks S3 for its region and raises the modified event. If
        /// no connection info exists and staging is not S3, it returns after storing the bucket,
        /// with no region and no event.
        /// </summary>
        private void s3BucketComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
	        if (_ChangingProgrammatically)
	        {
		        return;
	        }

	        FSFileProviderAmazonS3 provider;
	        FSConnectionAmazonS3 s3Connection;

	        try
            {
                DbInfo.S3Bucket = s3BucketComboBox.SelectedItem.ToString();

                if (ftpInfo == null)
                {
                    if (enumComboBoxStaging.CurrentEnumValue?.ToString() == StagingProviders.AmazonS3Bucket.ToString())
                    {
                        ftpInfo = PrepareFtpInfo();
                    }
                    else
                    {
                        return;
                    }
                }

                provider = new FSFileProviderAmazonS3();
                using (s3Connection = (FSConnectionAmazonS3)provider.CreateConnection(ftpInfo))
                {
		            DbInfo.S3Region = s3Connection.GetBucketRegion(DbInfo.S3Bucket);
		        }

                RaiseDatabaseInfoModifiedEvent(true);
            }
            catch (Exception ex)
            {
	            InfoBox.ShowError(ex);
            }
        }

		/// <summary>
		/// Fills only the Azure boxes whose DbInfo values are non-empty, then hides both panels
		/// before showing the Azure one, since the panels share one spot.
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

            panelAzure.Visible = true;
		}

        /// <summary>
        /// Editing the secret or the key invalidates the cached bucket list, so the next drop-down
        /// reloads it with the new credentials.
        /// </summary>
        private void TextBoxAmazonS3Secret_TextChanged(object sender, EventArgs e)
        {
	        if (_ChangingProgrammatically)
	        {
		        return;
	        }

	        _BucketsPopulated = false;

            DbInfo.S3ConsumerSecret = textBoxAmazonS3Secret.Text.Trim();
        }

        private void TextBoxAmazonS3Key_TextChanged(object sender, EventArgs e)
        {
	        if (_ChangingProgrammatically)
	        {
		        return;
	        }

	        _BucketsPopulated = false;

            DbInfo.S3ConsumerKey = textBoxAmazonS3Key.Text.Trim();
        }

        private void TextBoxRole_TextChanged(object sender, EventArgs e)
        {
	        if (_ChangingProgrammatically)
	        {
		        return;
	        }

            DbInfo.Role = textBoxRole.Text.Trim();
        }

        private void TextBoxWarehouse_TextChanged(object sender, EventArgs e)
        {
	        if (_ChangingProgrammatically)
	        {
		        return;
	        }

	        DbInfo.Warehouse = textBoxWarehouse.Text.Trim();
        }

        private void TextBoxSchema_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
            {
                return;
            }

            DbInfo.Schema = textBoxSchema.Text.Trim();
        }

        private void TextBoxAccessKey_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
            {
                return;
            }

            DbInfo.AzureAccessKey = textBoxAccessKey.Text.Trim();
        }

        private void TextBoxAccountName_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
            {
                return;
            }

            DbInfo.AzureAccountName = textBoxAccountName.Text.Trim();
        }

        private void TextBoxContainer_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
            {
                return;
            }

            DbInfo.AzureContainer = textBoxContainer.Text.Trim();
        }

        private void TextBoxSasToken_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
            {
                return;
            }

            // Unlike the other fields, the SAS token is stored without trimming.
            DbInfo.AzureSasToken = textBoxSasToken.Text;
        }

        /// <summary>
        /// Stores the new provider and clears the stored values and text boxes of the other one.
        /// UseS3ForStaging becomes true for both Azure and S3 and false for None.
        /// SetAmazonS3AndAzureDetails then updates the panels and button.
        /// </summary>
        private void EnumComboBoxStaging_SelectedIndexChanged(object sender, EventArgs e)
        {
	        if (_ChangingProgrammatically)
	        {
		        return;
	        }

            DbInfo.StagingProvider = (StagingProviders)enumComboBoxStaging.CurrentEnumValue;
	        if (DbInfo.StagingProvider == StagingProviders.MicrosoftAzureBlobStorage)
	        {
		        // Clearing these boxes runs outside the guard, so their TextChanged handlers fire.
		        // They write the same empty values to DbInfo, and the S3 key and secret handlers
		        // also reset _BucketsPopulated.
		        DbInfo.S3ConsumerKey = DbInfo.S3Bucket = DbInfo.S3ConsumerSecret = textBoxAmazonS3Key.Text = s3BucketComboBox.Text = textBoxAmazonS3Secret.Text = string.Empty;

                DbInfo.UseS3ForStaging = true;
            }
	        else if (DbInfo.StagingProvider == StagingProviders.AmazonS3Bucket)
	        {
		        DbInfo.AzureAccountName = DbInfo.AzureContainer = DbInfo.AzureSasToken = DbInfo.AzureAccessKey = textBoxAccountName.Text = textBoxAccessKey.Text = textBoxContainer.Text = textBoxSasToken.Text = string.Empty;

                DbInfo.UseS3ForStaging = true;
            }
	        else
	        {
		        DbInfo.UseS3ForStaging = false;
            }

            SetAmazonS3AndAzureDetails();
        }

        /// <summary>
        /// Hides the staging selectors and both panels but not the test button, which every caller
        /// hides itself.
        /// </summary>
        private void HideS3Details()
        {
	        labelStaging.Visible        =
	        enumComboBoxStaging.Visible =
	        s3BucketComboBox.Visible =
	        false;

            HidePanels();
        }

        /// <summary>
        /// Makes the selectors visible without touching the panels; which panel shows stays as
        /// SetAmazonS3AndAzureDetails left it. The bucket combo sits inside panelS3, so it appears
        /// only with that panel.
        /// </summary>
        private void ShowS3Details()
        {
	        labelStaging.Visible =
	        enumComboBoxStaging.Visible =
	        s3BucketComboBox.Visible =
	        true;
        }

		/// <summary>
		/// Both panels have the same location and size, so each show method calls this first to
		/// keep at most one visible.
		/// </summary>
		public void HidePanels()
        {
	        panelS3.Visible = panelAzure.Visible = false;
        }
        #region UI Generated code

        /// <summary>
        /// Builds the layout, adjusts inherited controls such as hiding the port fields, and wires
        /// every event handler. Each SetChildIndex(…, 0) brings a control to the front in turn, so
        /// the last control listed ends up on top.
        /// </summary>
        private void InitializeComponent()
        {
	        this.labelAccount = new System.Windows.Forms.Label();
	        this.textBoxAccount = new System.Windows.Forms.TextBox();
	        this.labelWarehouse = new System.Windows.Forms.Label();
	        this.textBoxWarehouse = new System.Windows.Forms.TextBox();
	        this.labelRole = new System.Windows.Forms.Label();
	        this.textBoxRole = new System.Windows.Forms.TextBox();
	        this.labelStaging = new System.Windows.Forms.Label();
	        this.enumComboBoxStaging = new Selmerel.WindowsControls.EnumComboBox();
	        this.panelS3 = new System.Windows.Forms.Panel();
	        this.labelS3Bucket = new System.Windows.Forms.Label();
	        this.labelS3Key = new System.Windows.Forms.Label();
	        this.textBoxAmazonS3Key = new System.Windows.Forms.TextBox();
	        this.labelS3Secret = new System.Windows.Forms.Label();
	        this.textBoxAmazonS3Secret = new System.Windows.Forms.TextBox();
	        this.s3BucketComboBox = new System.Windows.Forms.ComboBox();
	        this.panelAzure = new System.Windows.Forms.Panel();
	        this.labelSasToken = new System.Windows.Forms.Label();
	        this.textBoxSasToken = new System.Windows.Forms.TextBox();
	        this.labelContainer = new System.Windows.Forms.Label();
	        this.textBoxContainer = new System.Windows.Forms.TextBox();
	        this.labelAzureAccount = new System.Windows.Forms.Label();
	        this.textBoxAccountName = new System.Windows.Forms.TextBox();
	        this.labelAccessKey = new System.Windows.Forms.Label();
	        this.textBoxAccessKey = new System.Windows.Forms.TextBox();
	        this.buttonTestStagingConnection = new System.Windows.Forms.Button();
	        this.labelSchema = new System.Windows.Forms.Label();
	        this.textBoxSchema = new System.Windows.Forms.TextBox();
	        this.groupBoxServer.SuspendLayout();
	        this.panelS3.SuspendLayout();
	        this.panelAzure.SuspendLayout();
	        this.SuspendLayout();
	        // 
	        // groupBoxServer
	        // 
	        this.groupBoxServer.Controls.Add(this.textBoxSchema);
	        this.groupBoxServer.Controls.Add(this.labelSchema);
	        this.groupBoxServer.Controls.Add(this.buttonTestStagingConnection);
	        this.groupBoxServer.Controls.Add(this.panelAzure);
	        this.groupBoxServer.Controls.Add(this.panelS3);
	        this.groupBoxServer.Controls.Add(this.enumComboBoxStaging);
	        this.groupBoxServer.Controls.Add(this.labelStaging);
	        this.groupBoxServer.Controls.Add(this.labelRole);
	        this.groupBoxServer.Controls.Add(this.textBoxRole);
	        this.groupBoxServer.Controls.Add(this.labelWarehouse);
	        this.groupBoxServer.Controls.Add(this.textBoxWarehouse);
	        this.groupBoxServer.Controls.Add(this.labelAccount);
	        this.groupBoxServer.Controls.Add(this.textBoxAccount);
	        this.groupBoxServer.Margin = new System.Windows.Forms.Padding(2);
	        this.groupBoxServer.Padding = new System.Windows.Forms.Padding(2);
	        this.groupBoxServer.Size = new System.Drawing.Size(514, 519);
	        this.groupBoxServer.Controls.SetChildIndex(this.textBoxAccount, 0);
	        this.groupBoxServer.Controls.SetChildIndex(this.labelAccount, 0);
	        this.groupBoxServer.Controls.SetChildIndex(this.textBoxWarehouse, 0);
	        this.groupBoxServer.Controls.SetChildIndex(this.labelWarehouse, 0);
	        this.groupBoxServer.Controls.SetChildIndex(this.textBoxRole, 0);
	        this.groupBoxServer.Controls.SetChildIndex(this.labelRole, 0);
	        this.groupBoxServer.Controls.SetChildIndex(this.labelStaging, 0);
	        this.groupBoxServer.Controls.SetChildIndex(this.enumComboBoxStaging, 0);
	        this.groupBoxServer.Controls.SetChildIndex(this.textBoxServer, 0);
	        this.groupBoxServer.Controls.SetChildIndex(this.textBoxUser, 0);
	        this.groupBoxServer.Controls.SetChildIndex(this.textBoxPwd, 0);
	        this.groupBoxServer.Controls.SetChildIndex(this.labeDatanase, 0);
	        this.groupBoxServer.Controls.SetChildIndex(this.comboBoxDatabase, 0);
	        this.groupBoxServer.Controls.SetChildIndex(this.label1, 0);
	        this.groupBoxServer.Controls.SetChildIndex(this.textBoxDatabase, 0);
	        this.groupBoxServer.Controls.SetChildIndex(this.labelPort, 0);
	        this.groupBoxServer.Controls.SetChildIndex(this.textBoxPort, 0);
	        this.groupBoxServer.Controls.SetChildIndex(this.buttonTestConnection, 0);
	        this.groupBoxServer.Controls.SetChildIndex(this.buttonTestServerConnection, 0);
	        this.groupBoxServer.Controls.SetChildIndex(this.panelS3, 0);
	        this.groupBoxServer.Controls.SetChildIndex(this.panelAzure, 0);
	        this.groupBoxServer.Controls.SetChildIndex(this.buttonTestStagingConnection, 0);
	        this.groupBoxServer.Controls.SetChildIndex(this.labelSchema, 0);
	        this.groupBoxServer.Controls.SetChildIndex(this.textBoxSchema, 0);
	        // 
	        // comboBoxDatabase
	        // 
	        this.comboBoxDatabase.Location = new System.Drawing.Point(147, 173);
	        this.comboBoxDatabase.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
	        // 
	        // labeDatanase
	        // 
	        this.labeDatanase.Location = new System.Drawing.Point(13, 176);
	        this.labeDatanase.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
	        // 
	        // textBoxPwd
	        // 
	        this.textBoxPwd.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
	        // 
	        // textBoxUser
	        // 
	        this.textBoxUser.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
	        // 
	        // textBoxServer
	        // 
	        this.textBoxServer.Location = new System.Drawing.Point(147, 108);
	        this.textBoxServer.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
	        // 
	        // textBoxDatabase
	        // 
	        this.textBoxDatabase.Location = new System.Drawing.Point(147, 173);
	        this.textBoxDatabase.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
	        // 
	        // textBoxPort
	        // 
	        this.textBoxPort.Location = new System.Drawing.Point(147, 300);
	        this.textBoxPort.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
	        this.textBoxPort.Visible = false;
	        // 
	        // labelPort
	        // 
	        this.labelPort.Location = new System.Drawing.Point(13, 301);
	        this.labelPort.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
	        this.labelPort.Visible = false;
	        // 
	        // buttonTestConnection
	        // 
	        this.buttonTestConnection.Location = new System.Drawing.Point(311, 297);
	        this.buttonTestConnection.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
	        this.buttonTestConnection.Size = new System.Drawing.Size(131, 23);
	        // 
	        // buttonTestServerConnection
	        // 
	        this.buttonTestServerConnection.Location = new System.Drawing.Point(150, 297);
	        this.buttonTestServerConnection.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
	        // 
	        // labelAccount
	        // 
	        this.labelAccount.AutoSize = true;
	        this.labelAccount.BackColor = System.Drawing.SystemColors.Window;
	        this.labelAccount.Location = new System.Drawing.Point(13, 144);
	        this.labelAccount.Name = "labelAccount";
	        this.labelAccount.Size = new System.Drawing.Size(50, 13);
	        this.labelAccount.TabIndex = 18;
	        this.labelAccount.Text = "Account:";
	        // 
	        // textBoxAccount
	        // 
	        this.textBoxAccount.BackColor = System.Drawing.SystemColors.Window;
	        this.textBoxAccount.Location = new System.Drawing.Point(147, 141);
	        this.textBoxAccount.Name = "textBoxAccount";
	        this.textBoxAccount.Size = new System.Drawing.Size(293, 20);
	        this.textBoxAccount.TabIndex = 17;
	        this.textBoxAccount.TextChanged += new System.EventHandler(this.TextBoxAccount_TextChanged);
	        // 
	        // labelWarehouse
	        // 
	        this.labelWarehouse.AutoSize = true;
	        this.labelWarehouse.BackColor = System.Drawing.SystemColors.Window;
	        this.labelWarehouse.Location = new System.Drawing.Point(13, 210);
	        this.labelWarehouse.Name = "labelWarehouse";
	        this.labelWarehouse.Size = new System.Drawing.Size(65, 13);
	        this.labelWarehouse.TabIndex = 29;
	        this.labelWarehouse.Text = "Warehouse:";
	        // 
	        // textBoxWarehouse
	        // 
	        this.textBoxWarehouse.BackColor = System.Drawing.SystemColors.Window;
	        this.textBoxWarehouse.Location = new System.Drawing.Point(147, 206);
	        this.textBoxWarehouse.Name = "textBoxWarehouse";
	        this.textBoxWarehouse.Size = new System.Drawing.Size(293, 20);
	        this.textBoxWarehouse.TabIndex = 28;
	        this.textBoxWarehouse.TextChanged += new System.EventHandler(this.TextBoxWarehouse_TextChanged);
	        // 
	        // labelRole
	        // 
	        this.labelRole.AutoSize = true;
	        this.labelRole.BackColor = System.Drawing.SystemColors.Window;
	        this.labelRole.Location = new System.Drawing.Point(13, 273);
	        this.labelRole.Name = "labelRole";
	        this.labelRole.Size = new System.Drawing.Size(32, 13);
	        this.labelRole.TabIndex = 31;
	        this.labelRole.Text = "Role:";
	        // 
	        // textBoxRole
	        // 
	        this.textBoxRole.BackColor = System.Drawing.SystemColors.Window;
	        this.textBoxRole.Location = new System.Drawing.Point(147, 270);
	        this.textBoxRole.Name = "textBoxRole";
	        this.textBoxRole.Size = new System.Drawing.Size(293, 20);
	        this.textBoxRole.TabIndex = 30;
	        this.textBoxRole.TextChanged += new System.EventHandler(this.TextBoxRole_TextChanged);
	        // 
	        // labelStaging
	        // 
	        this.labelStaging.AutoSize = true;
	        this.labelStaging.Location = new System.Drawing.Point(13, 335);
	        this.labelStaging.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
	        this.labelStaging.Name = "labelStaging";
	        this.labelStaging.Size = new System.Drawing.Size(104, 13);
	        this.labelStaging.TabIndex = 34;
	        this.labelStaging.Text = "Select Staging Area:";
	        // 
	        // enumComboBoxStaging
	        // 
	        this.enumComboBoxStaging.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
	        this.enumComboBoxStaging.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
	        this.enumComboBoxStaging.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
	        this.enumComboBoxStaging.FormattingEnabled = true;
	        this.enumComboBoxStaging.Location = new System.Drawing.Point(147, 333);
	        this.enumComboBoxStaging.Margin = new System.Windows.Forms.Padding(2);
	        this.enumComboBoxStaging.Name = "enumComboBoxStaging";
	        this.enumComboBoxStaging.Size = new System.Drawing.Size(292, 21);
	        this.enumComboBoxStaging.TabIndex = 35;
	        this.enumComboBoxStaging.SelectedIndexChanged += new System.EventHandler(this.EnumComboBoxStaging_SelectedIndexChanged);
	        // 
	        // panelS3
	        // 
	        this.panelS3.Controls.Add(this.labelS3Bucket);
	        this.panelS3.Controls.Add(this.labelS3Key);
	        this.panelS3.Controls.Add(this.textBoxAmazonS3Key);
	        this.panelS3.Controls.Add(this.labelS3Secret);
	        this.panelS3.Controls.Add(this.textBoxAmazonS3Secret);
	        this.panelS3.Controls.Add(this.s3BucketComboBox);
	        this.panelS3.Location = new System.Drawing.Point(5, 357);
	        this.panelS3.Margin = new System.Windows.Forms.Padding(2);
	        this.panelS3.Name = "panelS3";
	        this.panelS3.Size = new System.Drawing.Size(446, 114);
	        this.panelS3.TabIndex = 36;
	        // 
	        // labelS3Bucket
	        // 
	        this.labelS3Bucket.AutoSize = true;
	        this.labelS3Bucket.Location = new System.Drawing.Point(8, 68);
	        this.labelS3Bucket.Name = "labelS3Bucket";
	        this.labelS3Bucket.Size = new System.Drawing.Size(60, 13);
	        this.labelS3Bucket.TabIndex = 38;
	        this.labelS3Bucket.Text = "S3 Bucket:";
	        // 
	        // labelS3Key
	        // 
	        this.labelS3Key.AutoSize = true;
	        this.labelS3Key.Location = new System.Drawing.Point(8, 16);
	        this.labelS3Key.Name = "labelS3Key";
	        this.labelS3Key.Size = new System.Drawing.Size(44, 13);
	        this.labelS3Key.TabIndex = 36;
	        this.labelS3Key.Text = "S3 Key:";
	        // 
	        // textBoxAmazonS3Key
	        // 
	        this.textBoxAmazonS3Key.Location = new System.Drawing.Point(142, 13);
	        this.textBoxAmazonS3Key.Name = "textBoxAmazonS3Key";
	        this.textBoxAmazonS3Key.Size = new System.Drawing.Size(293, 20);
	        this.textBoxAmazonS3Key.TabIndex = 35;
	        this.textBoxAmazonS3Key.TextChanged += new System.EventHandler(this.TextBoxAmazonS3Key_TextChanged);
	        // 
	        // labelS3Secret
	        // 
	        this.labelS3Secret.AutoSize = true;
	        this.labelS3Secret.Location = new System.Drawing.Point(8, 41);
	        this.labelS3Secret.Name = "labelS3Secret";
	        this.labelS3Secret.Size = new System.Drawing.Size(57, 13);
	        this.labelS3Secret.TabIndex = 34;
	        this.labelS3Secret.Text = "S3 Secret:";
	        // 
	        // textBoxAmazonS3Secret
	        // 
	        this.textBoxAmazonS3Secret.Location = new System.Drawing.Point(142, 38);
	        this.textBoxAmazonS3Secret.Name = "textBoxAmazonS3Secret";
	        this.textBoxAmazonS3Secret.PasswordChar = '*';
	        this.textBoxAmazonS3Secret.Size = new System.Drawing.Size(293, 20);
	        this.textBoxAmazonS3Secret.TabIndex = 37;
	        this.textBoxAmazonS3Secret.TextChanged += new System.EventHandler(this.TextBoxAmazonS3Secret_TextChanged);
	        // 
	        // s3BucketComboBox
	        // 
	        this.s3BucketComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
	        this.s3BucketComboBox.FormattingEnabled = true;
	        this.s3BucketComboBox.Location = new System.Drawing.Point(142, 68);
	        this.s3BucketComboBox.Name = "s3BucketComboBox";
	        this.s3BucketComboBox.Size = new System.Drawing.Size(294, 21);
	        this.s3BucketComboBox.TabIndex = 39;
	        this.s3BucketComboBox.DropDown += new System.EventHandler(this.s3BucketComboBox_DropDown);
	        this.s3BucketComboBox.SelectedIndexChanged += new System.EventHandler(this.s3BucketComboBox_SelectedIndexChanged);
	        // 
	        // panelAzure
	        // 
	        this.panelAzure.Controls.Add(this.labelSasToken);
	        this.panelAzure.Controls.Add(this.textBoxSasToken);
	        this.panelAzure.Controls.Add(this.labelContainer);
	        this.panelAzure.Controls.Add(this.textBoxContainer);
	        this.panelAzure.Controls.Add(this.labelAzureAccount);
	        this.panelAzure.Controls.Add(this.textBoxAccountName);
	        this.panelAzure.Controls.Add(this.labelAccessKey);
	        this.panelAzure.Controls.Add(this.textBoxAccessKey);
	        this.panelAzure.Location = new System.Drawing.Point(5, 357);
	        this.panelAzure.Margin = new System.Windows.Forms.Padding(2);
	        this.panelAzure.Name = "panelAzure";
	        this.panelAzure.Size = new System.Drawing.Size(446, 114);
	        this.panelAzure.TabIndex = 37;
	        // 
	        // labelSasToken
	        // 
	        this.labelSasToken.AutoSize = true;
	        this.labelSasToken.Location = new System.Drawing.Point(10, 89);
	        this.labelSasToken.Name = "labelSasToken";
	        this.labelSasToken.Size = new System.Drawing.Size(95, 13);
	        this.labelSasToken.TabIndex = 42;
	        this.labelSasToken.Text = "Azure SAS Token:";
	        // 
	        // textBoxSasToken
	        // 
	        this.textBoxSasToken.Location = new System.Drawing.Point(144, 86);
	        this.textBoxSasToken.Name = "textBoxSasToken";
	        this.textBoxSasToken.PasswordChar = '*';
	        this.textBoxSasToken.Size = new System.Drawing.Size(293, 20);
	        this.textBoxSasToken.TabIndex = 40;
	        this.textBoxSasToken.TextChanged += new System.EventHandler(this.TextBoxSasToken_TextChanged);
	        // 
	        // labelContainer
	        // 
	        this.labelContainer.AutoSize = true;
	        this.labelContainer.Location = new System.Drawing.Point(10, 65);
	        this.labelContainer.Name = "labelContainer";
	        this.labelContainer.Size = new System.Drawing.Size(55, 13);
	        this.labelContainer.TabIndex = 40;
	        this.labelContainer.Text = "Container:";
	        // 
	        // textBoxContainer
	        // 
	        this.textBoxContainer.Location = new System.Drawing.Point(144, 62);
	        this.textBoxContainer.Name = "textBoxContainer";
	        this.textBoxContainer.Size = new System.Drawing.Size(293, 20);
	        this.textBoxContainer.TabIndex = 39;
	        this.textBoxContainer.TextChanged += new System.EventHandler(this.TextBoxContainer_TextChanged);
	        // 
	        // labelAzureAccount
	        // 
	        this.labelAzureAccount.AutoSize = true;
	        this.labelAzureAccount.Location = new System.Drawing.Point(10, 13);
	        this.labelAzureAccount.Name = "labelAzureAccount";
	        this.labelAzureAccount.Size = new System.Drawing.Size(81, 13);
	        this.labelAzureAccount.TabIndex = 38;
	        this.labelAzureAccount.Text = "Account Name:";
	        // 
	        // textBoxAccountName
	        // 
	        this.textBoxAccountName.Location = new System.Drawing.Point(144, 10);
	        this.textBoxAccountName.Name = "textBoxAccountName";
	        this.textBoxAccountName.Size = new System.Drawing.Size(293, 20);
	        this.textBoxAccountName.TabIndex = 37;
	        this.textBoxAccountName.TextChanged += new System.EventHandler(this.TextBoxAccountName_TextChanged);
	        // 
	        // labelAccessKey
	        // 
	        this.labelAccessKey.AutoSize = true;
	        this.labelAccessKey.Location = new System.Drawing.Point(10, 38);
	        this.labelAccessKey.Name = "labelAccessKey";
	        this.labelAccessKey.Size = new System.Drawing.Size(66, 13);
	        this.labelAccessKey.TabIndex = 36;
	        this.labelAccessKey.Text = "Access Key:";
	        // 
	        // textBoxAccessKey
	        // 
	        this.textBoxAccessKey.Location = new System.Drawing.Point(144, 35);
	        this.textBoxAccessKey.Name = "textBoxAccessKey";
	        this.textBoxAccessKey.PasswordChar = '*';
	        this.textBoxAccessKey.Size = new System.Drawing.Size(293, 20);
	        this.textBoxAccessKey.TabIndex = 38;
	        this.textBoxAccessKey.TextChanged += new System.EventHandler(this.TextBoxAccessKey_TextChanged);
	        // 
	        // buttonTestStagingConnection
	        // 
	        this.buttonTestStagingConnection.Location = new System.Drawing.Point(311, 469);
	        this.buttonTestStagingConnection.Name = "buttonTestStagingConnection";
	        this.buttonTestStagingConnection.Size = new System.Drawing.Size(130, 23);
	        this.buttonTestStagingConnection.TabIndex = 38;
	        this.buttonTestStagingConnection.Text = "Test S3 Connection...";
	        this.buttonTestStagingConnection.UseVisualStyleBackColor = true;
	        this.buttonTestStagingConnection.Visible = false;
	        this.buttonTestStagingConnection.Click += new System.EventHandler(this.buttonTestStagingConnection_Click);
	        // 
	        // labelSchema
	        // 
	        this.labelSchema.AutoSize = true;
	        this.labelSchema.BackColor = System.Drawing.SystemColors.Window;
	        this.labelSchema.Location = new System.Drawing.Point(13, 240);
	        this.labelSchema.Name = "labelSchema";
	        this.labelSchema.Size = new System.Drawing.Size(49, 13);
	        this.labelSchema.TabIndex = 39;
	        this.labelSchema.Text = "Schema:";
	        // 
	        // textBoxSchema
	        // 
	        this.textBoxSchema.BackColor = System.Drawing.SystemColors.Window;
	        this.textBoxSchema.Location = new System.Drawing.Point(147, 237);
	        this.textBoxSchema.Name = "textBoxSchema";
	        this.textBoxSchema.Size = new System.Drawing.Size(293, 20);
	        this.textBoxSchema.TabIndex = 40;
	        this.textBoxSchema.TextChanged += new System.EventHandler(this.TextBoxSchema_TextChanged);
	        // 
	        // SnowflakeConnectionControl
	        // 
	        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
	        this.Margin = new System.Windows.Forms.Padding(2);
	        this.Name = "SnowflakeConnectionControl";
	        this.Size = new System.Drawing.Size(514, 519);
	        this.groupBoxServer.ResumeLayout(false);
	        this.groupBoxServer.PerformLayout();
	        this.panelS3.ResumeLayout(false);
	        this.panelS3.PerformLayout();
	        this.panelAzure.ResumeLayout(false);
	        this.panelAzure.PerformLayout();
	        this.ResumeLayout(false);

        }

        #endregion

        #endregion Protected Methods
    }
}
