/*
 * Carries the subdomain and email for confirming a sign-up; the copying constructor fills only
 * Email from the sign-up data.
 */
namespace Selmerel.DataContracts;

public class EmailConfirmationDTO
{
    public string Subdomain { get; set; }
    public string Email { get; set; }

    public EmailConfirmationDTO()
    {
    }

    public EmailConfirmationDTO(UserSignUpDTO tenantSignUpDTO)
    {
        Email = tenantSignUpDTO.Email;
    }
}
