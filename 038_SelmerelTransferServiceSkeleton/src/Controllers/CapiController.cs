/*
 * Exposes a public endpoint controller under api/capi/. It differs from its base only in choosing
 * the CapiApi request processor list and the matching prefix. Every constructor dependency is
 * passed straight to the base.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.TransferServiceSkeleton.Services;
using MassTransit;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers;

[Route("api/capi/")]
[ApiController]
public class CapiController : PubEndpointController
{
    protected override RequestProcessorListType ProcessorListType => RequestProcessorListType.CapiApi;

    public CapiController(IProvidesHost tenantService,
         IRequestPreprocessors requestPreprocessors,
         HttpContextAccessor httpContextAccessor, 
         IRequestClient<HttpRequestQueueMessage> requestClient, ServiceProvider serviceProvider)
        : base(tenantService, requestPreprocessors, httpContextAccessor, requestClient, serviceProvider)
    {
    }
    
    /// <summary>
    /// Identical to the Route attribute's template; the two strings are kept the same.
    /// </summary>
    protected override string Prefix => "api/capi/";
}
