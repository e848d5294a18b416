/*
 * Declares an empty public class with no members of its own.
 */
namespace Selmerel.Transfer
{
    public class NodeLevelValuesBase
    {
    }
}
