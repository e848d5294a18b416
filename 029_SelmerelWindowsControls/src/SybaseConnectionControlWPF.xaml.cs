using Selmerel.Core;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Sybase Connection Control WPF
    /// </summary>
    public partial class SybaseConnectionControlWPF: Selmerel.UserInterface.IConnectionDbControl
    {
        #region Constructors
        
        /// <summary>
        /// Class Constructor - Initializes a new instance of the <see cref="SybaseConnectionControlWPF"/> class
        /// </summary>
        public SybaseConnectionControlWPF()
        {
            InitializeComponent();
            // Set after InitializeComponent because the setter forwards to baseConnectionControl,
            // which is created by that call.
            ProviderType = DataProviderType.Sybase;
        }

        #endregion

        #region Methods
        
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether the schema is shown.
        /// </summary>
        public bool ShowSchema
        {
            get => baseConnectionControl.ShowSchema;
            set => baseConnectionControl.ShowSchema = value;
        }

        /// <summary>
        /// Gets or sets the database info
        /// </summary>
        public DatabaseInfo DbInfo
        {
            // All state lives in the inner base control; this class only forwards to it.
            get { return baseConnectionControl.DbInfo; }
            set { baseConnectionControl.DbInfo = value; }
        }

        /// <inheritdoc />
        public IProvidesFileContext FileContextProvider
        {
            get { return baseConnectionControl.FileContextProvider; }
            set { baseConnectionControl.FileContextProvider = value; }
        }

        /// <summary>
        /// Gets or sets the provider type.
        /// </summary>
        public DataProviderType ProviderType
        {
            get { return baseConnectionControl.ProviderType; }
            set { baseConnectionControl.ProviderType = value; }
        }

        /// <inheritdoc />
        public bool ShowAdditionalInfo
        {
            get { return baseConnectionControl.ShowAdditionalInfo; }
            set { baseConnectionControl.ShowAdditionalInfo = value; }
        }

        /// <inheritdoc />
        public bool AskForDatabaseName
        {
            get { return baseConnectionControl.AskForDatabaseName; }
            set { baseConnectionControl.AskForDatabaseName = value; }
        }
        #endregion

        #region Events

        /// <summary>
        /// Raised when database is selected.
        /// </summary>
        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseSelected
        {
            // Handlers are attached straight to the inner control, so the events it raises reach
            // subscribers of this wrapper.
            add { baseConnectionControl.DatabaseSelected += value; }
            remove { baseConnectionControl.DatabaseSelected -= value; }
        }

        /// <summary>
        /// Raised when database information is modified.
        /// </summary>
        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseModified
        {
            add { baseConnectionControl.DatabaseModified += value; }
            remove { baseConnectionControl.DatabaseModified -= value; }
        }
        #endregion
    }
}
