/*
 * Picks what an EndpointResult sends back: its file stream when one is set, otherwise the result
 * itself with its text content.
 */
using Microsoft.AspNetCore.Mvc;

namespace Selmerel.ApiFramework.Services
{
    public static class EndpointResultExtensionMethods
    {
        public static IActionResult GetObject(this EndpointResult response) 
        {
            if (response.FileStreamResult != null)
                return response.FileStreamResult;

            return response;
        }
    }
}
