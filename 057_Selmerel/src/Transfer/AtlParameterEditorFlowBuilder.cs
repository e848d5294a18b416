/*
 * Turns the parameters of one ATL command into a one-action dataflow document whose placeholder
 * action lists them for editing. The constructor collects the parameters once. BuildDocument can
 * be called any number of times, and each call makes a new document over the same parameter
 * objects.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public class AtlParameterEditorFlowBuilder
    {
        private readonly ParameterInfoList Parameters = [];

        public AtlParameterEditorFlowBuilder(AtlCommand command)
        {
            // Every parameter becomes a String single value, whatever its source, with the value
            // expression's text as its current value.
            ParameterInfoBase BuildParameter(AtlSourceActionParameter parameter)
            {
                return new ParameterInfoSingleValue(parameter.Name.Expression, DataType.String)
                {
                    CurrentValueStr = parameter.Value.Expression.Expression
                };
            }
            
            // Commands without parameter support leave the list empty, and the placeholder then
            // gets no parameters.
            if (command is ISupportsCommandParameters supportedParameters)
            {
                Parameters.AddRange(supportedParameters.Parameters.Select(BuildParameter));
            }
        }

        public DataflowDocument BuildDocument()
        {
            var dfDoc = new DataflowDocument
            {
                Name = nameof(DataflowItemDataPlaceholder)
            };

            var dfPlaceholder = new FlowDocumentItemAction("Placeholder", "Placeholder");
            // The cast throws unless an action of type Placeholder carries
            // DataflowItemDataPlaceholder data.
            var dfPlaceholderDetail = (DataflowItemDataPlaceholder)dfPlaceholder.ItemData;
            dfPlaceholderDetail.ParametersToEdit.AddRange(Parameters);
            dfDoc.AddAction(dfPlaceholder, false);

            return dfDoc;
        }
    }
}
