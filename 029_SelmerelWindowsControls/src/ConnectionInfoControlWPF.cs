/*
 * Lets the user pick a data provider from a combo box and shows that provider's own connection
 * control in panelBase. Setting CurrentInstance calls RefreshView. RefreshView fills the combo
 * from the provider filter, selects a provider and builds a new sub-control through
 * SetProviderCotrol, then hands it the DatabaseInfo. When the user picks a provider, the pick is
 * checked for licence and install first. If it passes, a blank DatabaseInfo for that provider goes
 * through the same CurrentInstance path and DBInfoReplaced is raised. The
 * _ChangingProgrammatically flag keeps selections made by code from being treated as user picks.
 * Events from the sub-control are passed on as DBInfoReplaced and DBInfoModified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using Selmerel.BaseControls.Common;
using Selmerel.UserInterface;
using Selmerel.IDE;

namespace Selmerel.WindowsControls
{
    public partial class ConnectionInfoControlWPF : BaseUserControlWPF, Selmerel.UserInterface.IDatabaseInfoControl
    {
        /// <summary>
        /// True while code sets the combo's selection, so comboBoxDataProvider_SelectedIndexChanged
        /// returns early. Without it, RefreshView would re-enter itself through
        /// AssignNewDBInfoToDBConnectControl and the CurrentInstance setter.
        /// </summary>
        private bool _ChangingProgrammatically;
        /// <summary>
        /// The provider control now shown in panelBase. It is null until SetProviderCotrol first
        /// succeeds, and it is replaced by a new instance each time that method runs.
        /// </summary>
        private Selmerel.UserInterface.IConnectionDbControl _CurrentDbConnectionControl;
        private bool _AskForDatabaseName;
        /// <summary>
        /// The providers offered in the combo. The constructor fills it from
        /// Common.GetFilterForSupportedProviders before any RefreshView can run.
        /// </summary>
        protected List<DataProviderType> _DataProviderTypeFilter;
        private bool _DisableProviderTypeCombo;
        /// <summary>
        /// Starts as true, unlike the other display flags. Each new sub-control copies this value
        /// in SetProviderCotrol.
        /// </summary>
        private bool _ShowAdditonalInfo = true;
        private bool _ShowSchema;
        private DatabaseInfo _CurrentInstance;

        /// <summary>
        /// Only handed to sub-controls that derive from BaseConnectionControlWPF, and only when
        /// SetProviderCotrol builds them. A control that already exists keeps its old tester.
        /// </summary>
        public DbConnectionTesterWPF ConnectionTester { get; set; }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            labelDataProvider.Text = Localizable.Controls.ConnectionInfoControl_labelDataProvider_Text;
        }

        public int MinAutoScrollHeigth;
        public int MinAutoScrollWidth;
        public bool IsSource = true;
        /// <summary>
        /// Index of the last provider pick that passed both checks. A rejected pick goes back to
        /// this index. It stays -1 until the first accepted user pick, because selections made by
        /// RefreshView do not update it.
        /// </summary>
        private int currentIndex = -1;
        /// <summary>
        /// Width given to MinAutoScrollWidth each time a provider control is built (451).
        /// </summary>
        private readonly int ConstWidth = 451;

        private int height;
        private int width;

        public ConnectionInfoControlWPF()
        {
            InitializeComponent();
            // The filter is loaded before the SelectionChanged handler is attached, so the handler
            // always finds a list.
            _DataProviderTypeFilter = Common.GetFilterForSupportedProviders();
            comboBoxDataProvider.SelectionChanged += comboBoxDataProvider_SelectedIndexChanged;
        }

        /// <summary>
        /// Rebuilds the combo items and the provider sub-control from CurrentInstance and the
        /// filter. It runs on every CurrentInstance or DataProviderTypeFilter assignment, even when
        /// the value is unchanged.
        /// </summary>
        public void RefreshView()
        {
            comboBoxDataProvider.EnumType = typeof(DataProviderType);
            // Each value is converted to object to suit EnumFilter. The list is sorted by the
            // description shown to the user, not by enum order. For example, "MySQL" comes before
            // "Oracle" whatever their numeric values.
            comboBoxDataProvider.EnumFilter = _DataProviderTypeFilter.ConvertAll(ConvertDataProviderTypeToObject)
               .OrderBy(x => EnumProcessor.GetDescription<DataProviderType>((DataProviderType)x)).ToList();
            // With no instance, or one that IsNotSet, the panel is emptied and no control is
            // built. The combo is still repopulated, and _CurrentDbConnectionControl keeps its old
            // reference.
            if (CurrentInstance == null || CurrentInstance.IsNotSet)
            {
                panelBase.Children.Clear();
                return;
            }
            // Set before CurrentEnumValue is assigned, so the SelectionChanged handler does not
            // run licence checks or replace the instance.
            _ChangingProgrammatically = true;

            // With exactly one provider in the filter, that provider wins over the instance's own.
            // For example, filter [PostgreSql] and an instance set to SqlServer shows the
            // PostgreSql control.
            comboBoxDataProvider.CurrentEnumValue = _DataProviderTypeFilter.Count == 1 ?
                _DataProviderTypeFilter[0] : CurrentInstance.DataProvider;
            // SelectedItem is null when the value is not in the filtered list. In that case no new
            // control is built, and whatever was in _CurrentDbConnectionControl is used below.
            if (comboBoxDataProvider.SelectedItem != null)
                SetProviderCotrol((DataProviderType)comboBoxDataProvider.CurrentEnumValue);

            // The flag has to be cleared on every exit path, or later user picks would be ignored.
            if (_CurrentDbConnectionControl == null)
            {
                _ChangingProgrammatically = false;
                return;
            }
            _CurrentDbConnectionControl.FileContextProvider = FileContextProvider;
            // The sub-control gets the same DatabaseInfo object, so its edits change
            // CurrentInstance directly. The raised events carry that object.
            _CurrentDbConnectionControl.DbInfo = CurrentInstance;
            _ChangingProgrammatically = false;
        }

        /// <summary>
        /// Boxing converter used by ConvertAll in RefreshView.
        /// </summary>
        private object ConvertDataProviderTypeToObject(DataProviderType dataProviderType)
        {
            return dataProviderType;
        }

        public List<DataProviderType> DataProviderTypeFilter
        {
            get { return _DataProviderTypeFilter; }
            // Must not be null, because RefreshView calls ConvertAll on it at once. Assigning a
            // filter rebuilds the combo and the sub-control straight away.
            set
            {
                _DataProviderTypeFilter = value;
                comboBoxDataProvider.EnumType = typeof(DataProviderType);
                RefreshView();
            }
        }

        public IProvidesFileContext FileContextProvider { get; set; }

        public bool DisableProviderTypeCombo
        {
            get { return _DisableProviderTypeCombo; }
            set
            {
                _DisableProviderTypeCombo = value;
                // Only enables or disables the combo. The current selection and sub-control stay
                // as they are.
                comboBoxDataProvider.IsEnabled = !value;
            }
        }

        public bool ShowAdditionalInfo
        {
            get { return _ShowAdditonalInfo; }
            // This setter and the ShowSchema and AskForDatabaseName setters store the value and
            // pass it to the current sub-control. SetProviderCotrol copies the stored values into
            // each new control, so they can be set before or after a provider is chosen.
            set
            {
                _ShowAdditonalInfo = value;
                if (_CurrentDbConnectionControl != null)
                {
                    _CurrentDbConnectionControl.ShowAdditionalInfo = value;
                }
            }
        }

        public bool ShowSchema
        {
            get { return _ShowSchema; }
            set
            {
                _ShowSchema = value;
                if (_CurrentDbConnectionControl != null)
                {
                    _CurrentDbConnectionControl.ShowSchema = value;
                }
            }
        }

        public bool AskForDatabaseName
        {
            get { return _AskForDatabaseName; }
            set
            {
                _AskForDatabaseName = value;
                if (_CurrentDbConnectionControl != null)
                {
                    _CurrentDbConnectionControl.AskForDatabaseName = value;
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DatabaseInfo CurrentInstance
        {
            get { return _CurrentInstance; }
            // In design mode the value is stored but no sub-control is built.
            set
            {
                _CurrentInstance = value;
                if (DesignMode) return;
                RefreshView();
            }
        }

        public event EventHandler<DatabaseInfoEventArgs> DBInfoReplaced;
        public event EventHandler<DataProviderTypeEventArgs> CurrentDataProviderReplaced;
        public event EventHandler<DatabaseInfoEventArgs> DBInfoModified;

        private static DataProviderType DataProviderTypeConverter(object input)
        {
            return (DataProviderType)input;
        }

        /// <summary>
        /// Handles user picks in this order: skip the change if it was programmatic, empty or has
        /// no instance, then check the licence, then check the install, then replace the instance.
        /// A failed check puts the previous index back and returns. currentIndex is updated only
        /// after a successful replacement.
        /// </summary>
        void comboBoxDataProvider_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically || comboBoxDataProvider.SelectedIndex < 0 || CurrentInstance == null)
                return;
            CheckRTL = true;
            // The provider is looked up by its enum member name, which EnumProcessor.GetName
            // gives.
            if (JaldaLinContext.Client.DbProviders.IsProviderLicensed(EnumProcessor.GetName(typeof(DataProviderType),
                comboBoxDataProvider.CurrentEnumValue)) == false)
            {
                InfoBoxWPF.ShowValidation(Localizable.Messages.ThisDataProviderIsNotLicensed.Text);
                // The revert is done under the flag so that setting SelectedIndex does not run
                // this handler again.
                _ChangingProgrammatically = true;
                comboBoxDataProvider.SelectedIndex = currentIndex;
                _ChangingProgrammatically = false;
                return;
            }
            if (JaldaLinContext.Client.DbProviders.IsProviderInstalled(EnumProcessor.GetName(typeof(DataProviderType),
                comboBoxDataProvider.CurrentEnumValue)) == false)
            {
                InfoBoxWPF.ShowValidation(Localizable.Messages.ThisDataProviderIsNotInstalled_PleaseMakeSureThatTheDriverIsInstalledAndTryAgain.Text);
                _ChangingProgrammatically = true;
                comboBoxDataProvider.SelectedIndex = currentIndex;
                _ChangingProgrammatically = false;
                return;
            }
            // A new, empty DatabaseInfo is used, so connection details typed for the previous
            // provider are dropped.
            AssignNewDBInfoToDBConnectControl((DataProviderType)comboBoxDataProvider.CurrentEnumValue);
            currentIndex = comboBoxDataProvider.SelectedIndex;
        }

        /// <summary>
        /// Maps a provider type to a new connection control. Some providers share one control class
        /// and differ only by ProviderType. Only MSAccess, Sqlite (through its constructor),
        /// Redshift and OData receive FileContextProvider here. A provider not listed shows the
        /// UnsupportedProviderP0 message and returns before the panel is touched, so the earlier
        /// control stays on screen.
        /// </summary>
        private void SetProviderCotrol(DataProviderType dataProviderType)
        {
            width = ConstWidth;
            switch (dataProviderType)
            {
                case DataProviderType.SqlServer:
                    _CurrentDbConnectionControl = new SqlServerConnectionControlWPF();
                    break;
                case DataProviderType.Oracle:
                    _CurrentDbConnectionControl = new OracleConnectionControlWPF();
                    break;
                case DataProviderType.OracleCustom:
                    _CurrentDbConnectionControl = new OracleConnectionControlWPF { ProviderType = DataProviderType.OracleCustom };
                    break;
                case DataProviderType.OracleServiceName:
                    _CurrentDbConnectionControl = new OracleConnectionControlWPF { ProviderType = DataProviderType.OracleServiceName };
                    break;
                case DataProviderType.MSAccess:
                    _CurrentDbConnectionControl = new MSAccessConnectionControlWPF()
                    {
                        FileContextProvider = FileContextProvider
                    };
                    break;
                case DataProviderType.DB2:
                    _CurrentDbConnectionControl = new DB2ConnectionControlWPF();
                    break;
                case DataProviderType.DB2Custom:
                    _CurrentDbConnectionControl = new DB2ConnectionControlWPF { ProviderType = DataProviderType.DB2Custom };
                    break;
                case DataProviderType.Sybase:
                    _CurrentDbConnectionControl = new SybaseConnectionControlWPF();
                    break;
                case DataProviderType.MySql:
                    _CurrentDbConnectionControl = new MySqlConnectionControlWPF();
                    break;
                case DataProviderType.PostgreSql:
                    _CurrentDbConnectionControl = new PostgreSqlConnectionControlWPF();
                    break;
                case DataProviderType.ODBC:
                    _CurrentDbConnectionControl = new OdbcConnectionControlWPF();
                    break;
                case DataProviderType.Oledb:
                    _CurrentDbConnectionControl = new OleDbConnectionControlWPF();
                    break;
                case DataProviderType.OleDbCustom:
                    _CurrentDbConnectionControl = new OleDbConnectionControlWPF() { ProviderType = DataProviderType.OleDbCustom };
                    break;
                case DataProviderType.Salesforce:
                    _CurrentDbConnectionControl = new SalesforceConnectionWPF();
                    break;
                case DataProviderType.MsAccessMdbCustom:
                    _CurrentDbConnectionControl = new SalesforceConnectionWPF { ProviderType = DataProviderType.MsAccessMdbCustom };
                    break;
                case DataProviderType.SalesforceWsdl:
                    _CurrentDbConnectionControl = new SalesforceConnectionWPF { ProviderType = DataProviderType.SalesforceWsdl };
                    break;
                case DataProviderType.Netezza:
                    _CurrentDbConnectionControl = new NetezzaConnectionControlWPF();
                    break;
                case DataProviderType.Teradata:
                    _CurrentDbConnectionControl = new TeradataConnectionControlWPF();
                    break;
                case DataProviderType.DynamicsCrm:
                    _CurrentDbConnectionControl = new DynamicsCrmConnectionControlWPF();
                    break;
                case DataProviderType.SqlServerCe:
                    _CurrentDbConnectionControl = new SqlCeConnectionControlWPF() { ProviderType = DataProviderType.SqlServerCe };
                    break;
                case DataProviderType.SqlServerCe4:
                    _CurrentDbConnectionControl = new SqlCeConnectionControlWPF() { ProviderType = DataProviderType.SqlServerCe4 };
                    break;
                case DataProviderType.Sqlite:
                    _CurrentDbConnectionControl = new SqliteConnectionControlWPF(FileContextProvider)
                    {
                        ProviderType = DataProviderType.Sqlite
                    };
                    break;
                case DataProviderType.Adm:
                    _CurrentDbConnectionControl = new SelmerelDataModelConnectionControlWPF()
                    {
                        ProviderType = DataProviderType.Adm
                    };
                    break;
                case DataProviderType.SAP:
                    _CurrentDbConnectionControl = new SapConnectionControlWPF()
                    {
                        ProviderType = DataProviderType.SAP
                    };
                    break;
                case DataProviderType.Tableau:
                    _CurrentDbConnectionControl = new TableauConnectionControlWPF()
                    {
                        ProviderType = DataProviderType.Tableau
                    };
                    break;
                case DataProviderType.Redshift:
                    _CurrentDbConnectionControl = new RedshiftConnectionControlWPF()
                    {
                        ProviderType = DataProviderType.Redshift,
                        FileContextProvider = FileContextProvider,
                    };
                    break;
                case DataProviderType.SapHana:
                    _CurrentDbConnectionControl = new SapHanaConnectionControlWPF();
                    break;
                case DataProviderType.SapSqlAnywhere:
                    _CurrentDbConnectionControl = new SQLAnywhereConnectionControlWPF();
                    break;
                case DataProviderType.MariaDb:
                    _CurrentDbConnectionControl = new MariaDbConnectionControlWPF();
                    break;
                case DataProviderType.OData:
                    _CurrentDbConnectionControl = new ODataConnectionControlWPF()
                    {
                        ProviderType = DataProviderType.OData,
                        FileContextProvider = FileContextProvider
                    };
                    break;
                case DataProviderType.Snowflake:
                    _CurrentDbConnectionControl = new SnowflakeConnectionControlWPF();
                    break;
                case DataProviderType.Vertica:
                    _CurrentDbConnectionControl = new VerticaConnectionControlWPF();
                    break;
                case DataProviderType.AmazonAuroraMySql:
                    _CurrentDbConnectionControl = new AuroraMySqlConnectionControlWPF();
                    break;
                case DataProviderType.AmazonAuroraPostgreSql:
                    _CurrentDbConnectionControl = new AuroraPostgreSqlConnectionControlWPF();
                    break;
                case DataProviderType.AzureSql:
                    _CurrentDbConnectionControl = new AzureSqlConnectionControlWPF();
                    break;
                case DataProviderType.AzureSynapse:
                    _CurrentDbConnectionControl = new AzureSynapseConnectionControlWPF();
                    break;
                case DataProviderType.GoogleBigQuery:
                    _CurrentDbConnectionControl = new GoogleBigQueryConnectionControlWPF();
                    break;
                default:
                    InfoBoxWPF.ShowValidation(String.Format(Localizable.Messages.UnsupportedProviderP0.Text, dataProviderType));
                    return;
            }
            if (_CurrentDbConnectionControl != null)
            {
                // DatabaseSelected and DatabaseModified on the new control are forwarded as
                // DBInfoReplaced and DBInfoModified.
                _CurrentDbConnectionControl.DatabaseSelected += _CurrentDbConnectionControl_DatabaseSelected;
                _CurrentDbConnectionControl.DatabaseModified += _CurrentDbConnectionControl_DatabaseModified;
            }
            MinAutoScrollWidth = width;
            // The stored flags are copied so the new control matches the settings already made on
            // this control.
            _CurrentDbConnectionControl.AskForDatabaseName = AskForDatabaseName;
            _CurrentDbConnectionControl.ShowSchema = ShowSchema;
            _CurrentDbConnectionControl.ShowAdditionalInfo = ShowAdditionalInfo;
            if (_CurrentDbConnectionControl is BaseConnectionControlWPF control)
            {
                control.ConnectionTester = ConnectionTester;
            }
            // The panel is cleared first, so it holds exactly one provider control at a time.
            this.panelBase.Children.Clear();
            panelBase.Children.Add((_CurrentDbConnectionControl as UserControl));
        }

        private void _CurrentDbConnectionControl_DatabaseSelected(EventArgs args)
        {
            RaiseDBInfoReplaced();
        }

        private void _CurrentDbConnectionControl_DatabaseModified(EventArgs args)
        {
            RaiseDBInfoModified();
        }

        private void buttonAuthInfo_Click(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
                return;
        }

        /// <summary>
        /// CurrentInstance is assigned first, which rebuilds the sub-control through RefreshView.
        /// The event is raised after that, so listeners get the new info with its control already
        /// in place.
        /// </summary>
        private void AssignNewDBInfoToDBConnectControl(DataProviderType daaProviderType)
        {
            var dbInfo = new DatabaseInfo { DataProvider = daaProviderType };
            CurrentInstance = dbInfo;
            RaiseDBInfoReplaced();
        }

        /// <summary>
        /// Sends whatever CurrentInstance holds at the moment of raising. Nothing happens when no
        /// handler is attached.
        /// </summary>
        private void RaiseDBInfoReplaced()
        {
            if (DBInfoReplaced != null)
            {
                var eventArgs = new DatabaseInfoEventArgs { DataBaseInfo = CurrentInstance };
                DBInfoReplaced(this, eventArgs);
            }
        }

        private void RaiseDBInfoModified()
        {
            if (DBInfoModified != null)
            {
                var eventArgs = new DatabaseInfoEventArgs { DataBaseInfo = CurrentInstance };
                DBInfoModified(this, eventArgs);
            }
        }

        /// <summary>
        /// Reads the provider from the combo's current value when raising.
        /// </summary>
        private void RaiseCurrentDataRpoviderTypeReplaced()
        {
            if (CurrentDataProviderReplaced != null)
                CurrentDataProviderReplaced(this, new DataProviderTypeEventArgs((DataProviderType)comboBoxDataProvider.CurrentEnumValue));
        }
    }
}
