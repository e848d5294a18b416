/*
 * Marker attribute with no members, allowed on properties only.
 */
namespace Selmerel.Core
{
    [AttributeUsage(System.AttributeTargets.Property)]
    public class PersistableColumnIgnoreAttribute : System.Attribute
    {
    }
}
