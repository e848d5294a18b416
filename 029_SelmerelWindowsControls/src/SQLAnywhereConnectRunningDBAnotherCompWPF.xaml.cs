/*
 * Edits the host, server and database name of a shared DatabaseInfo through three text boxes.
 * Assigning DbInfo copies its values into the boxes. Each later keystroke writes the matching box
 * back into that same object, so whoever passed it in sees the edits directly. The _Refreshing
 * flag keeps these two directions apart.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using System;

namespace Selmerel.WindowsControls
{
    public partial class SQLAnywhereConnectRunningDBAnotherCompWPF : BaseUserControlWPF
    {
        private DatabaseInfo _DbInfo;
        /// <summary>
        /// True only while RefreshView fills the boxes; the TextChanged handlers check it so that
        /// loading values does not write them straight back.
        /// </summary>
        private bool _Refreshing = false;

        public SQLAnywhereConnectRunningDBAnotherCompWPF()
        {
            InitializeComponent();
            textBoxHost.TextChanged += TextBoxHost_TextChanged;
            textBoxServername.TextChanged += TextBoxServername_TextChanged;
            textBoxDbname.TextChanged += TextBoxDbname_TextChanged;
        }

        public DatabaseInfo DbInfo
        {
            // When no DbInfo has been assigned, a new empty DatabaseInfo is created and stored, so
            // typing before assignment is kept.
            get => _DbInfo ?? (_DbInfo = new DatabaseInfo());
            set
            {
                _DbInfo = value;
                RefreshView();
            }
        }

        private void TextBoxDbname_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            DbInfo.Database = textBoxDbname.Text;
        }

        private void TextBoxServername_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            DbInfo.Server = textBoxServername.Text;
        }

        private void TextBoxHost_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            DbInfo.HostName = textBoxHost.Text;
        }

        private void RefreshView()
        {
            _Refreshing = true;

            // These reads go through the DbInfo getter, so after null is assigned a new empty
            // DatabaseInfo is created and stored here, and the boxes are cleared.
            textBoxDbname.Text = DbInfo?.Database;
            textBoxHost.Text = DbInfo?.HostName;
            textBoxServername.Text = DbInfo?.Server;

            _Refreshing = false;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            labelServerName.Content = Localizable.Controls.BaseConnectionControl_label1_Text;
            labelDatabaseName.Content = Localizable.Controls.DatabaseName;
            labelHost.Content = Localizable.Controls.HostName;
        }
    }
}
