/*
 * Tests a landlord multi-tenant server connection before storing it. The test builds a
 * multi-tenant server client on a worker thread and asks it for server info, while the
 * cancellation token can abort pending requests. An unreachable server gets an error box. A
 * reachable one is saved into user options and announced through RaiseConnectionResultPublished.
 * The test button reads Cancel while the test runs and gets its caption back afterwards.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

public class LandlordServerRegistrationControlWPF : TransferServerRegistrationControlWPF
{
    protected override async Task TestAndSaveConnectionAsync(CancellationToken cancellationToken)
    {
        var serverUri = ServerConnection.URI;
        var host = ServerConnection.Host;
        var port = ServerConnection.Port;
        // Keeps the caption so the finally block can restore it however the test ends, whether by
        // cancellation, an exception or an early return.
        buttonCaptionSaved = ButtonTestConnectionText;
        ButtonTestConnectionText = Strings.Cancel;



        try
        {
            // Awaiting with ConfigureAwait(true) resumes on the captured UI context, which the
            // error box and the control updates below need.
            var info = await Task.Run(async () =>
            {
                var multiTenantServer = JaldaLinContext.Client.Servers.CreateMultiTenantServer(serverUri, 150);
                // Cancelling the token cancels the client's pending requests, so a request in
                // flight is cut short; disposing the registration when the lambda ends detaches
                // it.
                using var _ = cancellationToken.Register(() => multiTenantServer.CancelPendingRequests());

                cancellationToken.ThrowIfCancellationRequested();
                var serverInfo = await multiTenantServer.GetServerInfoAsync().ConfigureAwait(false);
                cancellationToken.ThrowIfCancellationRequested();

                return serverInfo;
            }, cancellationToken).ConfigureAwait(true);

            cancellationToken.ThrowIfCancellationRequested();

            if (info.Status == ServerMonitoringStatus.NotReachable)
            {
                var connectionFailureText = string.Format(Messages.CouldNotConnectToServerP0OnPortP1_P2DoYouWantToTryAnotherServer.Text, 
                    host, port, info == null ? string.Empty : " " + info.ErrorInfo.Message + " ");

                var errorInfo = new ErrorInfo(info.ErrorInfo){Message = connectionFailureText};
                
                InfoBoxWPF.ShowError(Window.GetWindow(this), errorInfo);
                return;
            }

            SaveConnection();
            UserOptions.NeedsSaving = true;
            RaiseConnectionResultPublished();
        }
        finally
        {
            ButtonTestConnectionText = buttonCaptionSaved;
            ButtonTestConnectionEnabled = true;
        }
    }

    private void SaveConnection()
    {
        // An edit updates only the port and timeout of the stored connection. If no connection is
        // stored yet, nothing is saved and the context URI is left as it was.
        if (IsEditOperation)
        {
            var connection = UserOptions.Instance.MultitenantLandlordServerConnection;
            if (connection == null)
            {
                return;
            }

            connection.Port = Convert.ToInt32(TextBoxPortNumberText);
            connection.Timeout = Convert.ToInt32(TextBoxTimeoutText);
        }
        else
        {
            UserOptions.Instance.MultitenantLandlordServerConnection = ServerConnection;
        }

        // Runs for both new and edited connections, so the context uses the URI just tested.
        JaldaLinContext.MultiTenantServerUri = ServerConnection.URI;
    }
}
