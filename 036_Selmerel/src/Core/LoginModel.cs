/*
 * Login input: User is required, and Password carries OptionalIfActiveDirectoryUser, which accepts
 * any value on a LoginModel whatever provider it holds.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

public class LoginModel
{
    private const string _PasswordLabel = "Password";

    [Required]
    public string User { get; set; }

    [OptionalIfActiveDirectoryUser(UserAuthenticationProvider.Lorlavia)]
    public string Password { get; set; }

    public bool RememberMe { get; set; }

    /// <summary>
    /// Finds the descriptor named Password and switches its attribute's provider to
    /// WindowsAuthentication. It stops after the first match and does nothing if no property has
    /// that name.
    /// </summary>
    public void SetPasswordOptional()
    {
        foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(this))
        {
            if (prop.Name != _PasswordLabel)
                continue;

            var att = (OptionalIfActiveDirectoryUser)prop.Attributes[typeof(OptionalIfActiveDirectoryUser)];
            att.UserAuthentication = UserAuthenticationProvider.WindowsAuthentication;
            return;
        }
    }
}
