/*
 * Wraps a REST connection combo box (RestConnections) with an optional API name text box, a base
 * URL label and two error labels. The combo box drives this control through two callbacks. A
 * selection change is forwarded to OnApiConnectionChanged and clears the connection error, and a
 * refresh request redraws the URL label from the designer context. DesignerContext and
 * ApiSharedConnection pass their values through and also make the combo box refill or reselect. A
 * connection name set while the list is still empty is cleared, so the context should be given
 * first.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.Controls
{
    public partial class ApiSharedConnectionListControlWPF
    {
        public delegate void ApiConnectionChanged(string apiName);

        /// <summary>
        /// This is a public delegate field, not an event. It receives the connection name picked in
        /// the combo box, which is empty when a stored name was not found among the items.
        /// </summary>
        public ApiConnectionChanged OnApiConnectionChanged;

        public ApiSharedConnectionListControlWPF()
        {
            InitializeComponent();
            RestConnections.OnRefreshLabelUrl += ComboBoxSharedApiConnection_OnRefreshLabelUrl;
            RestConnections.OnApiSelectedConnectionChanged += RestConnections_OnApiSelectedConnectionChanged;
        }

        private string _ApiName;

        public string ApiName
        {
            get { return _ApiName; }
            set
            {
                _ApiName = value;
                // A null or empty name leaves the visibility of the text box and its label
                // untouched; only a real name reveals them.
                if (!string.IsNullOrEmpty(_ApiName))
                    SetApiName();
            }
        }

        public Selmerel.Transfer.DesignerContext DesignerContext
        {
            get { return RestConnections.DesignerContext; }
            set
            {
                RestConnections.DesignerContext = value;
                RestConnections.FillApiConnectionsListFromContext();
            }
        }

        public string ApiSharedConnection
        {
            get { return RestConnections.ApiSharedConnection; }
            set
            {
                RestConnections.ApiSharedConnection = value;
                RestConnections.SetSharedConnectionValue();
            }
        }

        private void RefreshUrlLabel()
        {
            if (string.IsNullOrEmpty(ApiSharedConnection) || DesignerContext == null)
            {
                LabelBaseUrl.Content = string.Empty;
                return;
            }

            var conn = DesignerContext?.DocumentContext?.RestApiConnections
                       [ApiSharedConnection];
            // Base URLs longer than 65 characters are cut for display. For example, an
            // 80-character URL shows its first 65 characters plus "...", 68 characters in all,
            // while the tooltip always carries the full URL.
            if (conn?.ApiConnectInfo?.BaseUrl?.Length > 65)
            {
                LabelBaseUrl.Content = conn?.ApiConnectInfo?.BaseUrl
                                            .Substring(0, 65) + "...";
            }
            else
            {
                LabelBaseUrl.Content = conn?.ApiConnectInfo?.BaseUrl;
            }

            LabelBaseUrl.ToolTip = conn?.ApiConnectInfo?.BaseUrl;
        }

        private void SetApiName()
        {
            TextBoxApiName.Text = _ApiName;
            TextBoxApiName.Visibility = Visibility.Visible;
            LabelApiName.Visibility = Visibility.Visible;
        }

        private void RestConnections_OnApiSelectedConnectionChanged(string apiName)
        {
            OnApiConnectionChanged?.Invoke(apiName);
            RestConnectionsError.Visibility = Visibility.Collapsed;
            RestConnectionsError.Content = string.Empty;
        }

        private void ComboBoxSharedApiConnection_OnRefreshLabelUrl()
        {
            RefreshUrlLabel();
        }

        private void textBoxApiName_TextChanged(object sender,
                                                TextChangedEventArgs e)
        {
            // Typing updates the backing field directly, without going through SetApiName. The
            // error label hides only once the text contains a non-whitespace character.
            _ApiName = TextBoxApiName.Text;
            if (!string.IsNullOrWhiteSpace(_ApiName))
            {
                TextBoxApiError.Visibility = Visibility.Collapsed;
                TextBoxApiError.Content = string.Empty;
            }
        }

        public void SetApiNameError(string message)
        {
            TextBoxApiError.Content = message;
            TextBoxApiError.Visibility = Visibility.Visible;
        }

        public void SetConnectionError(string message)
        {
            RestConnectionsError.Content = message;
            RestConnectionsError.Visibility = Visibility.Visible;
        }
    }
}
