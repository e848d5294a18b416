/*
 * Value-type payload carrying one email, so each copy is independent.
 */
namespace Selmerel.DataContracts;

public struct GetUserProfileDTO
{
    public string Email { get; set; }
}
