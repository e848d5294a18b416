/*
 * Returns the tenant's stored cloud file connection settings. It opens a connection on the host's
 * database and queries cloud resources of the CloudFileConnection type. It then deserializes the
 * first match's XML Data into FtpConnectInfo. The action is hidden from API explorer listings.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts.Base;
using Selmerel.Localization;
using Selmerel.Oql;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers;

[Authorize(Policy = "SelmerelUserRequirement")]
[Authorize(Policy = "BasicAuthRequirement")]
[Authorize(Policy = "TenantRequirement")]
[ApiController]
[Route("api")]
public class CloudResourceController : ApiControllerBaseWithTenant
{
    public CloudResourceController(IProvidesHost tenantService, ServiceProvider serviceProvider) : base(tenantService,
        serviceProvider)
    {
    }
    
    [ApiExplorerSettings(IgnoreApi = true)]
    [HttpGet("GetCloudFileConnection")]
    public ActionResult<FtpConnectInfo> GetCloudFileConnection()
    {
        var persister = new CloudResourcePersister(Host.DbInfo);
        // The using declaration disposes the connection when the method returns, after both the
        // query and the deserialization.
        using var conn = persister.CreateAndOpenConnection();
        
        // If several such resources exist, only the first one in query order is used.
        var ftpConnection = persister.Query(new CloudResourceFilter{ResourceType = CloudResourceType.CloudFileConnection}, conn).FirstOrDefault();
        if (ftpConnection == null || string.IsNullOrWhiteSpace(ftpConnection.Data))
        {
            // A missing resource and blank Data both produce NullFtpConnectInfo rather than an
            // error status.
            return new NullFtpConnectInfo();
        }

        return (FtpConnectInfo)XmlConverter.XmlToClassObject(ftpConnection.Data, typeof(FtpConnectInfo));
    }
}
