/*
 * Edits an FtpConnectInfo. Assigning Connection copies its URL, credentials, port and protocol
 * into the controls and rebuilds a protocol-specific details panel. Each control's change handler
 * then writes the user's edits back into that same object. A shared _Suspended flag is raised
 * while code fills the controls, so those programmatic changes are not written back, and the
 * handlers expect Connection to be set before the user edits. The recent combo is filled from the
 * host's most-recently-used list stored under MruTagName, with each entry deserialized from XML,
 * and picking one replaces Connection; changing the protocol also resets the port to that
 * protocol's default.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.BaseControls
{
    /// <summary>
    /// Interaction logic for FtpConnectionControlWPF.xaml
    /// </summary>
    public partial class FtpConnectionControlWPF : BaseUserControlWPF
    {
        private FtpConnectInfo _Connection;
        private bool _Suspended;
        /// <summary>
        /// Key for the recent list; it defaults to the type's short name, "FtpConnectInfo", until
        /// MruTagName is set.
        /// </summary>
        private string _MruTagName = typeof(FtpConnectInfo).Name;

        public FtpConnectionControlWPF()
        {
            InitializeComponent();

            // Combos are filled before the handlers are attached, so filling them triggers no
            // write-back.
            FillCombos();
            AssignEventHandlers();
        }

        private void AssignEventHandlers()
        {
            textBoxUrl.TextChanged += textBoxUrl_TextChanged;
            textBoxLoginName.TextChanged += textBoxLoginName_TextChanged;
            textBoxPassword.PasswordChanged += textBoxPassword_TextChanged;
            textBoxPort.TextChanged += textBoxPort_TextChanged;
            comboBoxProtocol.SelectionChanged += ComboBoxProtocol_SelectionChanged;
            comboBoxRecent.SelectionChanged += ComboBoxRecent_SelectionChanged;
        }

        private void ComboBoxRecent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(_Suspended) return;

            // A null selection, or any item that is not an FtpConnectInfo, is ignored.
            if(comboBoxRecent.SelectedItem is FtpConnectInfo connection)
            {
                // The list's own instance becomes Connection, so later edits change that object.
                Connection = connection;
            }
        }

        private void ComboBoxProtocol_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(_Suspended) return;

            var value = comboBoxProtocol.GetEnumFromCombo(typeof(FtpProtocol));

            if(value != null)
            {
                Connection.Protocol = (FtpProtocol)value;
                // This text change is not suspended, so textBoxPort_TextChanged runs and stores
                // the same default in Connection.Port.
                textBoxPort.Text    = Connection.Details.GetDefaultPort().ToString();
            }

            // Rebuilt even when no protocol could be read, so the panel follows the current
            // Connection.Protocol.
            RefreshProtolDetails();
        }

        public FtpConnectInfo Connection
        {
            get => _Connection;
            set
            {
                _Connection = value;
                
                // Assigning null stores it but leaves the controls showing the previous
                // connection.
                if(value != null) RefreshView();
            }
        }

        /// <summary>
        ///     Gets or sets the most-recently-used "file" name. To be used as a unique key to retrieve
        ///     the list of servers used by the host application. 
        /// </summary>
        public string MruTagName
        {
            get => _MruTagName;
            set
            {
                _MruTagName = value;
                // The list is reloaded at once under the new key.
                FillRecentCombo();
            }
        }

        /// <summary>
        ///     Gets or sets the external port number that is used to establish a
        ///     connection to the target computer or service.
        /// </summary>
        public int DefaultPortNumber { get; set; }

        private void FillRecentCombo()
        {
            // Clearing and adding items can raise SelectionChanged; the flag keeps that from
            // replacing Connection.
            _Suspended = true;

            comboBoxRecent.Items.Clear();

            foreach(MruItem info in JaldaLinContext.Client.UserContext.GetListForDisplay(MruTagName))
            {
                try
                {
                    // Each MRU entry's Name holds a serialized FtpConnectInfo; entries that fail
                    // to deserialize are skipped and the rest still load.
                    var connection = (FtpConnectInfo)XmlConverter.XmlToClassObject(info.Name, typeof(FtpConnectInfo));
                    comboBoxRecent.Items.Add(connection);
                }
                catch
                {
                    //not important what kind of error it is
                }
            }

            _Suspended = false;
        }

        private void textBoxUrl_TextChanged(object sender, EventArgs e)
        {
            if(_Suspended) return;
            Connection.Url = textBoxUrl.Text;
        }

        private void textBoxPort_TextChanged(object sender, EventArgs e)
        {
            if(_Suspended) return;

            var port = Connection.Port;
            // Unparsable text leaves Port unchanged: typing "21a" keeps the last valid value, say
            // 21, while "2121" stores 2121.
            if(int.TryParse(textBoxPort.Text, out port))
            {
                Connection.Port = port;
            }
        }

        private void textBoxPassword_TextChanged(object sender, EventArgs e)
        {
            if(_Suspended) return;
            // The password is kept in both the connection and its Authentication object;
            // RefreshView reads back only Connection.Password.
            Connection.Password.Value       = textBoxPassword.Password;
            Connection.Authentication.Password.Value = textBoxPassword.Password;
        }

        private void textBoxLoginName_TextChanged(object sender, EventArgs e)
        {
            if(_Suspended) return;
            // The user name is kept in both places; RefreshView reads back only
            // Connection.UserName.
            Connection.UserName.Value       = textBoxLoginName.Text;
            Connection.Authentication.UserName.Value = textBoxLoginName.Text;
        }

        /// <summary>
        /// Hides the recent list, the protocol selector, label1 and label2; the protocol stored in
        /// Connection is left as it is.
        /// </summary>
        public void SetupUIForCloudConnection()
        {
            comboBoxRecent.Visibility = Visibility.Collapsed;
            label1.Visibility = Visibility.Collapsed;
            label2.Visibility = Visibility.Collapsed;
            comboBoxProtocol.Visibility = Visibility.Collapsed;
        }

        private void FillCombos()
        {
            FillRecentCombo();
            FillProtocolCombo();
        }


        private void FillProtocolCombo()
        {
            comboBoxProtocol.FillComboWithType(typeof(FtpProtocol));
        }

        private void RefreshView()
        {
            try
            {
                // While suspended, setting the fields and the protocol combo writes nothing back,
                // and the protocol handler does not overwrite the port with the default.
                _Suspended = true;

                textBoxUrl.Text       = Connection.Url;
                textBoxLoginName.Text = Connection.UserName.Value;
                textBoxPassword.Password    = Connection.Password.Value;

                SetConnectionPort();

                comboBoxProtocol.SetComboValue(typeof(FtpProtocol), Connection.Protocol);

                // Called directly because the suppressed protocol handler does not rebuild the
                // panel here.
                RefreshProtolDetails();
            }
            finally
            {
                // The finally block clears the flag even if reading the connection throws, so
                // later edits are not ignored.
                _Suspended = false;
            }
        }

        /// <summary>
        /// For Sftp and Ftp an unset stored port is replaced with 22 or 21; for Sftp the FTP
        /// default 21 that a new connection carries counts as unset. Other protocols
        /// leave both Connection.Port and the port box unchanged.
        /// </summary>
        private void SetConnectionPort()
        {
            if(Connection.Protocol.ToString() == FtpProtocol.Sftp.ToString())
            {
                // For example, a new Sftp connection with Port 21 becomes 22, while 2222 is kept.
                if(Connection.Port <= 0 || Connection.Port == 21) Connection.Port = 22;
                textBoxPort.Text = Connection.Port.ToString();
            }
            else if(Connection.Protocol.ToString() == FtpProtocol.Ftp.ToString())
            {
                if(Connection.Port <= 0) Connection.Port = 21;
                textBoxPort.Text = Connection.Port.ToString();
            }
        }

        private void RefreshProtolDetails()
        {
            // A fresh details control is created on every refresh; protocols without a case leave
            // the panel empty.
            panelProtoDetailsPanel.Children.Clear();

            FtpProtocolDetailsBaseWPF protoDetails = null;

            // Ftp uses the FTPS details control and Http the plain base details control.
            switch(Connection.Protocol)
            {
                case FtpProtocol.Ftp:
                    protoDetails = new FtpsProtocolDetailsControlWPF();
                    break;
                case FtpProtocol.Sftp:
                    protoDetails = new SftpProtocolDetailsControlWPF();
                    break;
                case FtpProtocol.Http:
                    protoDetails = new FtpProtocolDetailsControlBaseWPF();
                    break;
                case FtpProtocol.Hdfs:
                    protoDetails = new HdfsProtocolDetailsControlWPF();
                    break;
            }

            if(protoDetails != null)
            {
                // Assigning Details makes the child fill its own fields; its edits then go into
                // the object returned by Connection.Details.
                protoDetails.Details = Connection.Details;
                panelProtoDetailsPanel.Children.Add(protoDetails);
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            // Protocols other than Ftp and Sftp leave groupBox1's header unchanged.
            if(Connection.Protocol.ToString() == "Ftp")
            {
                // FTP.
                groupBox1.Header = Localizable.Controls.FtpConnectionControl_groupBox1_Text;
            }
            else if(Connection.Protocol.ToString() == "Sftp")
            {
                // SFTP.
                groupBox1.Header = Localizable.Controls.FtpConnectionControl_groupBox1_Text_SFTP;
            }

            labelPort.Content          = Localizable.Controls.FtpConnectionControl_labelPort_Text;
            labelPassword.Content      = Localizable.Controls.FtpConnectionControl_labelPassword_Text;
            labelLoginName.Content     = Localizable.Controls.FtpConnectionControl_labelLoginName_Text;
            labelURL.Content           = Localizable.Controls.FtpConnectionControl_labelURL_Text;
            label1.Content             = Localizable.Controls.FtpConnectionControl_label1_Text;
            label2.Content             = Localizable.Controls.FtpConnectionControl_label2_Text;
        }
    }
}
