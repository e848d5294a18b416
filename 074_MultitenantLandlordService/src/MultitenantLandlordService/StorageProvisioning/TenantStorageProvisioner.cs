/*
 * Creates a tenant's cloud file share. The connection name is the FTP info's root path, a file
 * context holding only that connection is built, and a cloud directory is created at the
 * protocol-prefixed path for that name.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.MultitenantLandlordService;

namespace MultitenantLandlordService.StorageProvisioning;

public class TenantStorageProvisioner: ITenantStorageProvisioner
{
    private readonly FtpConnectInfo _ftpInfo;

    public TenantStorageProvisioner(FtpConnectInfo ftpInfo)
    {
        _ftpInfo = ftpInfo!;
    }
    
    
    public void CreateTenantCloudStorage()
    {
        CreateShare();
    }
    
    private void CreateShare()
    {
        try
        {
            var connectionName = _ftpInfo.RootPath;
            var context = CreateCloudFileContext(connectionName, _ftpInfo);

            FilePath.CreateCloudDirectory(UriPath.STR_Prot_Cp + connectionName, context);
        }
        catch (Exception ex)
        {
            throw new FSException(ex.Message, ErrorCode.FileUnavailable);
        }
    }

    private SimpleFileContext CreateCloudFileContext(string connectionName, FtpConnectInfo ftpInfo)
    {
        SimpleFileContext context = new(null);
        context.AddFileConnectionInfo(connectionName, ftpInfo);

        return context;
    }
}
