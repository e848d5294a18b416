/*
 * Waits for an OAuth2 redirect from the default browser on a loopback port while a modal window is
 * shown. The constructor blocks in ShowDialog while a thread-pool task accepts one TCP connection
 * and takes the request path as the query. That task then kills the browser process and closes the
 * window, after which ReceiveData returns the query text, or an empty string when nothing arrived.
 * Cancelling stops the listener through the CancellationTokenSource, which ends the pending accept
 * with a socket error.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.UserInterface;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.WindowsControlsWPF
{
    public partial class DefaultBrowserOAuth2HandlerWPF : BaseWindowWpf
    {
        private readonly int _portNumber;
        private readonly Process? _process;
        private TcpListener? _listener;
        private readonly CancellationTokenSource _cts;
        private string _query = string.Empty;

        private const int ListeningSocketClosedError = 10004;

        public DefaultBrowserOAuth2HandlerWPF(int portNumber, Process? browserProcess)
        {
            InitializeComponent();
            _portNumber = portNumber;
            _process = browserProcess;
            _cts = new CancellationTokenSource();

            // Runs from the constructor, so creating the window returns only after the dialog
            // closes or the browser check fails.
            OnStart();
        }

        public string ReceiveData()
        {
            return _query;
        }

        private void OnStart()
        {
            try
            {
                GetAuthUrlQuery();
            }
            catch (Exception)
            {
                // Any failure here kills the browser process when one was given; otherwise it sets
                // DefaultBrowserOAuth.IsCleared.
                HandleSocketException();
            }
            finally
            {
                _listener?.Stop();
            }
        }

        private void GetAuthUrlQuery()
        {
            if (_process!.HasExited)
            {
                InfoBoxWPF.ShowError(Selmerel.Localization.Localizable.Messages.DefaultBrowserConnectionFailed.Text);
                return;
            }

            StartListening();
        }

        private void StartListening()
        {
            // The listener runs on the thread pool because ShowDialog below blocks this thread
            // until the window closes.
            Task.Run(ListenToConnections, _cts.Token);

            ShowDialog();
        }

        private void ListenToConnections()
        {
            try
            {
                InitializeListener();

                var client = _listener!.AcceptTcpClient();

                if (client != null)
                {
                    ProcessConnection(client);
                }
            }
            catch (Exception ex)
            {
                HandleSocketException();

                // The code treats this error code as the listener having been stopped by Cancel,
                // so no error is shown. The browser process has still been closed above.
                if (ex is SocketException socketException && socketException.ErrorCode == ListeningSocketClosedError)
                {
                    return;
                }
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                _listener?.Stop();
            }
        }

        private void InitializeListener()
        {
            var localAddress = IPAddress.Parse("127.0.0.1");
            _listener = new TcpListener(localAddress, _portNumber);
            // Cancel stops the listener, which makes the blocking AcceptTcpClient throw.
            _cts.Token.Register(() => _listener.Stop());
            _listener.Start();
        }

        private void ProcessConnection(TcpClient client)
        {
            byte[] buffer = new byte[2048];

            try
            {
                GetCallBackUrlData(buffer, client);

                CloseBrowserProcess();

                // The window belongs to the UI thread, so closing it from this task goes through
                // the Dispatcher, and that ends ShowDialog.
                Dispatcher.Invoke(Close);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                client.Close();
            }
        }

        private void HandleSocketException()
        {
            if (_process != null)
            {
                CloseBrowserProcess();
                return;
            }

            DefaultBrowserOAuth.IsCleared = true;
        }

        private void CloseBrowserProcess()
        {
            _process?.Kill();
            _process?.Close();
            _process?.Dispose();
        }

        private void GetCallBackUrlData(byte[] buffer, TcpClient client)
        {
            var stream = client.GetStream();

            int i;
            while ((i = stream.Read(buffer, 0, buffer.Length)) != 0)
            {
                var data = Encoding.ASCII.GetString(buffer, 0, i);
                // Only the first read of at most 2048 bytes is used. For the request line GET
                // /?code=abc HTTP/1.1, the second space-separated token minus its first character
                // gives ?code=abc.
                _query = data.Split(' ')[1].Substring(1);
                break;
            }
        }

        private void Button_CancelAuthentication_Click(object sender, EventArgs e)
        {
            _cts.Cancel();
            Close();
        }
    }
}
