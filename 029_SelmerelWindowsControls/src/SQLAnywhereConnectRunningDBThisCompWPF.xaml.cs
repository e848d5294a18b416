/*
 * Edits the server and database name of a shared DatabaseInfo. Assigning DbInfo fills both boxes,
 * and later typing writes each box back into that same object. A _Refreshing flag keeps the fill
 * from being written back as edits.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using System;

namespace Selmerel.WindowsControls
{
    public partial class SQLAnywhereConnectRunningDBThisCompWPF : BaseUserControlWPF
    {
        /// <summary>
        /// Raised around RefreshView's assignments; while it is set, both TextChanged handlers
        /// return without touching DbInfo.
        /// </summary>
        private bool _Refreshing = false;
        private DatabaseInfo _DbInfo;

        public SQLAnywhereConnectRunningDBThisCompWPF()
        {
            InitializeComponent();
            textBoxServername.TextChanged += TextBoxServername_TextChanged;
            textBoxDbname.TextChanged += TextBoxDbname_TextChanged;
        }

        private void TextBoxDbname_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            DbInfo.Database = textBoxDbname?.Text;
        }

        private void TextBoxServername_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            DbInfo.Server = textBoxServername?.Text;
        }

        public DatabaseInfo DbInfo
        {
            // When no DbInfo has been assigned, a new empty DatabaseInfo is created and stored, so
            // edits made before assignment are kept.
            get => _DbInfo ?? (_DbInfo = new DatabaseInfo());
            set
            {
                _DbInfo = value;
                RefreshView();
            }
        }

        private void RefreshView()
        {
            _Refreshing = true;
            // These reads go through the getter, so after null is assigned a new empty
            // DatabaseInfo is created and stored here, and both boxes are cleared.
            textBoxServername.Text = DbInfo?.Server;
            textBoxDbname.Text = DbInfo?.Database;
            _Refreshing = false;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            labelServerName.Content = Localizable.Controls.BaseConnectionControl_label1_Text;
            labelDatabaseName.Content = Localizable.Controls.DatabaseName;
        }
    }
}
