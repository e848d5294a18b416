/*
 * Walks an AtlScript's commands in order, letting each command's Accept call back into matching
 * virtual hooks, which do nothing unless a derived visitor overrides them. Process starts the walk
 * only for a non-empty script; each step visits CurrentCommand, moves the index forward and calls
 * RunVisitor again, so the walk is recursive with one level per command. Once the index passes the
 * last command ProcessLastCommand runs, and the status becomes TypeChecked as each level returns.
 * LangExceptions are recorded in the script's messages and then skipped or rethrown depending on
 * ContinueOnError. SeenBefore is shared by every command for the whole walk.
 */
using Selmerel.Parser;
using Selmerel.RulesEngine;
using Selmerel.RulesEngine.Atl;
using LangTextRange = Selmerel.RulesEngine.EditorTextRange;

namespace Selmerel.Parsers.Atl;

public abstract class AtlVisitor
{
    protected AtlVisitor(AtlScript script)
    {
        Script = script;

        CurrentCommand = script.Commands.FirstOrDefault();
        // An index of -1 with a null command marks an empty script.
        currentIndex = script.Commands.Count > 0 ? 0 : -1;
    }

    /// <summary>
    /// Index of CurrentCommand in Script.Commands; MoveToNextCommand increments it before reading.
    /// </summary>
    private int currentIndex = -1;

