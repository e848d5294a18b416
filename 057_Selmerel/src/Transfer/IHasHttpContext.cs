/*
 * Carries a settable ASP.NET Core HttpContext.
 */
using Microsoft.AspNetCore.Http;

namespace Selmerel.Transfer
{ 
    public interface IHasHttpContext
    {
        HttpContext HttpContext { get; set; }
    }
}
