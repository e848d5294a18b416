/*
 * Flags whether an implementer has destination paths.
 */
namespace Selmerel.Transfer
{
    public interface ISupportsDestinationPaths
    {
        bool HasDestinationPaths { get;  }
    }
}
