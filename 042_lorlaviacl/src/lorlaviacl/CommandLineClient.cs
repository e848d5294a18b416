/*
 * Wraps the SDK command-line client for lorlaviacl. ConnectToServer installs a fresh CLClientApis
 * as the client's server set, opens the SDK client on the given URI and probes it, turning any
 * failure into a ServerException. Process and Login then send requests through that same SDK
 * client, so ConnectToServer has to run first. Process refuses every non-login request while
 * JaldaLinContext holds no auth token, and Login skips that check. GetHelp builds the usage text
 * without needing a connection.
 */
using System;
using Selmerel.Core;
using Selmerel.Sdk;
using System.Linq;
using System.Text;

namespace lorlaviacl
{
    internal class CommandLineClient : DisposableBase
    {

        #region Private Members

        /// <summary>
        /// Set only by ConnectToServer. Process and Login dereference it, so calling either one
        /// earlier fails with a null reference.
        /// </summary>
        private Selmerel.Sdk.CommandLineClient Server;

        #endregion

        #region Public Methods

        public void ConnectToServer(string ServerUri)
        {
            try
            {

                // Each connect replaces the server set and points it at the requested URI before
                // the SDK client is created.
                JaldaLinContext.Client.Servers = new CLClientApis();
                JaldaLinContext.Client.Servers.CurrentServerUri = ServerUri;

                Server = new Selmerel.Sdk.CommandLineClient(ServerUri);
                var serverInfo = Server.GetServerInfo();
                // A null serverInfo does not match the pattern, so only an explicit NotReachable
                // status counts as a failure.
                if (serverInfo?.Status is ServerMonitoringStatus.NotReachable)
                {
                    // A forbidden response is recognized when the remote exception class name
                    // contains SelmerelApiForbiddenException. It is rethrown as that type so that
                    // the handler below keeps only its message.
                    if (serverInfo != null && serverInfo.ErrorInfo?.ExceptionClassName?.Contains(nameof(SelmerelApiForbiddenException)) == true)
                    {
                        throw new SelmerelApiForbiddenException(serverInfo?.ErrorInfo?.Message);    
                    }
                    
                    // The general handler below catches this exception and wraps it in the "could
                    // not be made" message, keeping the original as the inner exception.
                    throw new ServerException(serverInfo?.ErrorInfo);
                }

            }
            catch (UriFormatException ex)
            {
                throw new ServerException(
                    String.Format("'{0}' is not a valid server name. {1}",
                    ServerUri, ex.Message), ex);
            }
            catch (SelmerelApiForbiddenException ex)
            {
                // Keeps only the server's message, without the generic connection wording.
                throw new ServerException(ex.Message);
            }
            catch (Exception ex)
            {
                // Any other failure, including the unreachable case above, is reported with the
                // URI and the original as the inner exception.
                throw new ServerException(
                    String.Format("A connection to {0} could not be made.", ServerUri)
                    , ex);
            }
        }

        public CommandLineClientResponse Process(CommandLineClientRequest request)
        {
            // A null, empty or whitespace token blocks every request type except Login, and the
            // message shows the -L switch syntax.
            if (string.IsNullOrWhiteSpace(JaldaLinContext.AuthToken) && request.RequestType != CommandLineRequestType.Login)
            {
                throw new ServerException("Use the following switch in command to log in to the server: -L <username or email address>::<password>");
            }
            
            return Server.Process(request);
        }

        public CommandLineClientResponse Login(string user, string password)
        {
            // Sent directly through the SDK client, bypassing the token check that Process
            // applies.
            CommandLineClientRequest request = new CommandLineClientRequest()
            { UserName = user, Password = password, RequestType = CommandLineRequestType.Login};

            return Server.Process(request);
        }

        public static string GetHelp()
        {
            StringBuilder resp = new StringBuilder();
            resp.AppendLine(string.Empty);
            // Uses Append rather than AppendLine, so the -H option and the run/status options
            // print as one synopsis line.
            resp.Append("lorlaviacl [-H <ServerUri>] ");
            resp.AppendLine("[-R <filePath> [[-A] [-V <check|trace>] [-U <interval>]]] | [-S <JobId>]  | [-T <JobId>] | [-I <JobId>] ");
            resp.AppendLine("-H ServerUri         Server to use for the command. ServerUri format is https://serverUri:port.  Localhost on port 9264 is used if not provided.");
            resp.AppendLine($"-L <username::password> or <Access Token> Log in to the server. Use the separator '::' to enter both username and password. Also accepts Access Token.");
            resp.AppendLine("-R filePath          Run the specified dataflow or workflow file.");
            resp.AppendLine("-I JobId             Retrieve more detailed info about the specified jobId.");
            resp.AppendLine("-S JobId             Retrieve status of the specified job.");
            resp.AppendLine("-T JobId             Terminate the specified job if running or queued.");
            resp.AppendLine("-A                   Applies to run only.  Will run asynchronously and return right away with the job id.");
            resp.AppendLine("-V verbosityLevel    Applies to run only.  If 'check' option is used, will periodically output the status on screen. 'trace' option will display trace info.");
            resp.AppendLine("-U updateInterval    Applies to run only.  Sets the polling interval (in milliseconds) to get status or info updates.  Default is 2000 (or 2 seconds).");
            resp.AppendLine("-P jobParameters     Parameter for dataflow or workflow objects. Use the syntax [objectName].[ParameterName]=[ParameterValue];[objectName].[ParameterName]=[ParameterValue]");
            return resp.ToString();
        }

        #endregion
    }
}
