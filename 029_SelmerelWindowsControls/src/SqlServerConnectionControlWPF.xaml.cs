using Selmerel.Core;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Sql Server Connection Control WPF
    /// </summary>
    public partial class SqlServerConnectionControlWPF: Selmerel.UserInterface.IConnectionDbControl
    {
        #region Constructors
        
        /// <summary>
        /// Class Constructor - Initializes a new instance of the <see cref="SqlServerConnectionControlWPF"/> class
        /// </summary>
        public SqlServerConnectionControlWPF()
        {
            // InitializeComponent must run first, because baseConnectionControl does not exist
            // until then.
            InitializeComponent();
            baseConnectionControl.ProviderType = DataProviderType.SqlServer;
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
            // Handlers are attached straight to the inner control, so the sender they see is that
            // control's event data, not this wrapper.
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
