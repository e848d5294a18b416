/*
 * Edits the host, server, encryption key, database file and database name of a shared DatabaseInfo
 * through five text boxes. Assigning DbInfo fills every box from the object, and later typing
 * writes each box back into that same instance. The _Refreshing flag keeps the fill from being
 * written back as edits.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using System;

namespace Selmerel.WindowsControls
{
    public partial class SQLAnywhereStartConnectDBAnotherCompWPF : BaseUserControlWPF
    {
        private DatabaseInfo _DbInfo;
        /// <summary>
        /// True only while RefreshView assigns the boxes, so all five TextChanged handlers return
        /// early during it.
        /// </summary>
        private bool _Refreshing = false;

        public SQLAnywhereStartConnectDBAnotherCompWPF()
        {
            InitializeComponent();
            textBoxDbname.TextChanged += TextBoxDbname_TextChanged;
            textBoxDbfile.TextChanged += TextBoxDbfile_TextChanged;
            textBoxEncryptionkey.TextChanged += TextBoxEncryptionkey_TextChanged;
            textBoxServername.TextChanged += TextBoxServername_TextChanged;
            textBoxHost.TextChanged += TextBoxHost_TextChanged;
        }

        private void TextBoxHost_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            DbInfo.HostName = textBoxHost?.Text;
        }

        private void TextBoxServername_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            DbInfo.Server = textBoxServername?.Text;
        }

        private void TextBoxEncryptionkey_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            DbInfo.EncryptionKey = textBoxEncryptionkey?.Text;
        }

        private void TextBoxDbfile_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            DbInfo.DatabaseFileName = textBoxDbfile?.Text;
        }

        private void TextBoxDbname_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            DbInfo.Database = textBoxDbname?.Text;
        }

        private void RefreshView()
        {
            _Refreshing = true;

            // Because neither the getter nor the setter leaves null stored, these reads always
            // find an object.
            textBoxHost.Text = DbInfo?.HostName;
            textBoxServername.Text = DbInfo?.Server;
            textBoxEncryptionkey.Text = DbInfo?.EncryptionKey;
            textBoxDbfile.Text = DbInfo?.DatabaseFileName;
            textBoxDbname.Text = DbInfo?.Database;

            _Refreshing = false;
        }


        public DatabaseInfo DbInfo
        {
            // Created lazily, without a provider, when read before any assignment; the setter's
            // replacement for null instead carries the SQL Anywhere provider.
            get => _DbInfo ?? (_DbInfo = new DatabaseInfo());
            set
            {
                // Null is replaced by a new SQL Anywhere DatabaseInfo, so edits after a null
                // assignment go into that replacement rather than into any caller's object.
                _DbInfo = value != null ? value : new DatabaseInfo()
                {
                    DataProvider = DataProviderType.SapSqlAnywhere
                };
                RefreshView();
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            labelServerName.Content = Localizable.Controls.BaseConnectionControl_label1_Text;
            labelDatabaseName.Content = Localizable.Controls.DatabaseName;
            labelHost.Content = Localizable.Controls.HostName;
            labelDatabaseFile.Content = Localizable.Controls.DatabaseFile;
            labelEncryptionKey.Content = Localizable.Controls.EncryptionKey;
        }
    }
}
