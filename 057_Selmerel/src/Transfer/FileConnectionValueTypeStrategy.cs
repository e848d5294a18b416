/*
 * Offers the keys of the document's file connection infos as the choices for a file-connection
 * selector. They come in collection order, with no sorting and no empty entry.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer;

internal sealed class FileConnectionValueTypeStrategy : IPropertyEditorItemSourceStrategy
{
    public FileConnectionValueTypeStrategy(DesignerContext designerContext)
    {
        DesignerContext = designerContext;
    }

    public DesignerContext? DesignerContext { get; }

    public bool CanHandle(ParameterValueType valueType)
    {
        return valueType == ParameterValueType.FileConnectionName;
    }

    public IEnumerable GetItemSource(ParameterPropertyInfo parameter, object dataObject)
    {
        // A null DesignerContext gives an empty sequence instead of null.
        return DesignerContext?.DocumentContext.FileConnectionInfos.Keys as IEnumerable ?? Enumerable.Empty<object>();
    }
}
