using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

/// <summary>
/// Sets a new password with the reset token that was mailed to Email.
/// </summary>
public class ResetPasswordModel
{
    [Required]
    [EmailAddress]
    public string Email { get; set; }

    [Required]
    public string Token { get; set; }

    [Required]
    public string Password { get; set; }

    [Compare(nameof(Password))]
    public string ConfirmPassword { get; set; }
}
