/*
 * Applies to every document and rebuilds its combined variables action on each event. Process adds
 * or updates that action, records it as the document's VariableAction, then overwrites the
 * parameter list of every other parameter action with the combined entries.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    internal class ParameterDocumentProcessorBuildVariablesObject : ParameterDocumentProcessorBase
    {
        public override bool IsApplicable(FlowDocument document, Job job = null)
        {
            return true;
        }

        public override void Process(FlowDocument document, DocumentEvents documentEvent, Job job = null, IJobMonitoringInfo info = null)
        {
            var variablesAction = document.GetVariablesAction();
            // Matched by name: if an action with that name exists it is updated, otherwise the
            // combined action is added.
            if (document.Actions.Contains(variablesAction.Name))
                document.Update(variablesAction);
            else
                document.AddAction(variablesAction, false);

            document.VariableAction = variablesAction;

            CopyGlobalVariablesToAllInstances(document, variablesAction);
        }

        private static void CopyGlobalVariablesToAllInstances(FlowDocument document, FlowDocumentItemAction combined)
        {
            // The snapshot is taken before the loop, so Actions is not enumerated while
            // document.Update runs.
            var parameterActions = document.Actions.Where(item => item.ItemData is DataflowItemDataParameter).ToArray();
            var combinedParameters = (DataflowItemDataParameter)combined.ItemData;

            foreach (var action in parameterActions)
            {
                // The combined action is skipped because clearing its own list would empty the
                // source before anything is copied.
                if (action == combined)
                    continue;

                var data = (DataflowItemDataParameter)action.ItemData;
                data.Parameters.Clear();
                foreach (ParameterInfoBase param in combinedParameters.Parameters)
                    data.Parameters.Add(param);

                document.Update(action);
            }
        }
    }
}
