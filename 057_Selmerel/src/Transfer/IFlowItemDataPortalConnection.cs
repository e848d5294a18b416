/*
 * Base settings for flow items that talk to a portal: the API URL and the user name and password
 * used with it.
 */
namespace Selmerel.Transfer;

public interface IFlowItemDataPortalConnection : IFlowItemData
{
    string ApiUrl   { get; set; }
    string UserName { get; set; }
    string Password { get; set; }
}
