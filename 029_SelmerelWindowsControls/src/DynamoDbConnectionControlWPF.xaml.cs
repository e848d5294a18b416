/*
 * A WPF control for editing DynamoDB connection settings, which it keeps in a DatabaseInfo object.
 * Assigning DbInfo either stores the given object or creates a new one, then calls RefreshView,
 * which copies its values into the key boxes, the region combo box and the assume-role controls.
 * While RefreshView runs, _Refreshing stops the change handlers from writing back. After that,
 * each handler writes its control's value into that same object. VerifyCredentials checks the key,
 * secret, region and, for role assumption, the ARN; both the test button and TestConnection call
 * it before connecting. The handlers dereference DbInfo without a null check, so DbInfo must be
 * set before the user edits anything.
 */
using Amazon;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.NoSql;
using Selmerel.UserInterface;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.WindowsControls
{
    public partial class DynamoDbConnectionControlWPF : BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl, INoSqlControl
    {
        #region Fields And Variables



        #endregion

        #region Private Fields

        /// <summary>
        /// Stays true while RefreshView loads model values into the controls, so the change
        /// handlers it triggers do not copy those values back into DbInfo.
        /// </summary>
        bool _Refreshing = false;
        /// <summary>
        /// Backing field for DbInfo; once the setter has run it is never null, because a null value
        /// is replaced by a fresh DatabaseInfo.
        /// </summary>
        DatabaseInfo _DbInfo;

        #endregion

        #region Constructors

        public DynamoDbConnectionControlWPF()
        {
            InitializeComponent();

            textBoxAccessKey.TextChanged += TextBoxAccessKey_TextChanged;

            textBoxSecretKey.TextChanged += TextBoxSecretKey_TextChanged;

            textBoxARN.TextChanged += TextBoxARN_TextChanged;

            textBoxExternalId.TextChanged += TextBoxExternalId_TextChanged;

            // Click is raised by user clicks and not when RefreshView sets IsChecked, so this
            // handler does not run during a refresh.
            checkBoxAssumeRole.Click += CheckBoxAssumeRole_CheckedChanged;

            comboBoxUserRegion.SelectionChanged += ComboBoxUserRegion_SelectedIndexChanged;

            testConnBtn.Click += TestConnBtn_Click;

            // Regions are added before any DbInfo is assigned, so RefreshView has items to match a
            // stored endpoint against.
            FillRegionComboBox();
        }




        #endregion




        #region Control Events (itemsourceless)

        private void TextBoxExternalId_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return; ;
            DbInfo.DynamoDBExternalID = textBoxExternalId.Text;
        }

        private void TextBoxARN_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return; ;
            DbInfo.DynamoDBARN = textBoxARN.Text;
        }

        /// <summary>
        /// Validation runs first and shows its own message on failure; only then does the modal
        /// tester dialog open, with its database check turned off and this control's DbInfo passed
        /// in.
        /// </summary>
        private void TestConnBtn_Click(object sender, EventArgs e)
        {
            var valid = VerifyCredentials(DbInfo);

            if (!valid)
                return;

            var tester = new DynamoDbConnectionTesterWPF();

            var form = new DataSourceTesterFormWPF(tester)
            {
                CheckForDatabase = false,
                DatabaseInfo = this.DbInfo
            };

            form.ShowDialog();
        }

        private void ComboBoxUserRegion_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is null when the selection is cleared (index -1), so no endpoint is
            // written in that case.
            if (_Refreshing || comboBoxUserRegion.SelectedItem == null)
                return;

            // The endpoint is stored as the string form of whatever item AccessibleRegions
            // supplied.
            DbInfo.RegionEndpoint = comboBoxUserRegion.SelectedItem.ToString();
        }

        private void CheckBoxAssumeRole_CheckedChanged(object sender, EventArgs e)
        {
            // IsChecked is a nullable bool, and a null value counts as unchecked.
            if (checkBoxAssumeRole.IsChecked.GetValueOrDefault())
            {
                panel2.IsEnabled = true;
                DbInfo.IsAssumeRole = true;

                // The ARN and external ID are copied only when the ARN box has text. Unchecking
                // clears them in the model but leaves the boxes filled, so checking again restores
                // them.
                if (!string.IsNullOrEmpty(textBoxARN.Text))
                {
                    _DbInfo.DynamoDBARN = textBoxARN.Text;
                    _DbInfo.DynamoDBExternalID = textBoxExternalId.Text;
                }
            }
            else
            {
                panel2.IsEnabled = false;
                DbInfo.IsAssumeRole = false;

                DbInfo.DynamoDBARN = string.Empty;
                DbInfo.DynamoDBExternalID = string.Empty;
            }
        }
        private void FillRegionComboBox()
        {
            foreach (var value in DynamoDbMetaDataHelper.AccessibleRegions())
            {
                comboBoxUserRegion.Items.Add(value);
            }
        }

        #endregion

        #region Private Methods

        private void RefreshView()
        {
            _Refreshing = true;

            textBoxAccessKey.Text = _DbInfo?.DynamoDBAccessKey;

            textBoxSecretKey.Text = _DbInfo?.DynamoDBSecretKey;

            // Setting SelectedItem picks the matching item, and setting Text shows the endpoint
            // string; an empty endpoint clears the selection instead.
            if (!string.IsNullOrEmpty(_DbInfo?.RegionEndpoint))
            {
                comboBoxUserRegion.SelectedItem = DbInfo?.RegionEndpoint;
                comboBoxUserRegion.Text = _DbInfo?.RegionEndpoint;
            }
            else
            {
                comboBoxUserRegion.SelectedIndex = -1;
            }

            // No null-conditional is needed here, because the DbInfo setter guarantees _DbInfo is
            // set before it calls this method. Both branches load the ARN and external ID text,
            // and only the check state differs.
            if (_DbInfo.IsAssumeRole)
            {
                checkBoxAssumeRole.IsChecked = true;
                textBoxARN.Text = _DbInfo?.DynamoDBARN;
                textBoxExternalId.Text = _DbInfo?.DynamoDBExternalID;
            }
            else
            {
                checkBoxAssumeRole.IsChecked = false;
                textBoxARN.Text = _DbInfo?.DynamoDBARN;
                textBoxExternalId.Text = _DbInfo?.DynamoDBExternalID;
            }

            _Refreshing = !true;
        }

        void TextBoxSecretKey_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            DbInfo.DynamoDBSecretKey = textBoxSecretKey.Text;
        }

        void TextBoxAccessKey_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            DbInfo.DynamoDBAccessKey = textBoxAccessKey.Text;
        }

        #endregion


        #region Methods
        /// <summary>
        /// The checks run in a fixed order, and the first failure shows one message and returns
        /// false. When the access key, secret key and region are all missing, a single combined
        /// message is shown instead. The region is judged by the combo box selection, not by
        /// dbInfo.RegionEndpoint.
        /// </summary>
        public bool VerifyCredentials(DatabaseInfo dbInfo)
        {
            if (string.IsNullOrEmpty(dbInfo?.DynamoDBAccessKey) && string.IsNullOrEmpty(dbInfo?.DynamoDBSecretKey) && comboBoxUserRegion.SelectedIndex == -1)
            {
                InfoBoxWPF.Show(Messages.PleaseProvideAllCredentials.Text);
                return false;
            }

            if (string.IsNullOrEmpty(dbInfo?.DynamoDBAccessKey))
            {
                InfoBoxWPF.Show(Messages.PleaseProvideAccessKey.Text);
                return false;
            }

            if (string.IsNullOrEmpty(dbInfo?.DynamoDBSecretKey))
            {
                InfoBoxWPF.Show(Messages.PleaseProvideSecretKey.Text);
                return false;
            }

            if (comboBoxUserRegion.SelectedIndex == -1)
            {
                InfoBoxWPF.Show(Messages.PleaseProvideDynamoDbRegion.Text);
                return false;
            }

            // The assume-role flag is read from this control's DbInfo, not from the argument. Only
            // the ARN is required here, since the external ID is labelled optional.
            if (DbInfo.IsAssumeRole)
            {
                if (string.IsNullOrEmpty(dbInfo?.DynamoDBARN))
                {
                    InfoBoxWPF.Show(Messages.PleaseProvideDynamoDbARN.Text);
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region Methods

        protected override void LocalizeStrings()
        {
            lblRegion.Content = Selmerel.Localization.Localizable.Controls.Region;
            lblAccessKey.Content = Selmerel.Localization.Localizable.Controls.AccessKey;
            lblSecretKey.Content = Selmerel.Localization.Localizable.Controls.SecretKey;
            checkBoxAssumeRole.Content = Selmerel.Localization.Localizable.Controls.AssumeRole_CheckBox;
            lblARN.Content = Selmerel.Localization.Localizable.Controls.AssumeRole_ARN;
            lblExternalID.Content = Selmerel.Localization.Localizable.Controls.ExternalID;
            lblOptional.Content = Selmerel.Localization.Localizable.Controls.Optional;
            advConnBtn.Content = Selmerel.Localization.Localizable.Controls.SapConnectionControl_buttonAdditionalConnectionInfo_Text;
            testConnBtn.Content = Selmerel.Localization.Localizable.Controls.BaseConnectionControl_buttonTestConnection_Text;

            // The base implementation runs after these labels are set.
            base.LocalizeStrings();
        }


        /// <summary>
        /// Unlike the test button, this validates and then pings through DynamoDbConnection
        /// directly, with no dialog; nothing happens when DbInfo is null.
        /// </summary>
        public void TestConnection()
        {
            if (DbInfo != null)
            {
                if (!VerifyCredentials(DbInfo))
                    return;
                DynamoDbConnection table = new DynamoDbConnection(DbInfo);

                table.Ping();
            }
        }
        #endregion

        #region Event Handlers

        #endregion

        #region Public Properties

        public DatabaseInfo DbInfo
        {
            get { return _DbInfo; }
            set
            {
                // A null assignment is turned into a new DatabaseInfo marked as NoSql. For
                // example, DbInfo = null leaves empty fields and no region selected.
                if (value == null)
                {
                    _DbInfo = new DatabaseInfo
                    {
                        IsNoSql = true,
                    };
                }
                else
                {
                    _DbInfo = value;
                }
                // Every assignment reloads the controls, including re-assigning the same object.
                RefreshView();
            }
        }

        public DataProviderType ProviderType
        {
            get; set;
        }

        public bool ShowAdditionalInfo { get; set; }

        public bool AskForDatabaseName { get; set; }

        public bool ShowSchema { get; set; }

        public IProvidesFileContext FileContextProvider { get; set; }

        #endregion

        #region Events

        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseSelected;
        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseModified;

        #endregion
    }
}
