/*
 * Resolves the current tenant, user and host for code that needs them. TenantService reads the
 * tenant name that TenantPathMiddleware stored in HttpContext.Items, and the user from the
 * context's identity. TenantServiceWithoutContext is for use where no HTTP context exists. It only
 * resolves hosts by explicit name and throws InvalidOperationException for every context-based
 * member.
 */
using System;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Microsoft.AspNetCore.Http;

namespace Selmerel.ApiFramework.Services;

public class TenantService : TenantServiceWithoutContext
{
    /// <summary>
    /// Captured once in the constructor, so the instance reflects only the request that was current
    /// when it was created.
    /// </summary>
    private readonly HttpContext _HttpContext;

    public TenantService(IHttpContextAccessor httpContextAccessor)
    {
        _HttpContext = httpContextAccessor.HttpContext;
    }
    public override IServerComponentHost GetCurrentServer()
    {
        var tenant = GetCurrentTenantName();
        return JaldaLinContext.TenantManager?.GetServer(tenant);
    }


    public override string GetCurrentUsername()
    {
        return _HttpContext?.User.Identity?.Name;
    }

    public override string GetCurrentTenantName()
    {
        return _HttpContext.Items["TenantName"]?.ToString();
    }

    /// <summary>
    /// Returns the first dot-separated label, or "default" when there is no dot: a.b.c gives "a",
    /// and localhost gives "default".
    /// </summary>
    public override string GetSubdomain(string host)
    {
        var parts = host.Split('.');
        if (parts.Length < 2)
            return "default";

        return parts[0];
    }
}

public class TenantServiceWithoutContext : IProvidesHost
{
    public virtual IServerComponentHost GetCurrentServer()
    {
        throw new InvalidOperationException(Messages.TenantServiceDoesNotHaveAccessToHttpContext.Text);
    }

    public IServerComponentHost GetHost(string subdomain)
    {
        return JaldaLinContext.TenantManager.GetServer(subdomain);
    }

    public virtual string GetCurrentUsername()
    {
        throw new InvalidOperationException(Messages.TenantServiceDoesNotHaveAccessToHttpContext.Text);
    }

    public virtual string GetCurrentTenantName()
    {
        throw new InvalidOperationException(Messages.TenantServiceDoesNotHaveAccessToHttpContext.Text);
    }

    public virtual string GetSubdomain(string host)
    {
        throw new InvalidOperationException(Messages.TenantServiceDoesNotHaveAccessToHttpContext.Text);
    }
}
