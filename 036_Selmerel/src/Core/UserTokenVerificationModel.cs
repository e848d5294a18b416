using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

/// <summary>
/// A token (one-time password) to check against the one issued to the user with Email.
/// </summary>
public class UserTokenVerificationModel
{
    [Required]
    [EmailAddress]
    public string Email { get; set; }

    [Required]
    public string Token { get; set; }
}
