/*
 * Base for record transformations that test a single route condition: elements can be added at any
 * path, every path counts as both input and output, and a rename rewrites the paths in the
 * condition's expression.
 */
using System.Linq.Expressions;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public abstract class DataflowItemDataSingleConditionBase : DataflowItemDataExpressionListBase
    {
        public DataflowItemDataSingleConditionBase() => Layout = new RecordLayout();

        /// <summary>
        /// The condition being tested;
        /// </summary>
        public DataflowRouteCondition Condition { get; set; } = new();

        protected abstract DataType DataType { get; }

        public override bool SupportsTreeLayout => true;

        /// <inheritdoc/>
        public override bool CanAddElement(string objectPath) => true;

        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);
            // Condition has a public setter and can be set to null; in that case the rename leaves
            // it alone.
            if (Condition != null)
            {
                Condition.ExpressionText =
                    RenameExpressionPaths(Condition.ExpressionText, oldName, newName);
            }
        }

        /// <inheritdoc/>
        public override MetaUsage GetPathUsage(ObjectPath path) => MetaUsage.Both;
    }
}
