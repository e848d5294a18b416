/*
 * Creates transfer and administration proxies. Non-inproc URLs go to the base server APIs or to a
 * remote AdmClient. An inproc URL gets one embedded server, created on first request and kept in
 * both Embedded and Current. Standalone products build that server in the constructor, and a
 * configuration change from it rebuilds it against CurrentServerUri.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Sdk;
using Selmerel.Transfer.AdmServer;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;

namespace Selmerel.Lorlavia
{
    public class ClientApis : Selmerel.Transfer.Server.ServerApis
	{
		public ClientApis() : base(true)
		{

			if (JaldaLinContext.ProductType == ProductType.Standalone)
			{
				CreateTransfer(ServerConstants.InprocServerName, 0);
			}
		}

		public override ITransferServerProxy CreateTransfer(string url, int timeout)
		{
			if (!IsInprocUrl(url))
			{
                return base.CreateTransfer(url, timeout);
			}

			// ProServer products never get an inproc transfer server, so callers receive null
			// here.
			if (JaldaLinContext.ProductType == ProductType.ProServer)
				return null;

			if (Embedded == null)
				CreateEmbeddedServer(url);

			return Embedded;
		}

        private void CreateEmbeddedServer(string url)
		{
			var embeddedServer = CreateLicensedInprocServer();
			embeddedServer.UnhandledException += Server_UnhandledException;
			embeddedServer.ConfigInfoModified += ServerOnConfigInfoModified;
			embeddedServer.Start();
			Embedded = new TransferLocalServerClient(embeddedServer);
			Current = Embedded; //since Embedded server is the first server created, it should be the current server
			CurrentServerUri = url;
		}

        private void ServerOnConfigInfoModified(object sender, ConfigInfoEventArgs e)
        {
            Embedded?.Dispose();
            // The rebuild reuses CurrentServerUri recorded by the first creation and also replaces
            // Current with the new client.
            CreateEmbeddedServer(CurrentServerUri);
        }

        public override IAdmServerProxy CreateAdm(string url, int timeout)
		{
			if (!IsInprocUrl(url))
			{
				return new AdmClient(url, timeout, Compressed);
			}

			// With no AdmDbServer in the context there is no inproc administration target, so null
			// is returned.
			if (JaldaLinContext.AdmDbServer == null)
				return null;

			AdmRemotingServer remotingServer = new AdmRemotingServer((AdmDbServer) JaldaLinContext.AdmDbServer);
			AdmRemotingProxy proxy = new AdmRemotingProxy(remotingServer, false);
			return proxy;
		}

		private void Server_UnhandledException(object sender, UnhandledErrorEventArgs e)
		{
			InfoBox.ShowError(IdeManager.Instance.Form as System.Windows.Forms.IWin32Window, e.ErrorInfo);
		}
	}
}
