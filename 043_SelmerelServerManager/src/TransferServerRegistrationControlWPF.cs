/*
 * Tests a transfer server connection off the UI thread. Only when the server does not report
 * itself as not reachable does it make the new proxy the client's current server and store the
 * connection settings. While the test runs, the button caption reads Cancel, and a cancellation
 * aborts the pending request and ends quietly. On every exit path, the finally block restores the
 * caption and re-enables the button.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// User control to register a transfer server.
    /// </summary>
    public class TransferServerRegistrationControlWPF : ServerRegistrationControlWPF
    {
        protected override async Task TestAndSaveConnectionAsync(CancellationToken cancellationToken)
        {
            // The old caption is kept in the base class field so that finally can put it back.
            buttonCaptionSaved = this.ButtonTestConnectionText;
            this.ButtonTestConnectionText = Localizable.Strings.Cancel;

            // Create a local copy to avoid race conditions with background tasks
            var serverUri = this.ServerConnection.URI;
            var timeout = this.ServerConnection.Timeout;

            // Store host and port before async operation to avoid cross-thread access
            var (host, port) = (this.ServerConnection.Host, this.ServerConnection.Port);

            try
            {
                // Proxy creation and GetServerInfoAsync run on the thread pool. Because the token
                // is passed to Task.Run, an already cancelled token keeps the delegate from
                // starting and throws OperationCanceledException into the catch below.
                var (proxy, monitoringInfo) = await Task.Run(async () =>
                {
                    // Create proxy inside the background task to avoid cross-thread UI access.
                    var proxy = JaldaLinContext.Client.Servers.CreateTransfer(serverUri, timeout);

                    // The registration cancels the proxy's pending requests when the token fires,
                    // so a cancel reaches the in-flight request instead of being noticed only
                    // after it completes. Disposing the registration at the end of the delegate
                    // removes it.
                    using var _ = cancellationToken.Register(() => proxy.CancelPendingRequests());
                    cancellationToken.ThrowIfCancellationRequested();
                    var monitoringInfo = await proxy.GetServerInfoAsync().ConfigureAwait(false);
                    cancellationToken.ThrowIfCancellationRequested();

                    return (proxy, monitoringInfo);

                }, cancellationToken).ConfigureAwait(true); // Switch to UI thread after await

                // Checked again on the UI thread, so a cancel that arrives after the background
                // work finished still leaves all client state untouched.
                cancellationToken.ThrowIfCancellationRequested();

                // For an unreachable server, an error naming the host and port captured before the
                // await is shown, then the method returns without saving anything; finally still
                // restores the button.
                if (monitoringInfo.Status == ServerMonitoringStatus.NotReachable)
                {
                    var message = monitoringInfo?.ErrorInfo?.Message;
                    message = string.Empty;
                    message = string.Format(
                        Localizable.Messages.CouldNotConnectToServerP0OnPortP1_P2DoYouWantToTryAnotherServer.Text,
                        host, port,
                        (monitoringInfo == null ? string.Empty : " " + message + " "));


                    var errorInfo = new ErrorInfo(monitoringInfo.ErrorInfo);
                    errorInfo.Message = message;

                    InfoBoxWPF.ShowError(Window.GetWindow(this), errorInfo);
                    return;
                }

                // These steps run only after a reachable result. The proxy becomes the current
                // server and the connection is saved. The client-wide timeout and URI are then
                // taken from ServerConnection before listeners are notified.
                Selmerel.Core.JaldaLinContext.Client.ConnectAgain = false;
                Selmerel.Core.JaldaLinContext.Client.Servers.Current = proxy;
                SaveConnection();

                UserOptions.NeedsSaving = true;
                ServerConnection.IsRestServer = monitoringInfo.IsRestServer;
                ServerConnection.ServerName = monitoringInfo.ServerName;
                JaldaLinContext.Client.Servers.ConnectionTimeout = ServerConnection.Timeout;
                JaldaLinContext.Client.Servers.CurrentServerUri = ServerConnection.URI;

                // In monolith mode, the multi-tenant URI follows the same server URI.
                if (JaldaLinContext.RunMonolithServer)
                {
                    JaldaLinContext.MultiTenantServerUri = ServerConnection.URI;
                }

                RaiseConnectionResultPublished();
            }
            catch (OperationCanceledException)
            {
                // User cancelled - no action needed
            }
            finally
            {
                // Restore button state and re-enable
                if (!string.IsNullOrEmpty(buttonCaptionSaved))
                {
                    this.ButtonTestConnectionText = buttonCaptionSaved;
                }
                else
                {
                    this.ButtonTestConnectionText = Localizable.Strings.Connect;
                }

                this.ButtonTestConnectionEnabled = true;
            }
        }


        private void SaveConnection()
        {
            // For a new connection, the control's ServerConnection replaces the stored one
            // entirely.
            if (!IsEditOperation)
            {
                UserOptions.Instance.ServerConnection = ServerConnection;
                return;
            }

            var serverConnection = UserOptions.Instance.ServerConnection;
            if (serverConnection == null)
                return;

            // When editing, only the port and timeout text are copied into the stored connection,
            // and its other fields are kept. Null text converts to 0. Non-numeric text throws
            // FormatException, which the caller's catch does not handle, so it propagates after
            // finally has restored the button.
            serverConnection.Port = Convert.ToInt32(TextBoxPortNumberText);
            serverConnection.Timeout = Convert.ToInt32(TextBoxTimeoutText);
        }
    }
}
