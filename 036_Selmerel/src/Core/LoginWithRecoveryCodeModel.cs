/*
 * Carries a recovery code that validation requires to be present.
 */
using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

public class LoginWithRecoveryCodeModel
{
    [Required]
    public string RecoveryCode { get; set; }
}
