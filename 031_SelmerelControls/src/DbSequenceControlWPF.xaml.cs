/*
 * Edits a database-backed sequence generator: its sequence name, its connection, and whether
 * previews use the in-memory generator. RefreshDetails loads the generator's values into the
 * controls, and the change handlers write user edits back to SequenceGenerator. The inherited
 * Suspended flag is raised around every programmatic update, and each handler returns at once
 * while it is set. Picking a connection opens a connection dialog limited to sequence database
 * providers. A non-null result replaces DbInfo, and the details group is enabled only once a
 * connection exists.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for DbSequenceControlWPF.xaml
    /// </summary>
    public partial class DbSequenceControlWPF : SequenceControlBaseWPF
    {
        public DbSequenceControlWPF()
        {
            InitializeComponent();

            // Subscribe to events
            buttonDbConnection.Click += buttonDbConnection_Click;
            // Both Checked and Unchecked go to one handler, so the generator follows the box in
            // either direction.
            checkboxUseMemPreview.Checked += checkboxUseMemPreview_CheckedChanged;
            checkboxUseMemPreview.Unchecked += checkboxUseMemPreview_CheckedChanged;
            textBoxSequenceName.TextChanged += TextBoxSequenceName_TextChanged;
        }

        private void TextBoxSequenceName_TextChanged(object sender, EventArgs e)
        {
            if (Suspended) return;
            SequenceGenerator.SequenceName = textBoxSequenceName.Text;
        }

        private void checkboxUseMemPreview_CheckedChanged(object sender, EventArgs e)
        {
            if (Suspended) return;
            SequenceGenerator.UseMemoryGeneratorForPreview = checkboxUseMemPreview.IsChecked.Value;
        }

        private void buttonDbConnection_Click(object sender, EventArgs e)
        {
            if (Suspended) return;

            // Suspended stays set while the dialog runs and the connection text and control state
            // are rewritten, so handlers fired meanwhile return early.
            Suspended = true;
            GetDbInfo();
            Suspended = false;
        }

        protected override void RefreshDetails()
        {
            base.RefreshDetails();

            // Raised after the base refresh, so the control writes below are not pushed back into
            // the generator by the change handlers.
            Suspended = true;

            textBoxSequenceName.Text = SequenceGenerator.SequenceName;
            // With no connection chosen yet, the info box is cleared instead of showing a previous
            // value.
            textBoxDbConnectionInfo.Text = SequenceGenerator.DbInfo != null ?
                SequenceGenerator.DbInfo.ToString() : string.Empty;
            checkboxUseMemPreview.IsChecked = SequenceGenerator.UseMemoryGeneratorForPreview;
            SetControlState();

            Suspended = false;
        }

        private void GetDbInfo()
        {
            var dbInfo = SequenceGenerator.DbInfo;
            // The current DbInfo seeds the dialog, "RecentSequenceConnection" is the default tag,
            // and true makes the dialog also ask for a database name.
            dbInfo = GetDbInfo("RecentSequenceConnection", dbInfo, true);

            // A null result leaves DbInfo, the info text and the control state unchanged.
            if (dbInfo != null)
            {
                SequenceGenerator.DbInfo = dbInfo;
            }
            else
            {
                return;
            }

            SetConnectionDetails(SequenceGenerator.DbInfo);
            SetControlState();
        }

        /// <summary>
        /// Set the group box enabled or disabled
        /// </summary>
        protected override void SetControlState()
        {
            base.SetControlState();

            // The sequence details stay disabled until a connection has been assigned.
            groupBoxDetails.IsEnabled = SequenceGenerator.DbInfo != null;
        }

        /// <summary>
        /// Set the connection details in the text box
        /// </summary>
        private void SetConnectionDetails(DatabaseInfo databaseInfo)
        {
            if (databaseInfo == null)
            {
                textBoxDbConnectionInfo.Text = string.Empty;
                return;
            }

            textBoxDbConnectionInfo.Text = databaseInfo.ToString();
        }

        protected DatabaseInfo? GetDbInfo(string defaultTag, DatabaseInfo dbInfo, bool includeDatabaseName)
        {
            // The dialog always asks for a schema and takes the designer context as its file
            // context provider. It only offers the providers returned by GetSequenceDbProviders.
            return new ConnectionInfoUIWPF
            {
                FileContextProvider = DesignerContext,
                AskForDatabaseName = includeDatabaseName,
                AskForSchema = true
            }.GetDbInfo(
                dbInfo,
                defaultTag,
                false,
                JaldaLinContext.Client.DbProviders.GetSequenceDbProviders()
            );
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            label4.Content = Localizable.Controls.PersistedSequenceControl_label4_Text;
            buttonDbConnection.Content = Localizable.Controls.PersistedSequenceControl_buttonDbConnection_Text;
            labelSeqName.Content = Localizable.Controls.PersistedSequenceControl_labelSeqName_Text;
            checkboxUseMemPreview.Content = Localizable.Controls.PersistedSequenceControl_checkboxUseMemPreview_Text;
        }
    }
}
