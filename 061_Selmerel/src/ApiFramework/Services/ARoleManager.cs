using System.Collections.Generic;
using Selmerel.Core;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;

namespace Selmerel.ApiFramework.Services
{
    /// <summary>
    /// Role manager for Role with no added behaviour; it exists so the Role type can be registered
    /// with its own manager.
    /// </summary>
    public class ARoleManager : RoleManager<Role>
    {
        public ARoleManager(IRoleStore<Role> store, IEnumerable<IRoleValidator<Role>> roleValidators,
            ILookupNormalizer keyNormalizer, IdentityErrorDescriber errors, ILogger<ARoleManager> logger)
            : base(store, roleValidators, keyNormalizer, errors, logger)
        {
        }
    }
}
