/*
 * Links a named reference that has cardinality to a dictionary item, held both as an object and as
 * a name.
 */
using Selmerel.Core;

namespace Selmerel.Edi
{
    public interface IRefNode : ISupportsCardinality, INamed
    {
        EdiBase DictionaryItem { get; set; }
        string DictionaryItemName { get; set; }
        bool IsRequired { get; set; }
        EdiRepositoryType Repository { get; set; }
    }
}
