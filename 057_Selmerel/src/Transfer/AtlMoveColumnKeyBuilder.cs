/*
 * Moves one column to a new position in the layout of the action returned by
 * GetActionForLayoutChange, which is named from the AtlMoveKeyBase type rather than from the
 * command instance. It returns null.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;

namespace Selmerel.Transfer
{
    internal class AtlMoveColumnKeyBuilder : AtlCommandFlowBuilder
    {
        public AtlMoveColumnKeyBuilder(AtlCommand command) : base(command)
        {
        }

        protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
        {
            var keywordType = (AtlMoveKeyBase) Command;
            var action = context.GetActionForLayoutChange(keywordType,
                context.GetUniqueActionNameFromActionNameProvider(typeof(AtlMoveKeyBase)));
            var layout = action.GetLayout();

            // The field's current index is looked up by its name.
            var currentIndex = layout.Fields.IndexOf(keywordType.Column.Name.Token);

            layout.Fields.MoveField(currentIndex, keywordType.DestinationIndex);

            return null;
        }
    }
}
