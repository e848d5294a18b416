/*
 * Creates server proxies on the client. Remote URLs go to the base ServerApis. In-process URLs get
 * an embedded transfer server that is created and started once and then made Current. Admin
 * proxies for in-process URLs wrap the AdmDbServer of the instance found for that URL.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer.AdmServer;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Server
{
    public class ClientApis : ServerApis
    {
        /// <summary>
        /// The first in-process call creates Embedded; later calls skip that block and return the
        /// same object.
        /// </summary>
        public override ITransferServerProxy CreateTransfer(string url, int timeout)
        {
            if (!IsInprocUrl(url))
            {
                return base.CreateTransfer(url, timeout);
            }
            
            TransferServer server = null;
            TransferServer CreateAndStartPreviewServer()
            {
                if (server == null && JaldaLinContext.Client.LicenseManager.AllowClientPreview)
                {
                    var tsServer = CreatePreviewServer();
                    tsServer.Start();
                    return tsServer;
                }

                return null;
            }

            if (Embedded == null)
            {
                server = CreateLicensedInprocServer();
                var server2 = CreateAndStartPreviewServer();

                // Attached before Start so errors raised while starting also reach the error box.
                server.UnhandledException += Server_UnhandledException;

                server.Start();
                Embedded = new TransferLocalServerClient(server, server2);
                Current = Embedded;
                // Records the URL that the embedded server was created for.
                CurrentServerUri = url;

            }

            CreatePreviewServer();
            return Embedded;
        }

        public override IAdmServerProxy CreateAdm(string url, int timeout)
        {
            if (!IsInprocUrl(url))
            {
                return base.CreateAdm(url, timeout);
            }

            // If no instance is found, the ?. operator passes null through the cast into the
            // remoting server.
            return new AdmRemotingProxy(new AdmRemotingServer((AdmDbServer)JaldaLinContext.GetInstance(url)?.AdmDbServer), false);
        }

        /// <summary>
        /// Shows unhandled server errors in an error box over the IDE main form.
        /// </summary>
        private void Server_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            InfoBoxInvoker.ShowError(IdeManager.Instance.Form, e.ErrorInfo);
        }

        public ClientApis() : base(true, 30000)
        {
        }


    }
}
