/*
 * Finds the context data object of a flow document's REST request item. Both entry points go from
 * context to document, take the first action whose item data is a REST request, and return its
 * ContextData through IHasContextData. A null context, a null document or no such action each
 * yield null.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;

namespace Selmerel.Transfer;

public class RestContextDataObjectProvider
{
    public static IDataObject GetContextData(IFlowContext context)
    {
        return GetContextData(context?.DocumentContext);
    }

    public static IDataObject GetContextData(FlowDocumentContext context)
    {
        var document = context?.Document;
        if (document != null)
        {
            return GetDataObject(document);
        }

        return null;
    }

    private static IDataObject GetDataObject(FlowDocument document)
    {
        var item = GetItemData(document);
        if (item == null)
        {
            return null;
        }

        var obj = ((IHasContextData)item).ContextData;
        return obj;
    }

    private static IFlowItemData GetItemData(FlowDocument document)
        => document?.Actions.FirstOrDefault(x => x.ItemData is DataflowItemDataRestRequest)
               ?.ItemData;
}
