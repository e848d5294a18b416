/*
 * Carries an email for external login; it must be present and email-shaped.
 */
using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

public class ExternalLoginModel
{
    [Required]
    [EmailAddress]
    public string Email { get; set; }
}
