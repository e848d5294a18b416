/*
 * Sends the selected dataflow as a job to every tenant listed by a multitenant landlord server.
 * Perform first shows the landlord connection dialog and a login confirmation, then loads the
 * tenant list. For each tenant it builds a job from the current document, logs in to that tenant's
 * endpoint and posts the job. A message box confirms when every post has completed. Any exception
 * stops the loop and is shown as an error, so tenants after the failing one get no job.
 */
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.ServerManager.Controls;
using Selmerel.Transfer.Server;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using System;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.Core;
using Selmerel.Sdk;
using Selmerel.Transfer.UiSupport;
using Selmerel.Transfer;
using Selmerel.ServerManager;

namespace Selmerel.QueryEditor
{
    public class DataflowCommandExecuteOnAllTenants: DataflowCommandExecute
    {
        public DataflowCommandExecuteOnAllTenants()
        {
            Category = "Dataflow";
            Name = "RunDataflowOnAllTenants";
            Descriptor = Localizable.Commands.DataflowCommandExecuteOnAllTenants;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Run16);
        }

        protected override void Perform()
        {
            try
            {
                // ConnectToServerAndLogin returns true when the user cancels either prompt, so a
                // true result ends the command.
                if (ConnectToServerAndLogin())
                {
                    return;
                }

                var tenantInfos = LoadAllTenantsFromServer();
                RunJobOnAllServers(tenantInfos);

                // Reached only after every tenant's post returned without throwing.
                InfoBoxWPF.Show("Job successfully sent to all severs.");
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void RunJobOnAllServers(TenantInfoDTO[] tenantInfos)
        {
            // Each tenant gets its own job and archive, rebuilt from whichever document is
            // selected when CreateJob runs.
            foreach (var tenantInfo in tenantInfos)
            {
                IJob job = CreateJob(tenantInfo);
                // The post returns the server-assigned job id, which is stored on the local job
                // object.
                var id = CreateClientHelper(tenantInfo).Post<long, IJob>(UriTemplates.BuildUri("Job"), job); 
                job.Id = id;
            } 
        }

        private static TenantInfoDTO[] LoadAllTenantsFromServer()
        {
            var client = new ClientForMultitenantLandlordServer(
                            UserOptions.Instance.MultitenantLandlordServerConnection.URI, 
                            "api/MultiTenant", 
                            100);
            // Blocks the calling thread until the tenants load with an empty filter. A failure
            // surfaces through Result as an AggregateException.
            return Task.Run(() =>
            {
                return client.LoadTenants(new TenantInfoFilter());
            }).Result;
        }
        
        /// <summary>
        /// Shows the landlord connection dialog, then a yes/no prompt naming the current server.
        /// Returns true to abort and false to continue.
        /// </summary>
        private static bool ConnectToServerAndLogin()
        {
            Window window = new FormMultitenantLandlordServerConnectWPF
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
        
            // ShowDialog returns a nullable bool, and Value throws InvalidOperationException if it
            // is null.
            var success = window.ShowDialog().Value; 
            if(!success)
            {
                return true;
            }
            
            var result = InfoBoxWPF.ShowYesNo(string.Format(Localizable.Messages.LoginUserOnServerConnectP0.Text, JaldaLinContext.Client.Servers.Current.Name));

            // Any answer other than Yes aborts, just as a cancelled dialog does.
            if (result != MessageBoxResult.Yes)
                return true;

            return false;
        }

        /// <summary>
        /// Builds a job for one tenant from the selected dataflow window, falling back to the
        /// window text when there is no file name.
        /// </summary>
        private IJob CreateJob(TenantInfoDTO tenantInfo)
        {
            var window = (DocumentWindowDataflowBaseWpf)IdeManager.Instance.SelectedDocument;
            var text = window.FileName;

            if (string.IsNullOrEmpty(text))
            {
                text = window.Text;
            }

            var dataflowDocument = window.DataflowDocument;
            byte[] archiveBytes = LorlaviaArchive.BuildArchiveForFlowAndDependencies(dataflowDocument.Name, dataflowDocument);
            var job = new Selmerel.Transfer.Server.Job(dataflowDocument, text, null, true)
            {
                ArchiveBytes = archiveBytes,
                ServerName = tenantInfo.Name
            };

            if (job.TransferJobType == Core.ServerJobType.Dataflow)
            {
                // Dataflow jobs redirect local output files to staging exactly when the client's
                // Server is remote.
                job.XferJobInfo.RedirectLocalOutputFilesToStaging = Server.IsRemote;
            }

            // For jobs coming from a scheduler item we need to transfer the user info that
            // was stored in the scheduler item because the Job itself doesn't persist that
            // user info, but it needs it in order to be able to write to the job status DB
            // table associated with the job on the job server.
            if (job.ScheduleItem != null)
            {
                job.UserInfo = job.ScheduleItem.UserInfo;
            }
            return job;
        }
        
        /// <summary>
        /// Builds an authenticated REST client for one tenant. The host is the tenant name under
        /// localhost on port 9264 over HTTPS, so tenant t1 gives t1.localhost. It logs in through
        /// the account endpoint with the fixed login model and copies the returned token onto the
        /// API client. Both helpers share one HttpClient, whose certificate callback returns true
        /// for every server certificate.
        /// </summary>
        private static RestClientHelpers CreateClientHelper(TenantInfoDTO tenantInfo)
        {
            var httpClientHandler = new HttpClientHandler()
            {
                ServerCertificateCustomValidationCallback = (_, _, _, _) => true
            };
        
            var httpClient = new HttpClient(httpClientHandler);
        
            var client = new RestClientHelpers($"https://{tenantInfo.Name}.localhost:{9264}", "api", 100, httpClient);
            var accountClient = new RestClientHelpers($"https://{tenantInfo.Name}.localhost:{9264}", "api/account", 100, httpClient);
            var loginData = new LoginModel()
            {
                User = "admin",
                Password = "<admin-password>"
            };
            var token = accountClient.Post<AuthModel, LoginModel>(UriTemplates.BuildUri("Login"), loginData);
            // Only the API client needs the token. The account client exists only for this login
            // call.
            client.AuthToken = token.AuthToken;
        
            return client;
        }
    }
}
