/*
 * Reuses the current action of a dataset that already exists, looked up by the command's dataset
 * name, instead of creating an action.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    internal class AtlReadFromDatasetBuilder : AtlCommandFlowBuilder
    {
        public AtlReadFromDatasetBuilder(AtlCommand command)
            : base(command)
        {
        }

        /// <summary>
        /// This builder creates no action of its own.
        /// </summary>
        protected override bool CreatesNewAction => false;
        protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
        {
            var command = (AtlReadFromDataset) Command;
            var dsInfo = context.Datasets[command.Dataset.Token];
            return  dsInfo.CurrentAction;
        }
    }
}
