using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

/// <summary>
/// Sets a client's new password with the reset token that was mailed to Email.
/// </summary>
public class ResetClientPasswordModel
{
    [Required]
    [EmailAddress]
    public string Email { get; set; }

    [Required]
    public string token { get; set; }

    [Required]
    public string Password { get; set; }
}
