/*
 * Authorization requirement holding the role names an endpoint accepts; a null params array is
 * stored as an empty sequence, so the handler can enumerate it without a null check.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Authorization;

namespace Selmerel.ApiFramework
{
    public class CloudPortalUserRequirement : IAuthorizationRequirement
    {
        public IEnumerable<string> AllowedRoles { get; }

        public CloudPortalUserRequirement(params string[] allowedRoles)
        {
            this.AllowedRoles = allowedRoles ?? Enumerable.Empty<string>();
        }
    }
}
