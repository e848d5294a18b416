/*
 * Accepts a user name only if every character is a letter, digit or one of @ . _ + -. For example,
 * "a.b@c" passes and "a b" fails on the space.
 */
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Microsoft.AspNetCore.Identity;

namespace Selmerel.ApiFramework.Services;

public class CustomUserValidator<TUser> : IUserValidator<TUser> where TUser : User
{
    public Task<IdentityResult> ValidateAsync(UserManager<TUser> manager, TUser user)
    {
        // All is true for an empty name, so an empty name passes, and IsLetterOrDigit also accepts
        // non-Latin letters.
        return Task.FromResult(user.UserName.All(c => char.IsLetterOrDigit(c) || "@._+-".Contains(c))
            ? IdentityResult.Success
            : IdentityResult.Failed(new IdentityError
            {
                Code = "InvalidUserName",
                Description = "Username is invalid, can only contain letters, digits, and email characters."
            }));
    }
}
