/*
 * States the input order an implementer needs and the key comparers for it.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IRequiresOrderedInput
    {
        InputOrderType InputOrder { get; }

        KeyComparer[] GetComparers();
    }
}
