using System;
using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

/// <summary>
/// A user to register. Password is required only for users who sign in with Lorlavia
/// authentication; directory users (Windows, Entra ID) register without one.
/// </summary>
public class RegisterModel
{
    [Required]
    public string UserName { get; set; }

    [Required]
    [EmailAddress]
    public string Email { get; set; }

    [OptionalIfActiveDirectoryUser(UserAuthenticationProvider.Lorlavia)]
    public string Password { get; set; }

    public string FirstName { get; set; }

    public string MiddleName { get; set; }

    public string LastName { get; set; }

    public UserAuthenticationProvider UserAuthenticationProvider { get; set; } = UserAuthenticationProvider.Lorlavia;

    public Guid? OrganizationId { get; set; }
}
