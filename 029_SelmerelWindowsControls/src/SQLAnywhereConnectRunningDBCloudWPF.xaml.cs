/*
 * Edits the host and database name of a shared DatabaseInfo through two text boxes. Assigning
 * DbInfo fills the boxes, and typing writes each box back into that same object, with a
 * _Refreshing flag so the fill is not echoed back as edits.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using System;

namespace Selmerel.WindowsControls
{
    public partial class SQLAnywhereConnectRunningDBCloudWPF : BaseUserControlWPF
    {
        private DatabaseInfo _DbInfo;
        /// <summary>
        /// Set only during RefreshView, so the TextChanged handlers ignore the text changes it
        /// makes.
        /// </summary>
        private bool _Refreshing = false;

        public SQLAnywhereConnectRunningDBCloudWPF()
        {
            InitializeComponent();
            textBoxHost.TextChanged += TextBoxHost_TextChanged;
            textBoxDbname.TextChanged += TextBoxDbname_TextChanged;
        }

        private void TextBoxDbname_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            DbInfo.Database = textBoxDbname?.Text;
        }

        private void TextBoxHost_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            DbInfo.HostName = textBoxHost?.Text;
        }

        private void RefreshView()
        {
            _Refreshing = true;

            // Reads the field, not the property, so assigning null leaves _DbInfo null and clears
            // both boxes; the getter creates a new object only on the next edit.
            textBoxDbname.Text = _DbInfo?.Database;
            textBoxHost.Text = _DbInfo?.HostName;

            _Refreshing = false;
        }

        public DatabaseInfo DbInfo
        {
            // When no DbInfo has been assigned, a new empty DatabaseInfo is created and stored, so
            // text typed before assignment is kept.
            get => _DbInfo ?? (_DbInfo = new DatabaseInfo());
            set
            {
                _DbInfo = value;
                RefreshView();
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            labelDatabaseName.Content = Localizable.Controls.DatabaseName;
            labelHost.Content = Localizable.Controls.HostName;
        }
    }
}
