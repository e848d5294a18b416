/*
 * Prepares a tenant's Git repository folder in Azure cloud storage. The constructor builds a
 * connection description that reuses the global Azure authentication and is rooted at the tenant
 * name, then registers it under that name in a file context kept only by this object.
 * InitializeGitRepo then creates the Repo directory under that root through the context when it is
 * missing.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Core.Versioning.Git;
using Selmerel.DataContracts;
using Selmerel.Git;
using System.IO;

namespace Selmerel.MultitenantLandlordService;

public class TenantGitRepoProvisioner 
{
    const string STR_GitRepository = @"Repo";
    FtpConnectInfo FtpInfo;
    SimpleFileContext Context;

    string RepoBasePath { get; }
    TenantInfo TenantInfo { get; }

    public TenantGitRepoProvisioner(TenantInfo tenantInfo, string repoBasePath)
    {
        RepoBasePath = repoBasePath;
        TenantInfo = tenantInfo;

        FtpInfo = CreateFtpInfoForTenant(tenantInfo);
        // This must run after FtpInfo is built, because the file context registers that connection
        // info.
        Context = CreateFileContext(tenantInfo, FtpInfo);
    }

    public void InitializeGitRepo()
    {
        CreateNewShare();
    }

    void InstantiateGitRepo()
    {
        string sharePath = Path.Combine($@"{UriPath.STR_Prot_Cp}", FtpInfo.RootPath, STR_GitRepository);
        var provisioner = new TenantGitRepoProvisioner(TenantInfo, sharePath);
        provisioner.InitializeGitProvider(sharePath).AddRemote("origin", "");
    }

    void CreateNewShare()
    {
        // For a tenant named "acme", the path is Path.Combine(protocol prefix, "acme", "Repo"),
        // which is checked through the tenant's context.
        if (!FilePath.DirectoryExists(Path.Combine($@"{UriPath.STR_Prot_Cp}", FtpInfo.RootPath, STR_GitRepository), Context))
        {
            FilePath.CreateCloudDirectory(Path.Combine($@"{UriPath.STR_Prot_Cp}", FtpInfo.RootPath, STR_GitRepository), Context);
        }
    }

    static SimpleFileContext CreateFileContext(TenantInfo tenantInfo, FtpConnectInfo ftpInfo)
    {
        var result = new SimpleFileContext();
        result.AddFileConnectionInfo(tenantInfo.Name, ftpInfo);
        return result;
    }

    static FtpConnectInfo CreateFtpInfoForTenant(TenantInfo tenantInfo)
    {
        // Every tenant reuses the authentication of the global Azure entry; the tenants'
        // connection infos differ only in RootPath.
        var authentication = JaldaLinContext.GLobalFileContext.FileConnectionInfos[FSProviderType.Azure.GetDescription()].Authentication;
        return new FtpConnectInfo
        {
            Authentication = authentication,
            Port = 445,
            Protocol = FtpProtocol.Sftp,
            ProviderType = FSProviderType.Azure,
            RootPath = tenantInfo.Name,
        };
    }

    IGitProvider InitializeGitProvider(string repoPath)
    {
        var provider = new GitProvider(new GitConnectInfo
        {
            CommitterInfo =
                {
                    Email = "itsupport@vendor.example",
                    Name = "ITSupport - Vendor",
                }
        }, repoPath);

        // Init runs before the provider is returned, so callers get a provider that is already
        // initialized at repoPath.
        provider.Init();

        return provider;
    }
}
