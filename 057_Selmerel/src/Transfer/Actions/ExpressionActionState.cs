using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Actions
{
    /// <summary>
    /// Represents a configuration state for an Expression control action for write operations.
    /// </summary>
    public class ExpressionActionState : BaseLayoutActionState
    {
        /// <summary>
        /// If false, the fields of the expression object type will be loaded to the action's layout. The <see cref="Fields"/> property will be cleared.
        /// If true, an expression generator will be used to populate the fields of the expression object type. The <see cref="Fields"/> property will be populated.
        /// </summary>
        public bool UseExpressionGenerator { get; set; } = true;
    }
}
