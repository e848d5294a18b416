/*
 * Says whether a detached call can be pushed down, builds one SqlExpression from its argument
 * expressions, and collects messages.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal interface IDetachedPushdownProcessor
    {
        bool CanPushdownDetached { get; }

        List<string> Messages { get; }

        SqlExpression Pushdown(SqlExpression[] args);
    }
}
