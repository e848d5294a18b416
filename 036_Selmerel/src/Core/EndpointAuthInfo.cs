/*
 * Declares an empty class with no members.
 */
namespace Selmerel.Core
{
    public class EndpointAuthInfo
    {
    }
}
