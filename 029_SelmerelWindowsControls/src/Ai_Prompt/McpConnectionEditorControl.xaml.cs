/*
 * Edits the host, port, path and authentication of the MCP connection held by the current dataflow
 * action, and can test that connection against the server. RefreshView takes the McpConnectInfo
 * from Action and fills the text boxes and the security control while _modifiedByRefresh is
 * raised, so the change handlers, which write straight back into _mcpConnectInfo, ignore the
 * echoes of that refresh. The text and scheme-change handlers do nothing until RefreshView has
 * supplied a connection. The test button validates the fields, turns the auth info into an options
 * map whose "header."-prefixed entries become HTTP headers, opens an SSE client, reports the
 * server's name, version and tool count, and disposes the client.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;
using Selmerel.BaseControls;
using ModelContextProtocol;

namespace Selmerel.WindowsControls.Ai_Prompt
{
    /// <summary>
    /// Interaction logic for McpConnectionEditorControl.xaml
    /// </summary>
    public partial class McpConnectionEditorControl : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Connection settings of the current action, edited in place by the change handlers; null
        /// until RefreshView runs.
        /// </summary>
        private McpConnectInfo _mcpConnectInfo;
        /// <summary>
        /// True while the control itself writes into the text boxes or the security control, so the
        /// change events this raises are not taken as user edits.
        /// </summary>
        private bool _modifiedByRefresh;

        public McpConnectInfo McpConnectInfo => _mcpConnectInfo;

        public McpConnectionEditorControl()
        {
            InitializeComponent();
            // Fills the security combo once, so choices exist before any action is loaded.
            SetAuthControl();
        }

        /// <summary>
        /// Subscribes to scheme changes, then fills the combo with the flag raised so the change
        /// caused by filling is ignored.
        /// </summary>
        private void SetAuthControl()
        {
            _modifiedByRefresh = true;
            apiSecurityControl.OnSecuritySchemeChanged += ApiSecurityControl_OnSecuritySchemeChanged;
            apiSecurityControl.FillCombo(apiSecurityControl.GetCustomRestApiSecurities(), null);
            _modifiedByRefresh = false;
        }

        /// <summary>
        /// On a user's scheme change, stores the newly built auth info and sizes the group box to
        /// the scheme panel plus 40 units, e.g. a 160-high panel gives a 200-high box.
        /// </summary>
        private void ApiSecurityControl_OnSecuritySchemeChanged()
        {
            if (_modifiedByRefresh || _mcpConnectInfo == null)
                return;

            _mcpConnectInfo.AuthenticationInfo = apiSecurityControl.SaveAuthInfo();
            groupBoxAuthentication.Height = apiSecurityControl.GetApiSecurityObject().Height + 40;
        }

        protected override void RefreshView()
        {
            base.RefreshView();

            // The explicit cast requires Action to be a DataflowItemDataSharedMcpConnection; any
            // other item throws here.
            _mcpConnectInfo = ((DataflowItemDataSharedMcpConnection)Action).McpConnectInfo;

            // Raised before the fields are filled so the TextChanged and scheme-change handlers
            // skip these programmatic edits.
            _modifiedByRefresh = true;

            textBoxHostName.Text = _mcpConnectInfo.HostName;
            textBoxPort.Text = _mcpConnectInfo.Port.ToString();
            textBoxPath.Text = _mcpConnectInfo.Path;

            // Load authentication info
            if (_mcpConnectInfo.AuthenticationInfo is not null)
            {
                // Restores the stored scheme and its values into the security control.
                apiSecurityControl.SetAuthInfo(_mcpConnectInfo.AuthenticationInfo, true);
            }
            else
            {
                // Without stored auth info the combo is refilled the same way as in the
                // constructor.
                apiSecurityControl.FillCombo(apiSecurityControl.GetCustomRestApiSecurities(), null);
            }

            // Lowered only after every field is set, so later typing writes through to the
            // connection.
            _modifiedByRefresh = false;
        }

        private void textBoxHostName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_modifiedByRefresh || _mcpConnectInfo == null)
                return;

            // Copies the host name on each keystroke; an empty name is stored and only rejected
            // when the connection is tested.
            _mcpConnectInfo.HostName = textBoxHostName.Text;
        }

        private void textBoxPort_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_modifiedByRefresh || _mcpConnectInfo == null)
                return;

            // Only text that parses as an int updates the port; e.g. "80a" leaves the previous
            // port in place, so the box can differ from the stored value.
            if (int.TryParse(textBoxPort.Text, out var port))
            {
                _mcpConnectInfo.Port = port;
            }
        }

        private void textBoxPath_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_modifiedByRefresh || _mcpConnectInfo == null)
                return;

            // Copies the path as typed, with no checks.
            _mcpConnectInfo.Path = textBoxPath.Text;
        }

        /// <summary>
        /// Validates, saves the current auth info, builds an SSE transport and connects; an
        /// exception in any of these steps is shown as a "Connection failed" message, and the
        /// button is restored in each case.
        /// </summary>
        private async void ButtonTestConnection_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A failed check returns here with its own message; the outer finally still resets
                // the button.
                if (!VerifyCredentials())
                    return;

                buttonTestConnection.IsEnabled = false;
                buttonTestConnection.Content = "Testing...";

                // Saves what the security control currently shows, so the headers built below
                // match the screen.
                _mcpConnectInfo.AuthenticationInfo = apiSecurityControl.SaveAuthInfo();

                // Test connection by attempting to get server capabilities
                var fullUri = _mcpConnectInfo.FullUri.ToString();

                // The connection uses the SSE transport with the full URI; "header." options
                // become HTTP headers.
                var options = CreateTransportOptionsWithAuthentication(_mcpConnectInfo.AuthenticationInfo);
                // The timeout comes from the fixed "connectionTimeout" entry (30 seconds); only
                // "header." keys are passed, with the prefix stripped, so "header.Authorization"
                // becomes the Authorization header.
                var config = new ModelContextProtocol.Client.SseClientTransport(new ModelContextProtocol.Client.SseClientTransportOptions
                {
                    Name = "MCP Server " + _mcpConnectInfo.HostName,
                    Endpoint = new Uri(fullUri),
                    ConnectionTimeout = TimeSpan.FromSeconds(int.Parse(options["connectionTimeout"])),
                    AdditionalHeaders = options.Where(o => o.Key.StartsWith("header.", StringComparison.Ordinal))
                        .ToDictionary(o => o.Key.Substring("header.".Length), o => o.Value)
                });

                // Declared outside the inner try so its finally can dispose a client that was
                // created even if reading its info then throws.
                ModelContextProtocol.Client.IMcpClient client = null;
                try
                {
                    client = await ModelContextProtocol.Client.McpClientFactory.CreateAsync(config);
                    var capabilities = client.ServerCapabilities;
                    var serverName = client.ServerInfo?.Name ?? "Unknown";
                    var serverVersion = client.ServerInfo?.Version ?? "Unknown";
                    // A server that reports no tool collection is shown as having 0 tools.
                    var toolCount = capabilities.Tools?.ToolCollection?.Count ?? 0;

                    InfoBoxWPF.Show($"Connection successful!\n\n" +
                                   $"Server: {serverName}\n" +
                                   $"Version: {serverVersion}\n" +
                                   $"Available Tools: {toolCount}");
                }
                finally
                {
                    if (client is not null)
                    {
                        await client.DisposeAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from building the URI or connecting lands here, and only its
                // message is shown.
                InfoBoxWPF.ShowMessage($"Connection failed: {ex.Message}", "Test Connection Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // Runs after success, failure and the early validation return alike.
                buttonTestConnection.IsEnabled = true;
                buttonTestConnection.Content = "Test Connection";
            }
        }

        /// <summary>
        /// Builds a string map of transport options: three fixed entries, then at most one header
        /// derived from the auth scheme, keyed with a "header." prefix that the caller strips.
        /// </summary>
        private Dictionary<string, string> CreateTransportOptionsWithAuthentication(Core.RestApi.OAuthTokenParam authInfo)
        {
            var options = new Dictionary<string, string>
            {
                ["connectionTimeout"] = "30",
                ["maxReconnectAttempts"] = "3",
                ["reconnectDelay"] = "5"
            };

            // Null or NoAuth info returns just the three fixed entries.
            if (authInfo is null || authInfo.ApiSecuritySchemeType == Core.ApiSecuritySchemeType.NoAuth)
                return options;

            switch (authInfo.ApiSecuritySchemeType)
            {
                case Core.ApiSecuritySchemeType.OAuth2:
                case Core.ApiSecuritySchemeType.BearerToken:
                    // OAuth2 and bearer tokens share one form: with an access token present,
                    // Authorization is "Bearer " plus its value; without one no header is added.
                    if (authInfo.Token?.AccessToken is not null)
                    {
                        options["header.Authorization"] = $"Bearer {authInfo.Token.AccessToken.Value}";
                    }
                    break;
                case Core.ApiSecuritySchemeType.Http:
                    // Basic auth encodes "username:password" as UTF-8 then Base64; a null password
                    // counts as empty, so user "a" gives Base64 of "a:", which is "YTo=".
                    var credentials = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes($"{authInfo.Username}:{authInfo.Password?.Value ?? string.Empty}"));
                    options["header.Authorization"] = $"Basic {credentials}";
                    break;
                case Core.ApiSecuritySchemeType.ApiKey:
                    // A missing key name or key value adds no header at all.
                    if (!string.IsNullOrEmpty(authInfo.Key) && authInfo.ApiKeyValue is not null)
                    {
                        // A Header location uses the key name as the header; any other location
                        // becomes header "X-QueryParam-" plus the key, e.g. key "token" gives
                        // "X-QueryParam-token".
                        if (authInfo.ApiKeyLocation == Core.ApiKeyLocationType.Header)
                        {
                            options[$"header.{authInfo.Key}"] = authInfo.ApiKeyValue.Value;
                        }
                        else
                        {
                            options[$"header.X-QueryParam-{authInfo.Key}"] = authInfo.ApiKeyValue.Value;
                        }
                    }
                    break;
            }

            return options;
        }

        /// <summary>
        /// Requires a host name, then checks only what the selected scheme needs, showing a message
        /// for the first missing item and returning false to stop the test.
        /// </summary>
        private bool VerifyCredentials()
        {
            if (string.IsNullOrEmpty(_mcpConnectInfo.HostName))
            {
                InfoBoxWPF.ShowMessage("Host name is required.");
                return false;
            }

            // Null or NoAuth info needs no credentials, and schemes not listed in the switch pass
            // as well.
            if (_mcpConnectInfo.AuthenticationInfo is not null &&
                _mcpConnectInfo.AuthenticationInfo.ApiSecuritySchemeType != Core.ApiSecuritySchemeType.NoAuth)
            {
                switch (_mcpConnectInfo.AuthenticationInfo.ApiSecuritySchemeType)
                {
                    case Core.ApiSecuritySchemeType.ApiKey:
                        // ApiKey needs both a key name and a non-empty key value.
                        if (string.IsNullOrEmpty(_mcpConnectInfo.AuthenticationInfo.Key) ||
                            _mcpConnectInfo.AuthenticationInfo.ApiKeyValue is null ||
                            string.IsNullOrEmpty(_mcpConnectInfo.AuthenticationInfo.ApiKeyValue.Value))
                        {
                            InfoBoxWPF.ShowMessage("API Key is required.");
                            return false;
                        }
                        break;

                    case Core.ApiSecuritySchemeType.OAuth2:
                    case Core.ApiSecuritySchemeType.BearerToken:
                        // OAuth2 and bearer schemes need a non-empty access token.
                        if (_mcpConnectInfo.AuthenticationInfo.Token?.AccessToken is null ||
                            string.IsNullOrEmpty(_mcpConnectInfo.AuthenticationInfo.Token.AccessToken.Value))
                        {
                            InfoBoxWPF.ShowMessage("Access token is required.");
                            return false;
                        }
                        break;

                    case Core.ApiSecuritySchemeType.Http:
                        // Http needs only a username; an empty password is allowed, matching the
                        // empty fallback used for the Basic header.
                        if (string.IsNullOrEmpty(_mcpConnectInfo.AuthenticationInfo.Username))
                        {
                            InfoBoxWPF.ShowMessage("Username is required.");
                            return false;
                        }
                        break;
                }
            }

            return true;
        }
    }
}
