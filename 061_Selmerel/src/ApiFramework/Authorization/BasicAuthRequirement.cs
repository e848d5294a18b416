/*
 * Empty marker requirement that BasicAuthRequirementHandler evaluates.
 */
using Microsoft.AspNetCore.Authorization;

namespace Selmerel.ApiFramework.Authorization
{
    public class BasicAuthRequirement : IAuthorizationRequirement
    {
    }
}
