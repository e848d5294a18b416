/*
 * Registration control for a multitenant landlord server. TestAndSaveConnectionAsync turns the
 * test button into a Cancel button and queries the server on the thread pool. If the server is
 * reachable it saves the connection to the user options, copies the REST flag and server name into
 * the connection and raises the published-result event. An unreachable server or any other error
 * opens an error box. Cancellation is rethrown, and the button caption and enabled state are
 * restored in every case.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Sdk;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager.Controls
{
    public class MultitenantLandlordServerRegistrationControlWPF : ServerRegistrationControlWPF
    {
        protected override string Title => Localizable.Controls.MultitenantServerRegistrationControl_navigationBarPanel1_Text;

        protected override async Task TestAndSaveConnectionAsync(CancellationToken cancellationToken)
        {
            // The current caption is kept so the finally block can put it back after the Cancel
            // text is shown.
            buttonCaptionSaved = ButtonTestConnectionText;
            this.ButtonTestConnectionText = Localizable.Strings.Cancel;

            var serverUri = ServerConnection.URI;
            var ip        = ServerConnection.Host;
            var port      = ServerConnection.Port;

            try
            {
                // ConfigureAwait(true) returns to the UI context, which the later code needs
                // because it touches controls and opens dialogs.
                var monitoringInfo = await Task.Run(async () =>
                {
                    var client = new ClientForMultitenantLandlordServer(serverUri, "api/MultiTenant", 100, false);
                    // Cancelling the token aborts the client's in-flight request; disposing the
                    // registration at the end of the lambda stops later cancellations from
                    // reaching the client.
                    using var registration = cancellationToken.Register(client.CancelPendingRequests);

                    cancellationToken.ThrowIfCancellationRequested();

                    var monitor = await client.GetServerInfoAsync().ConfigureAwait(false);

                    cancellationToken.ThrowIfCancellationRequested();

                    return monitor;
                }, cancellationToken).ConfigureAwait(true);

                // Cancellation is checked again after the background work ends, so a cancel that
                // came during the return neither saves nor shows errors.
                cancellationToken.ThrowIfCancellationRequested();

                if (monitoringInfo.Status == ServerMonitoringStatus.NotReachable)
                {
                    // The format fills in host, port and the server's error message padded with
                    // spaces.
                    var message = string.Format(Localizable.Messages.CouldNotConnectToServerP0OnPortP1_P2DoYouWantToTryAnotherServer.Text,
                        ip,
                        port,
                        monitoringInfo == null ? string.Empty : " " + monitoringInfo.ErrorInfo.Message + " ");

                    // The server's error info is copied with only its message replaced by the
                    // localized text.
                    var errorInfo = new ErrorInfo(monitoringInfo.ErrorInfo) { Message = message };

                    InfoBoxWPF.ShowError(Window.GetWindow(this), errorInfo);
                    return;
                }

                  SaveConnection();
                // Flagging the options makes sure the saved connection is persisted later.
                UserOptions.NeedsSaving = true;
                ServerConnection.IsRestServer = monitoringInfo.IsRestServer;
                ServerConnection.ServerName  = monitoringInfo.ServerName;
                RaiseConnectionResultPublished();
            }
            catch (OperationCanceledException)
            {
                // Rethrowing lets the caller see the cancellation, while the finally block still
                // restores the button.
                throw;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                ButtonTestConnectionText    = buttonCaptionSaved;
                ButtonTestConnectionEnabled = true;
            }
        }

        private void SaveConnection()
        {
            UserOptions.Instance.MultitenantLandlordServerConnection = ServerConnection;

        }
    }
}
