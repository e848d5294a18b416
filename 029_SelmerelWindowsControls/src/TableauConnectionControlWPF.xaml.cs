using System;
using Selmerel.Core;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for TableauConnectionControl.xaml
    /// </summary>
    public partial class TableauConnectionControlWPF : Selmerel.UserInterface.IConnectionDbControl
    {
        #region Ctor
        public TableauConnectionControlWPF()
        {
            // Set before InitializeComponent; this is an auto-property, so it does not need the
            // XAML children.
            ProviderType = DataProviderType.Tableau;
            InitializeComponent();
            fileTextBoxAndButton.FileUsage = FileUsage.Any;
            // Limits the picker to the TDS file type only.
            fileTextBoxAndButton.FileTypes = new FileType[]{
                FileType.TDS
            };
            fileTextBoxAndButton.FilePathChanged += fileTextBoxAndButton_FilePathChanged;
            fileTextBoxAndButton.SetWidth = 290;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Refreshes the control to display current settings from a database info
        /// </summary>
        private void RefreshView()
        {
            // Raised before the FilePath assignment so the FilePathChanged handler ignores this
            // programmatic update.
            _IsChangingProgrammatically = true;
            if (DbInfo != null)
                fileTextBoxAndButton.FilePath = DbInfo.FilePathResolved;
            else
                fileTextBoxAndButton.FilePath = new FilePath();
            _IsChangingProgrammatically = false;
        }

        /// <summary>
        /// Handles changes in FilePath property of File text box and button
        /// </summary>
        private void fileTextBoxAndButton_FilePathChanged(object? sender, EventArgs e)
        {
            if (_IsChangingProgrammatically) { return; }

            // Stores the whole FilePath object, not a UNC string as the SQLite and SQL CE controls
            // do. Nothing is stored while DbInfo is null.
            if (_DbInfo != null)
                _DbInfo.FilePathResolved = fileTextBoxAndButton.FilePath;
            RaiseDatabaseInfoChangedEvent(_DbInfo != null);
        }

        /// <summary>
        /// Raises the DatabaseInfoChanged event to tell the main form that something changed in this control.
        /// </summary>
        private void RaiseDatabaseInfoChangedEvent(bool isInfoValid)
        {
            // Unlike the other controls, the event args are built even when there is no
            // subscriber.
            DatabaseInfoEventArgs DbChangedEventArgs = new DatabaseInfoEventArgs(isInfoValid)
            {
                DataBaseInfo = _DbInfo
            };            

            DatabaseSelected?.Invoke(DbChangedEventArgs);            
        }


        private void RaiseDatabaseSelected()
        {
            // Sends empty event args that carry no DatabaseInfo.
            DatabaseSelected?.Invoke(new DatabaseInfoEventArgs());
        }

        private void RaiseDatabaseModified()
        {
            DatabaseModified?.Invoke(new DatabaseInfoEventArgs());
        }

        /// <summary>
        /// Localizes the strings in control
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

        }

        #endregion

        public Core.DatabaseInfo DbInfo
        {
            get { return  _DbInfo; }
            set
            {
                _DbInfo = value;
                // Assigning null is allowed; RefreshView then shows an empty FilePath.
                RefreshView();
            }
        }

        /// <summary>
        /// Gets or sets the provider type.
        /// </summary>
        public DataProviderType ProviderType { get; set; }

        /// <inheritdoc />
        public bool ShowAdditionalInfo { get; set; }

        /// <inheritdoc />
        public bool AskForDatabaseName { get; set; }

        /// <inheritdoc />
        public bool ShowSchema { get; set; }

        /// <inheritdoc />
        public IProvidesFileContext FileContextProvider { get; set; }

        private Core.DatabaseInfo? _DbInfo;
        private bool _IsChangingProgrammatically;

        /// <summary>
        /// Raised when database is selected
        /// </summary>
        public event Selmerel.UserInterface.ConnectionControlEventHandler? DatabaseSelected;

        /// <summary>
        /// Raised when database information is modified
        /// </summary>
        public event Selmerel.UserInterface.ConnectionControlEventHandler? DatabaseModified;
    }
}
