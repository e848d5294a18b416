/*
 * A WPF control for OLE DB connections that reuses an embedded ODBC connection control in
 * connection-string-only mode. Every property reads and writes straight through to that inner
 * control.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls
{
    public partial class OleDbConnectionControlWPF : BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl
    {

        public OleDbConnectionControlWPF()
        {
            InitializeComponent();

            // The chained assignment goes through this control's forwarding ProviderType, so the
            // inner control's ProviderType is set to Oledb.
            this.odbcConnectionControl.ProviderType = ProviderType = DataProviderType.Oledb;
            // With this flag the inner control's toolbar gets no DSN or driver attribute commands,
            // and RefreshView switches any assigned DbInfo to connection-string mode.
            this.odbcConnectionControl.ShowOnlyConnectionString = true;
        }

        /// <summary>
        /// Assigning here triggers the inner control's RefreshView, so the shown fields follow the
        /// new object.
        /// </summary>
        public DatabaseInfo DbInfo { get => odbcConnectionControl.DbInfo; set => odbcConnectionControl.DbInfo = value; }
        public IProvidesFileContext FileContextProvider { get => odbcConnectionControl.FileContextProvider; set => odbcConnectionControl.FileContextProvider = value; }
        public DataProviderType ProviderType { get => odbcConnectionControl.ProviderType; set => odbcConnectionControl.ProviderType = value; }
        public bool ShowAdditionalInfo { get => odbcConnectionControl.ShowAdditionalInfo; set => odbcConnectionControl.ShowAdditionalInfo = value; }
        public bool AskForDatabaseName { get => odbcConnectionControl.AskForDatabaseName; set => odbcConnectionControl.AskForDatabaseName = value; }
        public bool ShowSchema { get => odbcConnectionControl.ShowSchema; set => odbcConnectionControl.ShowSchema = value; }

        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseSelected;
        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseModified;
    }

}
