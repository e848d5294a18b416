/*
 * One field of an ILayout: header, description, index and a back reference to its layout, plus
 * meta, naming, verification and default-value members.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface ILayoutField : IMetaElement, INamed, IVerifiable, IHasDefaultValue
    {
        string Header { get; }
        string Description { get; }
        int Index { get; }
        ILayout Layout { get; }
    }
}
