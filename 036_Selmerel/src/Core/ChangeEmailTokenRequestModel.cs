using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

/// <summary>
/// Asks for a change-email token for the user with Email, to be sent to NewEmail.
/// </summary>
public class ChangeEmailTokenRequestModel
{
    [Required]
    [EmailAddress]
    public string Email { get; set; }

    [Required]
    [EmailAddress]
    public string NewEmail { get; set; }
}
