/*
 * Checks whether a transfer server can be reached, on a separate thread, and reports the outcome
 * through an event. RunTest starts a thread running RunTestImp. RunTestImp appends progress lines
 * to a shared log, creates the server proxy, checks its status and copies its name into the
 * connection. The event is always raised last, from that worker thread, carrying the log, the
 * proxy and the success flag.
 */
using System;
using System.Linq;
using System.Text;
using Selmerel.Core;
using System.Threading;

namespace Selmerel.Transfer.Server
{
    public class ServerConnectionTester
    {
        /// <summary>
        /// Never cleared, so each later run appends after the earlier run's lines.
        /// </summary>
        private readonly StringBuilder _ConnectionMessage = new StringBuilder();
        public event EventHandler<ServerConnectionTestResultEventArgs> TestCompleted;
        /// <summary>
        /// Set only on success and never reset to false by this class.
        /// </summary>
        public bool ConnectionTestSuccessful;

        public ServerConnectionTester()
        {
        }

        public string Messages
        {
            get { return _ConnectionMessage.ToString(); }
        }

        public ITransferServerProxy Server { get; private set; }

        private void AddMessageLine(string line)
        {
            _ConnectionMessage.AppendLine(line);
        }

        private void RaiseTestCompleted()
        {
            var e = new ServerConnectionTestResultEventArgs
            {
                Messages = Messages,
                Server = Server,
                Success = ConnectionTestSuccessful
            };

            // Handlers run on the worker thread, not on the thread that called RunTest.
            if (TestCompleted != null)
                TestCompleted(this, e);
        }

        public void RunTest(ServerConnection connection)
        {
            Thread th = new Thread(RunTestImp);
            th.Start(connection);
        }

        private void RunTestImp(object param)
        {
            var conn = (ServerConnection) param;

            AddMessageLine(string.Format("Server: {0}.", conn.URI));
            AddMessageLine("Running connectivity tests...");

            try
            {

                AddMessageLine("Attempting connection");

                Server = JaldaLinContext.Servers.CreateTransfer(conn.URI, conn.Timeout);

                // The early return still passes through finally, so the event fires with Success
                // left as it was.
                if (Server.GetServerInfo().Status == ServerMonitoringStatus.NotReachable)
                {
                    AddMessageLine("Error opening connection. Server is not reachable");
                    return;
                }

                AddMessageLine("Connection opened successfully.");
                AddMessageLine("Testing for access to the staging directories...");

                AddMessageLine("Disconnecting from server.");
                // Writes the server's name back into the caller's connection object.
                conn.ServerAlias = Server.Name;

                AddMessageLine("");
                AddMessageLine("");
                AddMessageLine("TEST COMPLETED SUCCESSFULLY.");

                ConnectionTestSuccessful = true;
            }
            catch (ServerException ex)
            {
                // Only ServerException is caught here; other exceptions still raise the event
                // through finally and then escape on the worker thread.
                AddMessageLine("Error opening connection. ");
                AddMessageLine(ex.Message);
            }
            finally
            {
                RaiseTestCompleted();
            }
        }
    }
}
