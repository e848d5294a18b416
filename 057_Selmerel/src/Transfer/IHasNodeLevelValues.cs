/*
 * Holds settable node-specific values plus a read-only HasNodeLevelValues flag.
 */
namespace Selmerel.Transfer
{
    public interface IHasNodeLevelValues
    {
        NodeLevelValuesBase NodeSpecificValues { get; set; }

        public bool HasNodeLevelValues { get; }
    }
}
