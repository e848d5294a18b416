/*
 * Declares an empty public class with no members.
 */
namespace Selmerel.Localization
{
    public class General
    {
    }
}
