using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

/// <summary>
/// Replaces the signed-in user's password: CurrentPassword proves the user, Password is the new
/// one and ConfirmPassword repeats it.
/// </summary>
public class ChangePasswordModel
{
    [Required]
    public string CurrentPassword { get; set; }

    [Required]
    public string Password { get; set; }

    [Compare(nameof(Password))]
    public string ConfirmPassword { get; set; }
}
