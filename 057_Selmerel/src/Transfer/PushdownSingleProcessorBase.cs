/*
 * Shared base for processors that push one action into the preceding source's query. The action is
 * pushed either attached, through Pushdown, or detached, through Pushdown(args), which returns an
 * expression for the caller.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal abstract class PushdownSingleProcessorBase: PushdownActionProcessorBase, IDetachedPushdownProcessor
{
    /// <summary>
    /// Counts completed detached calls. Subclasses read it while building, before it is
    /// incremented.
    /// </summary>
    protected int PushdownCallCount;
    protected PushdownSingleProcessorBase(DataflowChainItemBase chainItem,
        PushdownContext context, bool isDetached) : base(chainItem, context, isDetached)
    {
        // When context is null, PrecedingSource becomes null.
        PrecedingSource = context?.PushdownSource(PrecedingSource);
    }

    public SqlExpression Pushdown(SqlExpression[] args)
    {
        var output = PushdownDetached(args);
        PushdownCallCount++;
        return output;
    }
    
    public virtual bool CanPushdownDetached => CanPushdown;

    protected abstract SqlExpression PushdownDetached(SqlExpression[] args);

    protected override bool Pushdown()
    {
        var sqlParentAction = Context.PushdownSource(PrecedingSource);
        var sqlParentInfo = CommonPushdownMethods.GetPushdownInfo(sqlParentAction);
        // Converts the parent's query to a mutable one so subclasses can add joins and elements.
        sqlParentInfo.BuildMutableQuery();
        return true;
    }
    
    /// <summary>
    /// Returns an inner join. Temp tables get no database, a missing schema falls back to the
    /// connection's, and a missing alias falls back to name.
    /// </summary>
    protected SqlJoinSimple CreateLookupJoion(string name, TableInfo tableInfo, string alias, bool isTemp = false)
    {
        var join = new SqlJoinSimple();
        join.JoinTable = new SqlTable()
        {
            Database = isTemp ? null : (tableInfo.Database ?? DbInfo.Database),
            Schema = tableInfo.Schema ?? DbInfo.Schema,
            Name = tableInfo.Name,
            Alias = alias ?? name
        };
        join.JoinType = SqlJoinType.Inner;
        return join;
    }
}
