using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

/// <summary>
/// A developer-portal client user to register. APIProducts holds the user's API products as the
/// XML that User.SetAPIProducts writes.
/// </summary>
public class RegisterClientModel
{
    [Required]
    public string UserName { get; set; }

    [Required]
    [EmailAddress]
    public string Email { get; set; }

    public string Password { get; set; }

    public string FirstName { get; set; }

    public string MiddleName { get; set; }

    public string LastName { get; set; }

    public global::Platform Platform { get; set; }

    public string APIProducts { get; set; }
}
