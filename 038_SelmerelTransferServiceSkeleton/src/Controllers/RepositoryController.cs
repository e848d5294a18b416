/*
 * Builds or upgrades the multi-tenant database and the current tenant's repository through
 * MultitenantRepositoryBuilder, using the server's DbInfo and the application config. Both actions
 * first check IsRepositoryConfigured and answer 400 with a localized message when the cluster is
 * not ready. They then run the build inside RunAsyncV, passing the isUpgrade query flag (false by
 * default) straight to the builder. Exceptions that reach an action's catch become a 400 carrying
 * the exception details.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Services;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading.Tasks;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    [ApiController]
    [Route("api/Repository")] //do not change the controller name. It will break the service
    [Authorize(Policy = "SelmerelUserRequirement")]
    [Authorize(Policy = "BasicAuthRequirement")]
    [Authorize(Policy = "TenantRequirement")]
    public class RepositoryController : ApiControllerBaseWithTenant
    {
        /// <inheritdoc />
        public RepositoryController(IProvidesHost tenantService, ServiceProvider serviceProvider)
            : base(tenantService, serviceProvider) { }

        /// <summary>
        /// True only when the host is reachable and the server has a DbInfo that is set. The null
        /// check comes before IsNotSet, so a missing DbInfo short-circuits instead of being
        /// dereferenced.
        /// </summary>
        private bool IsRepositoryConfigured
            => Host.Status != ServerMonitoringStatus.NotReachable
            && Server.DbInfo != null
            && !Server.DbInfo.IsNotSet;

        /// <summary>
        /// Repository - Build MultiTenant Db
        /// </summary>
        [HttpPost("BuildMultiTenantDb")]
        public async Task<ActionResult> BuildMultiTenantDb([FromQuery] bool isUpgrade = false)
        {
            try
            {
                if (!IsRepositoryConfigured)
                {
                    return BadRequest(new ErrorInfo(Localizable.Messages.PleaseConfigureTheClusterAndTryAgain.Text));
                }

                // The builder is created inside the delegate, so all of its work runs under
                // RunAsyncV rather than before the action awaits.
                return await RunAsyncV(
                () =>
                {
                    new MultitenantRepositoryBuilder(Server.DbInfo, AppInitializer.AppConfig).BuildMultiTenantDb(isUpgrade);
                });
            }
            catch (System.Exception exception)
            {
                return BadRequest(new ErrorInfo(exception));
            }
        }
        /// <summary>
        /// Build Tenant Repository
        /// </summary>
        [HttpPost("Build")]
        public async Task<ActionResult> BuildRepository([FromQuery] bool isUpgrade = false)
        {
            try
            {
                if (!IsRepositoryConfigured)
                {
                    return BadRequest(new ErrorInfo(Localizable.Messages.PleaseConfigureTheClusterAndTryAgain.Text));
                }

                return await RunAsyncV(
                () =>
                {
                    var builder = new MultitenantRepositoryBuilder(Server.DbInfo, AppInitializer.AppConfig);
                    // Outside cloud deployments the multi-tenant database is built before the
                    // tenant repository, with the same isUpgrade flag; in cloud deployments only
                    // the tenant step runs.
                    if (!JaldaLinContext.IsCloudDeployment)
                    {
                        builder.BuildMultiTenantDb(isUpgrade);
                    }                   
                    builder.BuildTenantRepoAndAddToMultiTenantDb(isUpgrade);
                });
            }
            catch (System.Exception exception)
            {
                return BadRequest(new ErrorInfo(exception));
            }
        }
    }
}
