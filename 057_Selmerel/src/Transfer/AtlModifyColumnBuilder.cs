/*
 * Applies an ATL column modification to an Expression action that carries the current layout. A
 * non-empty new header renames the column: maps that end at the old field are redirected, then the
 * layout field is renamed. Header, data type and expression are each replaced only when the script
 * supplies a value; otherwise the field keeps its current value.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Parsers.Atl;

namespace Selmerel.Transfer
{
    internal class AtlModifyColumnBuilder : AtlCommandFlowBuilder
    {
        public AtlModifyColumnBuilder(AtlCommand command) : base(command)
        {
        }

        protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
        {
            var command = (AtlModifyColumn)Command;
            var action = context.AddActionWithSameLayout(command, "Expression", context.GetUniqueActionNameFromActionNameProvider(command), true);
            var layout = action.GetLayout();
            var columnName = command.Column.Name.Token;
            var field = layout.Fields[columnName, true];
            HandleColumnRename();
            field.Header = command.Column.Header?.Token ?? field.Header;
            field.DataType = command.Column.DataType?.Type ?? field.DataType;
            field.Expression = command.Column.Expression?.Expression?.Expression ?? field.Expression;
            field.Expression = field.Expression;


            return action;

            // For example, renaming Price to Cost in action Expr retargets maps ending at
            // Expr.Price to Expr.Cost before the layout field is renamed. A null or empty header
            // leaves everything unchanged.
            void HandleColumnRename()
            {
                string newName = (command.Column.Header?.Token  != null)? command.Column.Header?.Token : null;
                
                if(string.IsNullOrEmpty(newName))
                {
                    return;
                }
                context.Dataflow.Maps.Where(item => item.End == action.Name + "." + columnName)
                    .ForEach(item => item.End = action.Name + "." + newName);
                layout.Fields.Rename(columnName, newName);
            }
        }
    }
}
