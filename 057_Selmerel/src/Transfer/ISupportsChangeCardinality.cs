/*
 * Reports whether cardinality can change at a given object path.
 */
namespace Selmerel.Transfer
{
    public interface ISupportsChangeCardinality
    {
        bool CanChangeCardinality(string objectPath);
    }
}
