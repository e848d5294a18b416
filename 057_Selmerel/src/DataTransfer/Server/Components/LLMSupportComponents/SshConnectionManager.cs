/*
 * Wraps SshClient connect and disconnect. Connect can be repeated safely, and it throws if the
 * client still is not connected afterwards.
 */
using static Selmerel.Localization.Localizable;
using Renci.SshNet;

namespace Selmerel.DataTransfer.Server.Components.LLMSupportComponents;

public class SshConnectionManager
{
    private readonly SshClient _client;

    public SshConnectionManager(SshClient client)
    {
        _client = client;
    }

    public void Connect()
    {
        // A null client or an existing connection makes this a no-op.
        if (_client == null || _client.IsConnected) return;

        _client.Connect();

        if (!_client.IsConnected)
        {
            throw new InvalidOperationException(Messages.SSHConnectionFailed.Text);
        }
    }

    public void Disconnect()
    {
        if (_client.IsConnected)
        {
            _client.Disconnect();
        }
    }
}
