/*
 * Holds one deployment together with the bytes of its cluster archive and a list of runtime
 * endpoints for it. The constructor reads the archive right away through a file context configured
 * from stored cloud resources, so creating one opens a database connection and does file I/O.
 * UnloadArchiveBytes sets the bytes to null so memory can be reclaimed, and any later read of
 * ArchiveBytes sees null.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.Oql;
using System.Linq;

namespace Selmerel.Transfer.Server;

internal class DeploymentInfo
{
    private IServerComponentHost Host { get; }

    public readonly List<EndpointRuntimeInfo> Endpoints = [];

    public DeploymentInfo(IServerComponentHost host, Deployment deployment)
    {
        Host = host;
        Deployment = deployment;
        var cloudResourceContext = GetCloudResourceContext(host);
        ArchiveBytes = FilePath.ReadAllBytes(deployment.ClusterArchiveFilePath, cloudResourceContext);
    }

    public bool IsPlotsDeployment => Deployment.IsPlotDeployment();

    public DateTime UpdateDtTm => Deployment.UpdateDtTm;
    public Deployment Deployment { get; }

    public string CreatedBy => Deployment.CreatedBy;

    public byte[] ArchiveBytes { get; private set; }

    public void UnloadArchiveBytes() => ArchiveBytes = null;

    private static IFileContext GetCloudResourceContext(IServerComponentHost host)
    {
        FileConnectionInfos GetCloudConnectInfo()
        {
            var fileConnectionInfos = new FileConnectionInfos();
            var cloudResourcePersister = new CloudResourcePersister(host.DbInfo);
            using var connection = host.CreateAndOpenConnection(HostConnectionUsage.DmlTransactions);
            // Only the first cloud resource the query returns is used: its XML data is parsed as
            // FTP connection info and stored under the name CloudStorage. With no resource stored,
            // the context gets an empty set of connection infos.
            var cloudResource = cloudResourcePersister.Query(new CloudResourceFilter(), connection).FirstOrDefault();
            if (cloudResource == null)
            {
                return fileConnectionInfos;
            }
            var result = (FtpConnectInfo) XmlConverter.XmlToClassObject(cloudResource.Data, typeof(FtpConnectInfo));
            fileConnectionInfos.Add("CloudStorage", result);
            return fileConnectionInfos;
        }

        var cloudResourceContext = new CloudResourceContext(host.Proxy)
        {
            FileConnectionInfos = GetCloudConnectInfo()
        };

        return cloudResourceContext;
    }
}
