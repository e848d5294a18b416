/*
 * Lets an implementer process shared connection info, which does nothing by default.
 */
namespace Selmerel.Transfer;

public interface IAppliesSharedConnectionInfo
{
    void ProcessConnectionInfo()
    {
    }
}
