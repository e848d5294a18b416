/*
 * Holds the request preprocessors, next to the tenant and service-provider wiring that
 * ApiControllerBaseWithTenant provides to publishing controllers.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.TransferServiceSkeleton.Services;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    public class PublishingControllerBase : ApiControllerBaseWithTenant
    {
        /// <summary>
        /// Exposed to subclasses. PublishingController also hands the same instance to its endpoint
        /// executer.
        /// </summary>
        protected readonly IRequestPreprocessors RequestPreprocessors;

        public PublishingControllerBase(IProvidesHost tenantService, IRequestPreprocessors requestPreprocessors,
            ServiceProvider serviceProvider)
            : base(tenantService, serviceProvider)
        {
            RequestPreprocessors = requestPreprocessors;
        }
    }
}
