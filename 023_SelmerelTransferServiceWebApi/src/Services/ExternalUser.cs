/*
 * Identity user type with no members beyond those of IdentityUser.
 */
using Microsoft.AspNetCore.Identity;

namespace Selmerel.TransferServiceWebApi.Services
{
    public class ExternalUser : IdentityUser
    {
        public ExternalUser() : base()
        {
        }
    }
}
