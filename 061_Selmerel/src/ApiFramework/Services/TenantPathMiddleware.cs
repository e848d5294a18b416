/*
 * Takes the tenant from the first URL segment, records it for the request and in TenantContext,
 * and strips it from the path before later middleware sees it. Null paths, the Cpe product type
 * and any path containing /bot/ pass through untouched.
 */
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts.Server;
using Microsoft.AspNetCore.Http;

namespace Selmerel.ApiFramework.Services;

public class TenantPathMiddleware
{
    private readonly RequestDelegate next;

    public TenantPathMiddleware(RequestDelegate next)
    {
        this.next = next;
    }

    public async Task InvokeAsync(HttpContext context)
    {
        var path = context.Request.Path.Value;
        if (path == null)
        {
            await next(context);
            return;
        }
        
        if (JaldaLinContext.ProductType == ProductType.Cpe)
        {
            await next(context);
            return;
        }
        
        if (!NeedsTenant(context.Request.Path))
        {
            await next(context);
            return;
        }

        if (path.StartsWith('/'))
        {
            var segments = path.Split('/');
            if (segments.Length > 2)
            {
                // Outside cloud deployments the first segment is still removed, but the tenant is
                // always "default". Example: /acme/api/jobs splits into "", "acme", "api", "jobs"
                // (length 4), so the tenant is acme and the path becomes /api/jobs. /acme alone
                // has length 2 and is left unchanged.
                var tenant = JaldaLinContext.IsCloudDeployment ? segments[1] : "default";
                context.Items["TenantName"] = tenant;
                // An unknown tenant is ignored here; Items and the rewritten path are still set.
                try
                {
                    TenantContext.TenantName = tenant;
                }
                catch (TenantNotFoundException)
                {
                }
                context.Request.Path = new PathString("/" + string.Join("/", segments.Skip(2))); // Remove tenant from the request path
            }
        }

        await next(context);
    }

    private bool NeedsTenant(string path)
    {
        return !path.Contains("/bot/");
    }
}
