/*
 * Produces connection info for a new tenant Azure file share. It copies the authentication of the
 * global AzureFileShare connection, uses SMB on port 445, the standard SMB port, and sets the root
 * path to a freshly generated share name. The debug-name helper instead lists the storage
 * account's existing shares and derives a name from the tenant name that none of them uses.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.DataContracts;
using Azure.Storage.Files.Shares;

namespace MultitenantLandlordService;

public class TenantFileShareInfoGenerator(TenantInfo tenantInfo)
{
    private readonly TenantInfo _tenantInfo = tenantInfo;
    
    public FtpConnectInfo GenerateFileShareInfo()
    {
        return GenerateFtpInfo(_tenantInfo);
    }

    private FtpConnectInfo GenerateFtpInfo(TenantInfo tenantInfo)
    {
        var authentication = JaldaLinContext.GLobalFileContext.FileConnectionInfos[FSProviderType.AzureFileShare.GetDescription()].Authentication;

        var ftpInfo = new FtpConnectInfo
        {
            Authentication = authentication,
            Port = 445,
            Protocol = FtpProtocol.Smb,
            ProviderType = FSProviderType.AzureFileShare
        };

        ftpInfo.RootPath = CreateShareNameForTenant(tenantInfo, ftpInfo);

        return ftpInfo;
    }
    

    private string CreateShareNameForTenant(TenantInfo tenantInfo, FtpConnectInfo ftpInfo)
    {
        try
        {
            var tenantSharePrefix = "FS";
            // Example: a GUID without hyphens is 32 hex characters, so each name is FS plus 32
            // characters, 34 in all; the name does not depend on the tenant, and every call yields
            // a new one.
            return tenantSharePrefix + Guid.NewGuid().ToString().Replace("-", "");
        }
        catch (Exception ex)
        {
            throw new FSException(ex.Message);
        }
    }
    
    private string CreateDebugShareNameForTenant(TenantInfo tenantInfo, FtpConnectInfo ftpInfo)
    {
        var baseName = tenantInfo.Name + "-debug";
        var shares = GetAllShareNames(ftpInfo);

        // Starts from the tenant name plus -debug and lets GetUniqueName pick a variant for which
        // the predicate reports no existing share.
        return baseName.GetUniqueName(name => !shares.Contains(name));
    }

    private IEnumerable<string?> GetAllShareNames(FtpConnectInfo ftpInfo)
    {
        // The consumer key and secret serve as the storage account name and account key in the
        // connection string.
        var accountName = ftpInfo.Authentication.ConsumerKey.Value;
        var accountKey = ftpInfo.Authentication.ConsumerSecret.Value;

        var connectionString = $"DefaultEndpointsProtocol=https;AccountName={accountName};AccountKey={accountKey};EndpointSuffix=core.windows.net";
        var serviceClient = new ShareServiceClient(connectionString);

        // The sequence is lazy: each enumeration, such as each Contains call in the uniqueness
        // check, lists the shares from the service again.
        return serviceClient.GetShares().Select(share => share.Name);
    }
}
