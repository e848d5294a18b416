/*
 * Connection control for OData sources that edits a DatabaseInfo in place: server, service URI,
 * timeout and API authentication. Assigning DbInfo loads every control through RefreshView. After
 * that, each control's change handler writes straight back to that same object. The handlers skip
 * writing while _Refreshing is set, so loading does not echo values back. The control also exposes
 * the IConnectionDbControl settings and events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.BaseControls;
using Selmerel.UserInterface;
using IconManager = Selmerel.WindowsControls.IconManager;

namespace Selmerel.WindowsControls
{
    public partial class ODataConnectionControlWPF : BaseUserControlWPF,Selmerel.UserInterface.IConnectionDbControl
    {
        private DatabaseInfo _DbInfo;
        /// <summary>
        /// True only during RefreshView. The change handlers that write to DbInfo return early
        /// while it is set.
        /// </summary>
        private bool _Refreshing;

        public ODataConnectionControlWPF()
        {
            InitializeComponent();
            ProviderType = DataProviderType.OData;
            textboxServer.TextChanged += TextboxUrl_TextChanged;
            textBoxServiceUri.TextChanged += TextBoxServiceUri_TextChanged;
            this.numericUpDownTimeout.ValueChanged += NumericUpDownTimeout_ValueChanged;
SetAuthControl();
        }


        private void SetAuthControl()
        {
            apiSecurityControl.OnSecuritySchemeChanged += apiSecurityControl_OnSecuritySchemeChanged;
            apiSecurityControl.OnAuthListChanged += ApiSecurityControl_OnAuthListChanged;
        }

        private void ApiSecurityControl_OnAuthListChanged(OAuthTokenParam authList)
        {
            if (_Refreshing)
            {
                return;
            }
            // Stores the new auth list on DbInfo, unless RefreshView is currently filling the
            // combo.
            DbInfo.ApiAuth = authList;
        }

        private void apiSecurityControl_OnSecuritySchemeChanged()
        {
            // Resizes the group box to the current security panel's height plus 40; for example, a
            // 200-high panel gives 240. Unlike the other handlers, this one also runs during a
            // refresh.
            groupBox2.Height = apiSecurityControl.GetApiSecurityObject().Height+40;
        }

        private void NumericUpDownTimeout_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            // Value is nullable; an empty box keeps the previous timeout.
            DbInfo.ConnectionTimeOut =(int) (numericUpDownTimeout.Value ?? DbInfo.ConnectionTimeOut);
        }

        private void TextboxUrl_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            DbInfo.Server = textboxServer.Text;
        }
        private void TextBoxServiceUri_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            DbInfo.ServiceName = textBoxServiceUri.Text;
        }


        private void RefreshView()
        {
            _Refreshing = true;
            textboxServer.Text = DbInfo.Server;
            textBoxServiceUri.Text = DbInfo.ServiceName;
            numericUpDownTimeout.Value = DbInfo.ConnectionTimeOut;
            // Any OnAuthListChanged raised while the combo is filled is ignored, because
            // _Refreshing is still true here.
            apiSecurityControl.FillCombo(apiSecurityControl.GetCustomRestApiSecurities(),DbInfo.ApiAuth);
            _Refreshing = false;
        }

        

        public DatabaseInfo DbInfo
        {
            get => _DbInfo; 
            set
            {
                // The value must not be null, because RefreshView reads its fields straight away.
                _DbInfo = value;
                RefreshView();
            }
        }

        public DataProviderType ProviderType { get; set; }
        public bool ShowAdditionalInfo { get; set; }
        public bool AskForDatabaseName { get; set; }
        public bool ShowSchema { get; set; }
        public IProvidesFileContext FileContextProvider { get; set; }

        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseSelected;
        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseModified;

        /// <summary>
        /// Raises the event with fresh, empty event args. With no subscriber, nothing is called.
        /// </summary>
        private void RaiseDatabaseSelected()
        {
            DatabaseSelected?.Invoke(new DatabaseInfoEventArgs());
        }

    

        private void RaiseDatabaseModified()
        {
            DatabaseModified?.Invoke(new DatabaseInfoEventArgs());
        }
    }
}
