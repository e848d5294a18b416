/*
 * Supplies server proxies for the command-line client. Remote URLs go to the base ServerApis or to
 * a new AdmClient, while the inproc server name is served by a transfer server embedded in this
 * process. That embedded server is built on the first inproc request, or at construction for
 * DataFlow products when a host is passed. It is cached in Embedded, made Current, and rebuilt
 * with the same URI whenever its configuration changes. BatchApp products get no inproc transfer
 * proxy.
 */
using System;
using Selmerel.Core;
using Selmerel.Sdk;
using Selmerel.Transfer.AdmServer;
using Selmerel.Transfer.Server;
using Selmerel.DataContracts;
using ServerConstants = Selmerel.DataContracts.ServerConstants;

namespace lorlaviacl;

public class CLClientApis : ServerApis
{
    private readonly IAdmDbServer AdmServer;

    /// <summary>
    /// Creates no embedded server; one is built only when an inproc transfer is requested.
    /// </summary>
    public CLClientApis()
        : base(true, 30000)
    {
    }

    public CLClientApis(IServerComponentHost host) : base(true, 30000)
    {
        // DataFlow products start the embedded server up front. The returned proxy is dropped
        // because CreateTransfer already caches it in Embedded.
        if (JaldaLinContext.ProductType == ProductType.DataFlow)
        {
            CreateTransfer(ServerConstants.InprocServerName, 0);
        }
    }

    public override ITransferServerProxy CreateTransfer(string url, int timeout)
    {
        if (!IsInprocUrl(url))
            return base.CreateTransfer(url, timeout);

        if (JaldaLinContext.ProductType == ProductType.BatchApp)
            return null;

        // Later inproc calls reuse the cached proxy, so one embedded server answers them until a
        // configuration change replaces it.
        if (Embedded == null)
        {
            CreateEmbeddedServer(url);
        }

        return Embedded;
    }
    
    private void CreateEmbeddedServer(string url)
    {
        var embeddedServer = CreateLicensedInprocServer();
        embeddedServer.UnhandledException += Server_UnhandledException;
        embeddedServer.ConfigInfoModified += ServerOnConfigInfoModified;
        embeddedServer.Start();

        Embedded = new TransferLocalServerClient(embeddedServer, null);
        // As the tenant server manager does: the server's own jobs (a workflow's child jobs) reach it through its proxy.
        embeddedServer.Proxy = Embedded;
        Current = Embedded;
        CurrentServerUri = url;
    }
    
    private void ServerOnConfigInfoModified(object sender, ConfigInfoEventArgs e)
    {
        // Disposes the old proxy before a new server is built, which also resets Current and
        // CurrentServerUri.
        Embedded?.Dispose();
        CreateEmbeddedServer(CurrentServerUri);
    }

    //can create adm only when server is embedded
    public override IAdmServerProxy CreateAdm(string url, int timeout)
    {
        // Remote ADM clients get the same timeout and the inherited Compressed setting.
        if (!IsInprocUrl(url))
            return new AdmClient(url, timeout, Compressed);

        if (AdmServer == null)
            return null;

        return new AdmRemotingProxy(new AdmRemotingServer((AdmDbServer)AdmServer), false);
    }

    private void Server_UnhandledException(object sender, UnhandledErrorEventArgs e)
    {
        Console.WriteLine(e.ErrorInfo);
    }
    
}
