using System;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Transfer;
using Selmerel.UserInterface;
using FilePath = Selmerel.Core.FilePath;
using FlowActionTemplateType = Selmerel.Transfer.FlowActionTemplateType;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Sqlite Connection Control WPF
    /// </summary>
    public partial class SqliteConnectionControlWPF: Selmerel.UserInterface.IConnectionDbControl
    {
        #region Constructors
        
        /// <summary>
        /// Class Constructor - Initializes a new instance of the <see cref="SqliteConnectionControlWPF"/> class
        /// </summary>
        /// <param name="context"></param>
        public SqliteConnectionControlWPF(IProvidesFileContext context)
        {
            // Kept in a private field, separate from the public FileContextProvider property,
            // which this constructor leaves unset.
            _FileContextProvider = context;
            ProviderType = DataProviderType.Sqlite;
            InitializeComponent();
            // Only a designer context whose action template is Database marks the file as a
            // source; any other context keeps the default usage.
            if (context is DesignerContext { Action.TemplateType: FlowActionTemplateType.Database })
            {
                fileTextBoxAndButton.FileUsage = FileUsage.Read;
            }
            fileTextBoxAndButton.FilePathChanged += fileTextBoxAndButton_FilePathChanged;
            //filter out          
            fileTextBoxAndButton.FileTypes = new[] {FileType.Sqlite, FileType.MachInt};
            fileTextBoxAndButton.SetWidth = 300;
        }

        #endregion       

        #region Methods
        #region Private Methods

        /// <summary>
        /// Refreshes the control to display current settings from a database info
        /// </summary>
        private void RefreshView()
        {
            // Raised before the FilePath assignment so the FilePathChanged handler ignores this
            // programmatic update.
            _IsChangingProgrammatically = true;
            if (DbInfo != null)
            {
                // The Database value is used as the file path for this provider.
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

            // Throws if no DbInfo was assigned before the user changes the path.
            _DbInfo!.Database = fileTextBoxAndButton.FilePath.UncPath;
            RaiseDatabaseInfoChangedEvent(true);
        }      

        #endregion

        #region Private Methods

        /// <summary>
        /// Raises the DatabaseInfoChanged event to tell the main form that something changed in this control.
        /// </summary>
        private void RaiseDatabaseInfoChangedEvent(bool isInfoValid)
        {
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
        private async void buttonTestConnection_Click(object? sender , EventArgs e)
        {
            try
            {                
                // The wildcard filter comes from the same FileTypes list the picker uses, so only
                // those file types pass the test.
                var filter = fileTextBoxAndButton.FileTypes.GetWildCardString();
                var extention = FilePath.GetFileExtension(fileTextBoxAndButton.FilePath.UncPath);

                // The file must exist and its extension must match the filter before the tester
                // opens; otherwise the invalid-path error is shown.
                if (await FilePath.FileExistsAsync(fileTextBoxAndButton.FilePath.UncPath) && Selmerel.Core.Files.CloudHelper.MatchesWildcard(extention, filter))
                {
                    var frm = new DataSourceTesterFormWPF() { DatabaseInfo = DbInfo };
                    frm.ShowDialog();

                    // Returns here so the invalid-path error below is shown only when a check
                    // failed.
                    return;
                }
                InfoBoxWPF.ShowError(string.Format(Selmerel.Localization.Localizable.Messages.InvalidPathP0.Text, fileTextBoxAndButton.FilePath.UncPath));
            }
            catch (Exception exception)
            {
                // async void: any exception not caught here would escape to the dispatcher, so all
                // errors are shown to the user.
                InfoBoxWPF.ShowError(exception);
            }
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
        /// Handles the Click event of the buttonCreateDb control.   
        /// </summary>   
        /// <param name="sender">The source of the event.</param>   
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>   
        private async void buttonCreateDb_Click(object? sender , EventArgs e)
        {
            try
            {
                // An empty path does nothing, with no message. A null DbInfo throws here and lands
                // in the catch.
                if (string.IsNullOrEmpty(DbInfo.Database))
                    return;

                // Refuses to overwrite an existing file; creation only happens when the path is
                // free.
                if (await FilePath.FileExistsAsync(DbInfo.Database))
                {
                    InfoBoxWPF.ShowError(string.Format(Selmerel.Localization.Localizable.Messages.CannotCreateDatabase_FileP0AlreadyExists.Text, DbInfo.Database));
                }
                else
                {
                    ((SqliteDbProvider)DbInfo.GetProvider()).CreateDatabase(DbInfo.Database, null, true);
                    InfoBoxWPF.ShowMessage(Selmerel.Localization.Localizable.Messages.DatabaseCreatedSuccessfully.Text);
                }
            }
            catch (Exception exception)
            {
                // Failures from the existence check, the cast or the create call are all shown as
                // an error box.
                InfoBoxWPF.ShowError(exception);
            }
        }

        /// <summary>
        /// Localizes the strings in control
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            fileTextBoxAndButton.DirectoryDefaultTag = Selmerel.Localization.Localizable.Controls.SqliteConnectionControl_fileTextBoxAndButton_DirectoryDefaultTag;
            fileTextBoxAndButton.FilePathLabelText = Selmerel.Localization.Localizable.Controls.SqliteConnectionControl_fileTextBoxAndButton_FilePathLabelText;
            buttonLoadXML.Content = Selmerel.Localization.Localizable.Controls.SqliteConnectionControl_buttonLoadXML_Text;
            buttonTestConnection.Content = Selmerel.Localization.Localizable.Controls.SqliteConnectionControl_buttonTestConnection_Text;
            buttonCreateDb.Content = Selmerel.Localization.Localizable.Controls.SqliteConnectionControl_buttonCreateDb_Text;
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
        private IProvidesFileContext _FileContextProvider;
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
