/*
 * Copies the bearer token and the signed-in user for each request into TenantContext before
 * passing the request on. Each is cleared to null when absent, so no earlier value is left in
 * place.
 */
using System.Threading.Tasks;
using Selmerel.Core;
using Microsoft.AspNetCore.Http;

namespace Selmerel.ApiFramework.Services;

public class UserContextMiddleware
{
    private readonly RequestDelegate _next;

    public UserContextMiddleware(RequestDelegate next)
    {
        _next = next;
    }

    public async Task InvokeAsync(HttpContext context)
    {
        // Set the token inside the TenantContext
        SetAuthTokenToContext(context);
        
        // Set logged in user to Tenant context
        SetUserContext(context);

        await _next(context);
    }
    
    private void SetAuthTokenToContext(HttpContext context)
    {
        if (context.Request.Headers.TryGetValue("Authorization", out var token) && !string.IsNullOrWhiteSpace(token))
        {
            // Removes every "Bearer" occurrence case-insensitively and trims, so "bearer abc123"
            // becomes "abc123".
            TenantContext.AuthToken = token.ToString().Replace("Bearer", "", System.StringComparison.OrdinalIgnoreCase).Trim();
        }
        else
        {
            TenantContext.AuthToken = null;
        }
    }

    private void SetUserContext(HttpContext context)
    {
        if(context is null)
        { 
            TenantContext.User = null;
            return;
        }
        // Only a User object stored under the "Internal.User" item is accepted; a missing item or
        // any other type clears the user.
        if (!context.Items.TryGetValue("Internal.User", out var value))
        {
            TenantContext.User = null;
            return;
        }

        if (value is User user)
            TenantContext.User = user;
        else
            TenantContext.User = null;
    }
}
