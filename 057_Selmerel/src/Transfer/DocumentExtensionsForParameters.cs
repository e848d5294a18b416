/*
 * Extension methods that give a flow document its parameters. ProcessParameters hands the document
 * and an optional job to a DocumentParameterProcessor and runs its resolution. GetInputParameters
 * reads the parameter list of the first action whose item data is parameter data.
 */
using System.Dynamic;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Polly;

namespace Selmerel.Transfer;

public static class DocumentExtensionsForParameters
{
    public static void ProcessParameters(this FlowDocument document, Server.Job job = null)
    {
        var documentParameterProcessor = new DocumentParameterProcessor(document, job);
        documentParameterProcessor.ResolveParameters();
    }

    public static IEnumerable<ParameterInfoBase> GetInputParameters(this FlowDocument document,
        Func<ParameterInfoBase, bool> filter = null)
    {
        var dataflowItemData = document.Actions
            .Select(item => item.ItemData)
            .OfType<DataflowItemDataParameter>()
            .FirstOrDefault();

        if (dataflowItemData == null)
        {
            return [];
        }

        // Only single-value parameters whose direction is not Output count as inputs, and the
        // optional filter narrows them further; the query stays lazy until it is enumerated.
        IEnumerable<ParameterInfoBase> result = dataflowItemData.Parameters
            .OfType<ParameterInfoSingleValue>()
            .Where(item => item.Direction != ParameterDirection.Output);

        if (filter != null)
        {
            result = result.Where(filter);
        }

        return result;
    }
}
