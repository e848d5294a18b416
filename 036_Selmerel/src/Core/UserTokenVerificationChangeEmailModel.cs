using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

/// <summary>
/// Adds a required new email address, in address format, to the base token verification fields.
/// </summary>
public class UserTokenVerificationChangeEmailModel: UserTokenVerificationModel
{
    [Required]
    [EmailAddress]
    public string NewEmail { get; set; }
}
