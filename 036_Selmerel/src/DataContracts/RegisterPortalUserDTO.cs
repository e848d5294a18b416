/*
 * Registration input: first and last name, user name, organization name and email, all as strings.
 */
namespace Selmerel.DataContracts;

public class RegisterPortalUserDTO
{
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string UserName { get; set; }
    public string OrganizationName { get; set; }
    public string Email { get; set; }
}
