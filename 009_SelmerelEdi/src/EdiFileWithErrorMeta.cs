/*
 * Copies a file meta's name, first child and first two referenced entries, then appends the meta
 * of the transaction set error Errors member.
 */
using Selmerel.Core;

namespace Selmerel.Edi;

[Serializable]
public class EdiFileWithErrorMeta : WrapperMetaObject
{
    public EdiFileWithErrorMeta(EdiFileMeta ediFileMeta)
    {
        if (ediFileMeta == null)
            return;

        Name = ediFileMeta.Name;
        // The source needs two referenced entries and one child, or indexing throws.
        AddReferenced(ediFileMeta.Referenced[0]);
        AddChild(ediFileMeta.Children[0]);
        AddReferenced(ediFileMeta.Referenced[1]);

        SetErrorMeta();
    }

    private void SetErrorMeta()
    {
        var errorMeta = NetMetaCache.GetMeta(typeof(EdiTransactionSetError), "Errors");
        AddChild(errorMeta);
    }
}
