/*
 * Exposes an item's expressions with their setters and creates a NetInterpreter for a given flow
 * context.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    public interface IHasExpression
    {
        IEnumerable<ExpressionWithSetter> Expressions { get; }
        NetInterpreter CreateInterpreter(IFlowContext context);
    }
}
