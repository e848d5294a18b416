/*
 * Carries a single user name as a request payload.
 */
namespace Selmerel.DataContracts;

public class GetUserInfoByNameRequestDTO
{
    public string UserName { get; set; }
}
