/*
 * Column-reordering commands, each working out a destination index for one column and then moving
 * it there in the dataset's metadata. The base class records where the column currently sits,
 * checks that the column exists and that the destination index is valid, and builds the moved
 * metadata. Subclasses differ only in how they set DestinationIndex. The fixed-index, left and
 * right variants assign it in OnVerify, while the start, end, before and after variants set it in
 * an initializer or at the top of BuildInfo. BuildInfo moves the column to whatever
 * DestinationIndex holds when it runs, so the variants that assign it in OnVerify need
 * verification to have run first.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

public abstract class AtlMoveKeyBase : AtlCommand, ISupportsDestinationDataset
{
    protected AtlMoveKeyBase()
    {
    }

    /// <summary>
    /// Wraps a bare identifier in a new column node, so a command built this way has a Column and
    /// never a null one.
    /// </summary>
    protected AtlMoveKeyBase(AeIdentifier columnName)
    {
        Column = new AtlColumn(columnName);
    }

    protected AtlMoveKeyBase(AtlColumn column)
    {
        Column = column;
    }

    /// <summary>
    /// Set as a side effect of BuildInfo. It holds the column's position before the move, not after
    /// it.
    /// </summary>
    public int SourceIndex { get; set; }
    /// <summary>
    /// Virtual so that AtlMoveToStart can give it a starting value of 0 without any extra code.
    /// </summary>
    public virtual int DestinationIndex { get; set; }
    public AtlColumn Column { get; init; }
    public AeIdentifier DestinationDataset { get; set; }

    /// <summary>
    /// The column node is visited before the generic move callback. Subclasses then add their own
    /// callback after calling this.
    /// </summary>
    public override void Accept(AtlVisitor visitor)
    {
        Column?.Accept(visitor);
        visitor.MoveColumnKey(this);
    }

    /// <summary>
    /// The source index is looked up in the previous command's metadata. The move itself is passed
    /// as a deferred action on the previous dataset's metadata, and that action reads
    /// DestinationIndex at the point the base helper invokes it.
    /// </summary>
    public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
    {
        SourceIndex = previousCommand.Meta.GetElementIndex(Column.Name.Token);
        return BuildInfo(previousCommand, () => previousCommand.Dataset?.Meta.MoveElement(Column.Name.Token, DestinationIndex));
    }

    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
    {
        script.VerifyElementExists(Column, previousCommand.Meta);
        script.VerifyElementIndex(TextRange, DestinationIndex, previousCommand);
    }
}

/// <summary>
/// Base for moves whose target is an absolute position. SpecifiedIndex is only read by
/// AtlMoveToSpecifiedIndex.
/// </summary>
public abstract class AtlMoveToSpecified : AtlMoveKeyBase
{
    public AeConstant SpecifiedIndex { get; init; }

    protected AtlMoveToSpecified()
    {
    }

    protected AtlMoveToSpecified(AtlColumn column) : base(column)
    {
    }

    public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
    {
        return base.BuildInfo(script, previousCommand);
    }
}

public class AtlMoveToSpecifiedIndex : AtlMoveToSpecified
{
    public AtlMoveToSpecifiedIndex()
    {
    }

    public AtlMoveToSpecifiedIndex(AtlColumn column, AeConstant destinationIndex) : base(column)
    {
        this.SpecifiedIndex = destinationIndex;
    }

    public override void Accept(AtlVisitor visitor)
    {
        base.Accept(visitor);
        visitor.MoveToSpecifiedIndex(this);
    }

    /// <summary>
    /// Replaces the base verification with a single range check against the previous column count.
    /// It also assigns DestinationIndex, which BuildInfo later uses.
    /// </summary>
    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
    {
        this.DestinationIndex = Convert.ToInt32(SpecifiedIndex.Value);

        // Valid indexes run from 0 to Count - 1. For example, with 5 columns an index of 5 is
        // rejected, and the message reports 4 as the maximum.
        if (DestinationIndex <= -1 || DestinationIndex >= previousCommand.Meta.Elements.Count)
        {
            script.AddError(SpecifiedIndex.TextRange, "The column '{0}' cannot be moved to index '{1}', index must be >=0 and <= '{2}'.", Column.Name.Token, this.DestinationIndex, previousCommand.Meta.Elements.Count - 1);
        }
    }
}

public class AtlMoveToStart : AtlMoveToSpecified
{
    public AtlMoveToStart()
    {
    }

    public AtlMoveToStart(AtlColumn column) : base(column)
    {
    }

    /// <summary>
    /// Fixed at the first position. The inherited OnVerify checks the index, and BuildInfo moves
    /// the column there.
    /// </summary>
    public override int DestinationIndex { get; set; } = 0;
    public override void Accept(AtlVisitor visitor)
    {
        base.Accept(visitor);
        visitor.MoveToStart(this);
    }
}

public class AtlMoveToEnd : AtlMoveToSpecified
{
    public AtlMoveToEnd()
    {
    }

    public AtlMoveToEnd(AtlColumn column) : base(column)
    {
    }

    public override void Accept(AtlVisitor visitor)
    {
        base.Accept(visitor);
        visitor.MoveToEnd(this);
    }

    public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
    {
        // Set from the previous column count just before the move. For example, 6 columns gives
        // index 5.
        DestinationIndex = previousCommand.Meta.Elements.Count - 1;
        return base.BuildInfo(script, previousCommand);
    }
}

/// <summary>
/// Base for moves that are relative to the column's current position. Displacement is a constant
/// from the script.
/// </summary>
public abstract class AtlMoveByDisplacement : AtlMoveKeyBase
{
    protected AtlMoveByDisplacement()
    {
    }

    protected AtlMoveByDisplacement(AtlColumn column) : base(column)
    {
    }

    public AeConstant Displacement { get; init; }
}

public class AtlMoveToLeft : AtlMoveByDisplacement
{
    public AtlMoveToLeft()
    {
    }

    public AtlMoveToLeft(AtlColumn column, AeConstant displacement) : base(column)
    {
        this.Displacement = displacement;
    }

    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
    {
        // Computed from the column's current index in the previous metadata. For example, index 1
        // moved left by 3 gives -2.
        var tempDestinationIndex = previousCommand.Meta.GetElementIndex(Column.Name.Token) - Convert.ToInt32(Displacement.Value);
        // The stored index is clamped to 0. The error below is based on the unclamped value, so an
        // overshoot is still reported.
        DestinationIndex = Math.Max(0, tempDestinationIndex);
        if (tempDestinationIndex < 0)
        {
            script.AddError(Displacement.TextRange, "Cannot move column '{0}' to left by {1}.", Column.Name.Token, Displacement.Value);
        }
    }

    public override void Accept(AtlVisitor visitor)
    {
        base.Accept(visitor);
        visitor.MoveToLeft(this);
    }
}

public class AtlMoveToRight : AtlMoveByDisplacement
{
    public AtlMoveToRight()
    {
    }

    public AtlMoveToRight(AtlColumn column, AeConstant displacement) : base(column)
    {
        Displacement = displacement;
    }

    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
    {
        // For example, with 4 columns, index 2 moved right by 2 gives 4. That value is not below
        // the count, so the error below is raised.
        var tempDestinationIndex = previousCommand.Meta.GetElementIndex(Column.Name.Token) + Convert.ToInt32(Displacement.Value);
        DestinationIndex = Math.Max(0, tempDestinationIndex);
        if (DestinationIndex >= previousCommand.Meta.Elements.Count)
        {
            script.AddError(Displacement.TextRange, "Cannot move column '{0}' to right by {1}.", Column.Name.Token, Displacement.Value);
        }
    }

    public override void Accept(AtlVisitor visitor)
    {
        base.Accept(visitor);
        visitor.MoveToRight(this);
    }
}

/// <summary>
/// Base for moves placed relative to another column. Both columns must exist, and they must differ.
/// </summary>
public abstract class AtlMoveWrtColumn : AtlMoveKeyBase
{
    protected AtlMoveWrtColumn()
    {
    }

    protected AtlMoveWrtColumn(AtlColumn column, AtlColumn destColumn) : base(column)
    {
        DestinationColumn = destColumn;
    }

    public AtlColumn DestinationColumn { get; init; }

    /// <summary>
    /// The destination column is visited first, then the moved column and the move callback through
    /// the base.
    /// </summary>
    public override void Accept(AtlVisitor visitor)
    {
        DestinationColumn.Accept(visitor);
        base.Accept(visitor);
    }

    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
    {
        // The base checks run first, then the destination column is checked for existence, then
        // the two columns are checked against each other.
        base.OnVerify(script, previousCommand);
        script.VerifyElementExists(DestinationColumn, previousCommand.Meta);
        script.CheckIfSourceAndDestinationAreSame(Column, DestinationColumn);
    }
}

public class AtlMoveBeforeColumn : AtlMoveWrtColumn
{
    public AtlMoveBeforeColumn()
    {
    }

    public AtlMoveBeforeColumn(AtlColumn column, AtlColumn destColumn) : base(column, destColumn)
    {
    }

    public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
    {
        var sourceIndex = previousCommand.Meta.GetElementIndex(Column.Name.Token);
        var targetIndex = previousCommand.Meta.GetElementIndex(DestinationColumn.Name.Token);
        // If the source is right of the target, it takes the target's slot and pushes the target
        // right. Otherwise target - 1 is used, which is the target's position once the source is
        // taken out. For example, moving index 0 before index 2 gives 1.
        DestinationIndex = sourceIndex > targetIndex ? targetIndex : targetIndex - 1;
        return base.BuildInfo(script, previousCommand);
    }
}

public class AtlMoveAfterColumn : AtlMoveWrtColumn
{
    public AtlMoveAfterColumn()
    {
    }

    public AtlMoveAfterColumn(AtlColumn column, AtlColumn destColumn) : base(column, destColumn)
    {
    }

    public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
    {
        var sourceIndex = previousCommand.Meta.GetElementIndex(Column.Name.Token);
        var targetIndex = previousCommand.Meta.GetElementIndex(DestinationColumn.Name.Token);
        // If the source is left of the target, the target's index is used, because the target's
        // position drops by one once the source is taken out. Otherwise the source goes at target
        // + 1. For example, moving index 3 after index 0 gives 1.
        DestinationIndex = sourceIndex < targetIndex ? targetIndex : targetIndex + 1;
        return base.BuildInfo(script, previousCommand);
    }
}
