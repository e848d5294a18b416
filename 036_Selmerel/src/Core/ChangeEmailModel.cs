using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

/// <summary>
/// Moves a user from Email to NewEmail with the token that was mailed to NewEmail.
/// </summary>
public class ChangeEmailModel
{
    [Required]
    [EmailAddress]
    public string Email { get; set; }

    [Required]
    [EmailAddress]
    public string NewEmail { get; set; }

    [Required]
    public string Token { get; set; }
}
