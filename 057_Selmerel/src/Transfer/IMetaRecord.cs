using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// A layout element of entity type that is itself a record: it has its own elements and
    /// referenced records.
    /// </summary>
    public interface IMetaRecord : IMetaElement, IMetaObject
    {
    }
}
