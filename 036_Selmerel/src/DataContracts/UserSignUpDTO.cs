/*
 * Sign-up input with a password, its confirmation and an email, built on PersistableTableBase.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

public class UserSignUpDTO: PersistableTableBase
{
    public string Password { get; set; }
    public string ConfirmPassword { get; set; }
    public string Email { get; set; }
}
