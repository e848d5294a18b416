using System;
using System.ComponentModel;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Sql Ce Connection Control WPF
    /// </summary>
    public partial class SqlCeConnectionControlWPF: Selmerel.UserInterface.IConnectionDbControl
    {
        #region Constructors
        
        /// <summary>
        /// Class Constructor - Initializes a new instance of the <see cref="SqlCeConnectionControlWPF"/> class
        /// </summary>
        public SqlCeConnectionControlWPF()
        {
            // Set before InitializeComponent, so the provider type is in place before any
            // XAML-built child exists.
            ProviderType = DataProviderType.SqlServerCe;
            InitializeComponent();
            fileTextBoxAndButton.FilePathChanged += fileTextBoxAndButton_FilePathChanged;
            fileTextBoxAndButton.SetWidth = 290;
            // The path cannot be typed in, so FilePathChanged comes only from the control's own
            // browsing or from RefreshView.
            fileTextBoxAndButton.AllowFileEdit = false;
        }

        #endregion

        #region Methods

        #region Private Methods

        /// <summary>
        /// Refreshes the control to display current settings from a database info
        /// </summary>
        private void RefreshView()
        {
            // Keeps the FilePathChanged handler from writing the displayed path back into DbInfo
            // and raising DatabaseSelected during a refresh.
            _IsChangingProgrammatically = true;
            if (DbInfo != null)
            {
                // The path comes from DbInfo.Database, so for this provider the database name is
                // the file path.
                FilePath filePath = new FilePath(DbInfo.Database, true);
                fileTextBoxAndButton.FilePath = filePath;
            }
            else
            {
                fileTextBoxAndButton.FilePath = new FilePath();
            }
            _IsChangingProgrammatically = false;
        }

        #endregion

        #region Private Event Handlers

        /// <summary>
        /// Handles changes in FilePath property of File text box and button
        /// </summary>
        private void fileTextBoxAndButton_FilePathChanged(object? sender, EventArgs e)
        {
            if (_IsChangingProgrammatically) { return; }

            // Assumes DbInfo was assigned before the user picks a file; if it is still null this
            // throws.
            _DbInfo!.Database = fileTextBoxAndButton.FilePath.UncPath;
            // Reports the change through DatabaseSelected, not DatabaseModified, and always marks
            // the info as valid.
            RaiseDatabaseInfoChangedEvent(true);
        }

       #endregion

        #region Private Methods

        /// <summary>
        /// Raises the DatabaseInfoChanged event to tell the main form that something changed in this control.
        /// </summary>
        private void RaiseDatabaseInfoChangedEvent(bool isInfoValid)
        {
            // With no subscriber, nothing is built or raised.
            if (DatabaseSelected != null)
            {
                var DbChangedEventArgs = new DatabaseInfoEventArgs(isInfoValid);
                DbChangedEventArgs.DataBaseInfo = _DbInfo;
                DatabaseSelected(DbChangedEventArgs);
            }
        }

        /// <summary>
        /// Raises the DatabaseInfoChanged event to tell the main form that something changed in this control.
        /// </summary>
        private void RaiseDatabaseInfoChangedEvent()
        {
            // Raises DatabaseModified rather than DatabaseSelected, and always with the valid flag
            // set to true.
            if (DatabaseModified != null)
            {
                var DbChangedEventArgs = new DatabaseInfoEventArgs(true);
                DbChangedEventArgs.DataBaseInfo = _DbInfo;
                DatabaseModified(DbChangedEventArgs);
            }
        }

        /// <summary>   
        /// Handles the Click event of the buttonTestConnection control.   
        /// </summary>   
        /// <param name="sender">The source of the event.</param>   
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>   
        private void buttonTestConnection_Click(object? sender , EventArgs e)
        {
            // The tester receives the same DatabaseInfo instance, and ShowDialog blocks until it
            // closes.
            var frm = new DataSourceTesterFormWPF() { DatabaseInfo = DbInfo };
            frm.ShowDialog();            
        }

       

        /// <summary>            
        /// Handles the Click event of the buttonLoadXML control.            
        /// </summary>            
        /// <param name="sender">The source of the event.</param>            
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>            
        private void buttonLoadXML_Click(object? sender , EventArgs e)
        {          
        }

        /// <summary>
        /// Localizes the strings in control
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            fileTextBoxAndButton.DirectoryDefaultTag = Selmerel.Localization.Localizable.Controls.SqlCeConnectionControl_fileTextBoxAndButton_DirectoryDefaultTag;
            fileTextBoxAndButton.FilePathLabelText = Selmerel.Localization.Localizable.Controls.SqlCeConnectionControl_fileTextBoxAndButton_FilePathLabelText;
            buttonLoadXML.Content = Selmerel.Localization.Localizable.Controls.SqlCeConnectionControl_buttonLoadXML_Text;
            buttonTestConnection.Content = Selmerel.Localization.Localizable.Controls.SqlCeConnectionControl_buttonTestConnection_Text;
        }
        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the database info
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DatabaseInfo DbInfo
        {
            get { return _DbInfo; }
            set
            {
                _DbInfo = value;
                // Assigning null is allowed; RefreshView then shows an empty path.
                RefreshView();
            }
        }

        /// <summary>
        /// Gets or sets the provider type.
        /// </summary>
        public DataProviderType ProviderType { get; set; }

        /// <inheritdoc />
        public IProvidesFileContext FileContextProvider { get; set; }
        #endregion

        #region Fields
        private DatabaseInfo? _DbInfo;
        private bool _IsChangingProgrammatically;

        #endregion

        #region Events

        /// <summary>
        /// Raised when database is selected
        /// </summary>
        public event Selmerel.UserInterface.ConnectionControlEventHandler? DatabaseSelected;

        /// <summary>
        /// Raised when database information is modified
        /// </summary>
        public event Selmerel.UserInterface.ConnectionControlEventHandler? DatabaseModified;

        /// <summary>
        /// Show Additional information
        /// </summary>
        public bool ShowAdditionalInfo { get => false; set {} }

        /// <summary>
        /// Show database schema
        /// </summary>
        public bool ShowSchema { get => false; set {} }

        /// <summary>
        /// Specifies whether or not to ask for database name
        /// </summary>
        public bool AskForDatabaseName { get => false; set {} }

        #endregion
    }
}
