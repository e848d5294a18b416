/*
 * Connection control for DB2 that passes every IConnectionDbControl member through to the embedded
 * baseConnectionControl. DbInfo, FileContextProvider, ProviderType, ShowAdditionalInfo and
 * AskForDatabaseName are read from and written to that inner control. The two events are
 * subscribed on it directly. The database name is typed into a text box instead of being picked
 * from a list, and schema display is always off.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.UserInterface;


namespace Selmerel.WindowsControls
{
    public partial class DB2ConnectionControlWPF :BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl
    {

        /// <summary>
        /// Always false, and assigned values are ignored. ShowSchema set on a hosting control
        /// therefore has no effect for DB2.
        /// </summary>
        public virtual bool ShowSchema
        {
            get { return false;}
            set {}
        }

        public DB2ConnectionControlWPF()
        {
            InitializeComponent();
            // Defaults to DB2. An object initializer runs after the constructor, so `new
            // DB2ConnectionControlWPF { ProviderType = DataProviderType.DB2Custom }` ends up as
            // DB2Custom.
            ProviderType = DataProviderType.DB2;
            // The database combo is collapsed and the text box shown, so the user types the
            // database name.
            baseConnectionControl.comboBoxDatabase.Visibility = System.Windows.Visibility.Collapsed;
            baseConnectionControl.textBoxDatabase.Visibility = System.Windows.Visibility.Visible;
        }
        public DatabaseInfo DbInfo
        {
            get
            {
                return baseConnectionControl.DbInfo;
            }
            set
            {
                baseConnectionControl.DbInfo = value;
            }
        }
        public IProvidesFileContext FileContextProvider
        {
            get
            {
                return baseConnectionControl.FileContextProvider;
            }
            set
            {
                baseConnectionControl.FileContextProvider = value;
            }
        }


       
        /// <summary>
        /// No value is stored here. The inner control holds the provider type.
        /// </summary>
        public DataProviderType ProviderType
        {
            get
            {
                return baseConnectionControl.ProviderType;
            }
            set
            {
                baseConnectionControl.ProviderType = value;
            }
        }
        public bool ShowAdditionalInfo
        {
            get
            {
                return baseConnectionControl.ShowAdditionalInfo;
            }
            set
            {
                baseConnectionControl.ShowAdditionalInfo = value;
            }
        }



        public bool AskForDatabaseName
        {
            get
            {
                return baseConnectionControl.AskForDatabaseName;
            }
            set
            {
                baseConnectionControl.AskForDatabaseName = value;
            }
        }




        /// <summary>
        /// Handlers are attached to the inner control itself. To detach one, pass the same delegate
        /// to remove.
        /// </summary>
        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseSelected
        {
            add
            {
                baseConnectionControl.DatabaseSelected += value;
            }
            remove
            {
                baseConnectionControl.DatabaseSelected -= value;
            }
        }

        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseModified
        {
            add
            {
                baseConnectionControl.DatabaseModified += value;
            }
            remove
            {
                baseConnectionControl.DatabaseModified -= value;
            }
        }
    }
    
}
