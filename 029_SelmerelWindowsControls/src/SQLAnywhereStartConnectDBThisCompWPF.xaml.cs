/*
 * Keeps five text boxes (start line, server, encryption key, database file, database name) and a
 * DatabaseInfo in step both ways. Each TextChanged handler copies its box into the matching
 * DatabaseInfo property. Assigning DbInfo runs RefreshView, which loads all five boxes while the
 * _Refreshing flag is raised, so the handlers do not write those values back. LocalizeStrings sets
 * the five labels from localized resources.
 */
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public partial class SQLAnywhereStartConnectDBThisCompWPF
    {
        #region Members

        /// <summary>
        /// Null until a caller assigns DbInfo; the public getter hides that by creating and
        /// storing a fresh object instead.
        /// </summary>
        private Core.DatabaseInfo _DbInfo;
        /// <summary>
        /// True only while RefreshView runs. Every TextChanged handler returns early while it is
        /// set.
        /// </summary>
        private bool _Refreshing = false;
        #endregion

        #region Constructors

        /// <summary>
        /// Handlers are attached after InitializeComponent, so text set while the XAML loads is not
        /// copied into DbInfo.
        /// </summary>
        public SQLAnywhereStartConnectDBThisCompWPF()
        {
            InitializeComponent();
            textBoxDbname.TextChanged += TextBoxDbname_TextChanged;
            textBoxDbfile.TextChanged += TextBoxDbfile_TextChanged;
            textBoxEncryptionkey.TextChanged += TextBoxEncryptionkey_TextChanged;
            textBoxServername.TextChanged += TextBoxServername_TextChanged;
            textBoxStartline.TextChanged += TextBoxStartline_TextChanged;
        }

        #endregion

        #region Event Handlers

        private void TextBoxStartline_TextChanged(object sender, System.EventArgs e)
        {
            if (_Refreshing)
                return;

            // With no DbInfo assigned, the getter creates and stores a new DatabaseInfo, so this
            // edit is kept.
            DbInfo.StartLine = textBoxStartline.Text;
        }

        /// <summary>
        /// Like every handler here, this updates one property and raises no event, so a change is
        /// seen only by reading DbInfo.
        /// </summary>
        private void TextBoxServername_TextChanged(object sender, System.EventArgs e)
        {
            if (_Refreshing)
                return;

            DbInfo.Server = textBoxServername.Text;
        }

        private void TextBoxEncryptionkey_TextChanged(object sender, System.EventArgs e)
        {
            if (_Refreshing)
                return;

            DbInfo.EncryptionKey = textBoxEncryptionkey.Text;
        }

        private void TextBoxDbfile_TextChanged(object sender, System.EventArgs e)
        {
            if (_Refreshing)
                return;

            DbInfo.DatabaseFileName = textBoxDbfile.Text;
        }

        private void TextBoxDbname_TextChanged(object sender, System.EventArgs e)
        {
            if (_Refreshing)
                return;

            DbInfo.Database = textBoxDbname.Text;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            labelServerName.Content = Selmerel.Localization.Localizable.Controls.BaseConnectionControl_label1_Text;
            labelDatabaseName.Content = Selmerel.Localization.Localizable.Controls.DatabaseName;
            labelDatabaseFile.Content = Selmerel.Localization.Localizable.Controls.DatabaseFile;
            labelEncryptionKey.Content = Selmerel.Localization.Localizable.Controls.EncryptionKey;
            labelStartLine.Content = Selmerel.Localization.Localizable.Controls.StartLine;
        }

        #endregion

        #region Methods
        #endregion

        #region Private Methods

        /// <summary>
        /// Setting each box's Text fires its TextChanged handler at once, within this method. That
        /// is why the flag is raised first and cleared only after the last box is set.
        /// </summary>
        private void RefreshView()
        {
            _Refreshing = true;
            // DbInfo is read through the getter here, so after DbInfo is set to null the first
            // read stores a new empty DatabaseInfo and the boxes show its values.
            textBoxStartline.Text = DbInfo?.StartLine;
            textBoxServername.Text = DbInfo?.Server;
            textBoxEncryptionkey.Text = DbInfo?.EncryptionKey;
            textBoxDbfile.Text = DbInfo?.DatabaseFileName;
            textBoxDbname.Text = DbInfo?.Database;
            _Refreshing = false;
        }

        #endregion

        #region Public Properties

        public DatabaseInfo DbInfo
        {
            // Never returns null; when no value was assigned a new instance is created and stored.
            get { return _DbInfo ?? (_DbInfo = new DatabaseInfo()); }
            // Assigning replaces the whole object; the previous instance keeps any edits made to
            // it.
            set
            {
                _DbInfo = value;
                RefreshView();
            }
        }

        #endregion
    }
}
