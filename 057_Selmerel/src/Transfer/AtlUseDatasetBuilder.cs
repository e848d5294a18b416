/*
 * Switches, by name, the dataset that later commands continue from. It adds no action and returns
 * null instead.
 */
using Selmerel.Parsers.Atl;

namespace Selmerel.Transfer
{
    internal class AtlUseDatasetBuilder : AtlCommandFlowBuilder
    {
        public AtlUseDatasetBuilder(AtlCommand command) : base(command)
        {
        }

        protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
        {
            var commandUseDataset = (AtlUseDataset)Command;

            context.Datasets.SetCurrentDataset(commandUseDataset.Dataset.Token);

            return null;
        }
    }
}