    /// <summary>
    /// Dependencies seen before in dependency tree.
    /// May be used to check for circular dependencies
    /// </summary>
    public readonly HashSet<string> SeenBefore = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);

    /// <summary>
    /// Continue processing the script if error is found.
    /// Style checking mode requires processing the entire script from start to finish
    /// even if errors are found.
    /// In normal mode, processing continues until errors are found
    /// then it stops.
    /// Default value is true, individual visitors in many cases override this default
    /// and provide/infer a suitable value.
    /// </summary>
    public bool ContinueOnError { get; set; } = true;

    protected AtlCommand CurrentCommand { get; private set; }

    /// <summary>
    /// Falls back to an empty range when no command is current, as after the last command.
    /// </summary>
    protected LangTextRange CurrentCommandTextRange => CurrentCommand?.TextRange ?? new LangTextRange();

    protected AtlScript Script { get; }

    protected void RunVisitor()
    {
        ProcessCommands();
        // Set only after ProcessCommands returns, so it is not set when an exception leaves the
        // walk.
        Script.Status = AtlScriptStatus.TypeChecked;
    }

    private void ProcessCommands()
    {
        // A null CurrentCommand means the walk has passed the end.
        if (CurrentCommand == null)
        {
            ProcessLastCommand();
            return;
        }

        ProcessIntermediateCommands();
    }

    protected virtual void ProcessLastCommand()
    {
    }

    protected virtual void ProcessIntermediateCommands()
    {
        var succeeded = false;
        // Other exception types are not caught; with ContinueOnError true the finally block still
        // walks the remaining commands before that exception propagates.
        try
        {
            CurrentCommand?.Accept(this);
            succeeded = true;
        }
        catch (LangException lx)
        {
            Script.Messages.AddMessage(lx.LangErrorInfo);

            if (!ContinueOnError)
            {
                // If the visitor doesn't want to continue on error, stop
                // executing the script and report the error.
                throw;
            }
        }
        finally
        {
            // The walk advances after a command that succeeds, or after an error when continuing.
            if (succeeded || ContinueOnError)
            {
                // Advancing in finally keeps a recorded error from stopping the walk when
                // ContinueOnError is true. Each call nests one level deeper, so stack depth grows
                // with the number of commands.
                MoveToNextCommand();
                RunVisitor();
            }
        }
    }

    private void MoveToNextCommand()
    {
        // With three commands the index moves 0, 1, 2; then 3 < 3 fails, CurrentCommand becomes
        // null and the next RunVisitor calls ProcessLastCommand.
        CurrentCommand = currentIndex + 1 < Script.Commands.Count
            ? Script.Commands[++currentIndex]
            : null;
    }

    public void Process()
    {
        // An empty script is not walked at all, so neither ProcessLastCommand nor the TypeChecked
        // status is reached.
        if (Script.Commands.Count > 0)
        {
            RunVisitor();
        }
    }

    /// <summary>
    /// Hooks from here on do nothing by default; commands call them from Accept, as
    /// AtlReadFromTable calls ReadFromTable, and a derived visitor overrides only those it needs.
    /// </summary>
    public virtual void AddColumn(AtlAddColumn command)
    {
    }

    public virtual void SelectColumns(AtlSelectColumns command)
    {
    }

    public virtual void SelectColumnsExcept(AtlSelectColumnsExcept command)
    {
    }

    public virtual void DeleteColumns(AtlDeleteColumns command)
    {
    }

    public virtual void ModifyColumn(AtlModifyColumn command)
    {
    }

    public virtual void RenameColumn(AtlRenameColumn command)
    {
    }

    public virtual void SplitColumn(AtlSplitColumn command)
    {
    }

    public virtual void ConcatenateColumns(AtlConcatenateColumns command)
    {
    }

    public virtual void CleanseData(AtlCleanseData command)
    {
    }

    public virtual void Sort(AtlSort command)
    {
    }

    public virtual void Distinct(AtlDistinct command)
    {
    }

    public virtual void Filter(AtlFilter command)
    {
    }

    public virtual void Route(AtlRoute command)
    {
    }

    public virtual void Join(AtlJoin command)
    {
    }

    public virtual void Union(AtlUnion command)
    {
    }

    public virtual void Aggregate(AtlAggregate command)
    {
    }

    public virtual void DataQualityRule(AtlDataQualityRule command)
    {
    }

    public virtual void DataQualityRuleField(AtlDataQualityRuleField command)
    {
    }

    public virtual void UnstackSequence(AtlUnstackSequence command)
    {
    }

    public virtual void UnstackPivot(AtlUnstackPivot command)
    {
    }

    /// <summary>
    /// AtlReadFromSource calls this last in its Accept, after its parameters and base parts.
    /// </summary>
    public virtual void ReadFromSharedAction(AtlReadFromSource command)
    {
    }

    public virtual void Constant(AtlConstant command)
    {
    }

    public virtual void ReadFromTable(AtlReadFromTable command)
    {
    }

    public virtual void ReadFromFile(AtlReadFromFile command)
    {
    }

    public virtual void ReadFromDataset(AtlReadFromDataset command)
    {
    }

    public virtual void DatasetColumnKey(AtlDatasetColumnKey command)
    {
    }

    public virtual void ReadFromQuery(AtlReadFromQuery command)
    {
    }

    public virtual void WriteToExcel(AtlWriteToExcel command)
    {
    }

    public virtual void WriteToDelimited(AtlWriteToDelimited command)
    {
    }

    public virtual void WriteToRecordLevelLog(AtlWriteToRecordLevelLog command)
    {
    }

    public virtual void MoveColumn(AtlMoveColumn command)
    {
    }

    public virtual void UseDataset(AtlUseDataset command)
    {
    }

    public virtual void SetColumns(AtlSetColumns command)
    {
    }

    public virtual void ApplyToAll(AtlApplyExpToAll command)
    {
    }

    public virtual void SelectedColumns(AtlSelectedColumns command)
    {
    }

    public virtual void Expression(AtlExpression command)
    {
    }

    public virtual void SqlQuery(AtlSqlQuery command)
    {
    }

    public virtual void AqlQuery(AtlAqlQuery command)
    {
    }

    public virtual void FileInfo(AtlFileInfo command)
    {
    }

    public virtual void SourceFilePath(AtlFilePath command)
    {
    }

    public virtual void SelectedKey(AtlKey command)
    {
    }

    public virtual void MoveColumnKey(AtlMoveKeyBase command)
    {
    }

    public virtual void MoveToSpecified(AtlMoveToSpecified command)
    {
    }

    public virtual void MoveToSpecifiedIndex(AtlMoveToSpecifiedIndex command)
    {
    }

    public virtual void MoveToStart(AtlMoveToStart command)
    {
    }

    public virtual void MoveToEnd(AtlMoveToEnd command)
    {
    }

    public virtual void MoveByDisplacement(AtlMoveByDisplacement command)
    {
    }

    public virtual void MoveToLeft(AtlMoveToLeft command)
    {
    }

    public virtual void MoveToRight(AtlMoveToRight command)
    {
    }
    
    public virtual void DataType(AtlDataType atlDataType)
    {
    }

    /// <summary>
    /// Called by AtlTableInfo when a table read visits its table, before the table read's own hook.
    /// </summary>
    public virtual void TableInfo(AtlTableInfo command)
    {
    }

    public virtual void Stack(AtlStack command)
    {
    }

    public virtual void Index(AtlIndex command)
    {
    }

    public virtual void DefaultDestinationColumn(AeIdentifier command)
    {
    }

    public virtual void ReplaceNulls(AtlReplaceNulls command)
    {
    }

    public virtual void RemoveCharacters(AtlRemoveCharacters command)
    {
    }

    public virtual void ChangeCase(AtlChangeCase command)
    {
    }

    public virtual void TrimSpaces(AtlTrim command)
    {
    }

    public virtual void FindReplace(AtlFindReplace command)
    {
    }

    public virtual void SetVariable(AtlVariable command)
    {
    }

    /// <summary>
    /// Called by each source parameter before its value expression is visited.
    /// </summary>
    public virtual void Parameter(AtlSourceActionParameter command)
    {

    }
    
    /// <summary>
    /// Called by AtlReadFromSource before its parameters are visited, while its token is already in
    /// SeenBefore.
    /// </summary>
    public virtual void LoadSource(AtlReadFromSource command)
    {
    }
}
