/*
 * Validation attribute that rejects only a null value outside two exemptions. The checks run in
 * order. A RegisterModel whose provider isn't Lorlavia passes, and any LoginModel passes.
 * Otherwise a null value fails with a localized message.
 */
using System.ComponentModel.DataAnnotations;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core;

/// <summary>
/// Password is required only for a RegisterModel that uses Lorlavia authentication, or for any
/// other model besides LoginModel.
/// </summary>
public class OptionalIfActiveDirectoryUser : ValidationAttribute
{
    public UserAuthenticationProvider UserAuthentication { get; set; }

    public OptionalIfActiveDirectoryUser(UserAuthenticationProvider provider)
    {
        UserAuthentication = provider;
    }

    protected override System.ComponentModel.DataAnnotations.ValidationResult IsValid(object value, ValidationContext validationContext)
    {
        // For example, a RegisterModel using WindowsAuthentication passes with a null password,
        // while one using Lorlavia falls through to the null check.
        if (validationContext.ObjectInstance is RegisterModel register
            && register.UserAuthenticationProvider != UserAuthenticationProvider.Lorlavia)
        {
            return System.ComponentModel.DataAnnotations.ValidationResult.Success;
        }

        if (validationContext.ObjectInstance is LoginModel)
        {
            return System.ComponentModel.DataAnnotations.ValidationResult.Success;
        }

        // Only null fails, so an empty string counts as supplied and passes.
        if (value is null)
        {
            return new System.ComponentModel.DataAnnotations.ValidationResult(Strings.WindowsAuthenticationAttributeRequired);
        }

        return System.ComponentModel.DataAnnotations.ValidationResult.Success;
    }
}
