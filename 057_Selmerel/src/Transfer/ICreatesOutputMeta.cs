/*
 * Creates an output meta object through CreateOutputMeta.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface ICreatesOutputMeta
    {
        IMetaObject CreateOutputMeta();
    }
}
