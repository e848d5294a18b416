/*
 * Declares an empty public class with no members or behavior.
 */
namespace Selmerel.DynamicsCrm
{
    public class CrmAssemblyMarker
    {
    }
}
