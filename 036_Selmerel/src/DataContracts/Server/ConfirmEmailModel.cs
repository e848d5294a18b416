/*
 * Carries an email address and a code, with no checks.
 */
namespace Selmerel.DataContracts.Server
{   
    public class ConfirmEmailModel
    {
        public string Email { get; set; }
        public string Code { get; set; }
    }
}
