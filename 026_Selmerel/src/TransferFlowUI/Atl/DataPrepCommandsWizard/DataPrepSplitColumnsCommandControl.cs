/*
 * Maps an ATL split-column command to SplitColumnProperties for the settings editor and back.
 * BuildControl resets the default-delimiter flag and turns the command's split string into a
 * delimiter: a comma if its expression is null, then with regex escape sequences unescaped. It
 * also records whether that delimiter equals any key or value of the editor's
 * DefaultFieldDelimiters. While that flag is set, CurrentCommandInstance writes back the delimiter
 * exactly as it was read. An OnDelimiterChange event from the editor clears the flag, so the
 * edited delimiter is used instead.
 */
using Selmerel.RulesEngine;
using Selmerel.Parsers.Atl;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControls;
using Selmerel.Transfer;
using System.Text.RegularExpressions;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard;

public class DataPrepSplitColumnsCommandControl : DataPrepBaseControlWPF
{
    public override AtlCommand CurrentCommandInstance => BuildCurrentCommandInstance();

    protected override System.Type EditorControlType => typeof(SplitColumnsSettingsControlWPF);

    private SplitColumnsSettingsControlWPF SplitColumnsSettingsControl => (SplitColumnsSettingsControlWPF)editorControl;

    /// <summary>
    /// True only between a default match found in BuildControl and the next delimiter change from
    /// the editor.
    /// </summary>
    private bool IsDelimProvidedADefaultValue { get; set; }

    private Dictionary<string, string> DefaultFieldDelimiters => SplitColumnsSettingsControl.DefaultFieldDelimiters;

    /// <summary>
    /// Holds the matched delimiter text. SetFlags does not reset it, but it is only read while the
    /// flag is true.
    /// </summary>
    private string DefaultDelimProvidedByUser { get; set; } = string.Empty;

    public DataPrepSplitColumnsCommandControl()
    {
        // The delimiter-change handler is attached once, at construction, to the editor control.
        CustomInitialization();
    }

    private void CustomInitialization()
    {
        SetEventsToControls();
    }

    public override void BuildControl(AtlCommandInfo commandInfo)
    {
        if (commandInfo.Command is not AtlSplitColumn splitColumnCommand)
        {
            return;
        }
        // Reset before matching, so a flag left by an earlier command does not carry over.
        SetFlags();
        SplitColumnProperties currentInstanceContainer = BuildCurrentInstanceContainerFromCommand(commandInfo, splitColumnCommand);
        SetSettingsControl(currentInstanceContainer);
    }

    private AtlCommand BuildCurrentCommandInstance()
    {
        if (SplitColumnsSettingsControl.SplitColumnProperties == null)
        {
            return new AtlNullCommand();
        }
        return BuildSplitCommandFromSplitColumnProperties();
    }

    private void SetEventsToControls()
    {
        SplitColumnsSettingsControl.OnDelimiterChange += OnDelimiterChange;
    }

    private void OnDelimiterChange(object sender, EventArgs e)
    {
        if (IsDelimProvidedADefaultValue)
        {
            IsDelimProvidedADefaultValue = false;
        }
    }

    private void SetSettingsControl(SplitColumnProperties currentInstanceContainer)
    {
        SplitColumnsSettingsControl.SplitColumnProperties = currentInstanceContainer;
    }

    private SplitColumnProperties BuildCurrentInstanceContainerFromCommand(AtlCommandInfo commandInfo, AtlSplitColumn splitColumnCommand)
    {
        var meta = commandInfo.Meta;
        var splitColumn = splitColumnCommand.SplitColumn;
        var newColumns = splitColumnCommand.NewColumns;
        var splitStringWithoutQuotes = splitColumnCommand.SplitString.Token;
        // Trace: a split string token holding a backslash followed by "t" stays non-null, so it is
        // kept, and Regex.Unescape then turns it into a tab character.
        var newColumnDelimiter = BuildAeConstant(splitStringWithoutQuotes);
        // Only a null Expression falls back to a comma; an empty string is kept as it is.
        var removedEscapeCharactersColumnDelim = CoalesceColumnDelimiter(newColumnDelimiter);
        var removedEscapeCharactersRowDelim = UnescapeSequenceCharacters(removedEscapeCharactersColumnDelim);

        // Called only for its side effect on DefaultDelimProvidedByUser and
        // IsDelimProvidedADefaultValue.
        DoesFieldDelimMatchAnyDefault(removedEscapeCharactersRowDelim);
        return new SplitColumnProperties
        {
            Meta = meta,
            ColumnName = splitColumn,
            Delimiter = removedEscapeCharactersRowDelim,
            NewColumns = newColumns
        };
    }

    private AtlSplitColumn BuildSplitCommandFromSplitColumnProperties()
    {
        var splitControlSettings = SplitColumnsSettingsControl.SplitColumnProperties;
        if (splitControlSettings == null)
        {
            /*
             * without split column properties to look at, a default AtlSplitColumn command is returned,
             * since it isn't going to be used anyway
             */
            return BuildDefaultSplitColCommand();
        }
        // If the delimiter matched a default and has not been changed since loading, the text read
        // at load is used instead of the editor's current Delimiter expression.
        var rowDelimiter = IsDelimProvidedADefaultValue ? DefaultDelimProvidedByUser : splitControlSettings.Delimiter.Expression;

        // The constant goes through the settings control's LiterallyFormatDelimiter before it
        // becomes the command's SplitString.
        var aeConstantDelimiter = LiterallyFormatDelimiter(BuildAeConstant(rowDelimiter));
        var columnToSplit = splitControlSettings.ColumnName;
        var newColumns = splitControlSettings.NewColumns;

        var newSelectedCols = new AtlSelectedColumns(ExtractAtlColumnsAsList(newColumns));
        var commandSplitColumn = new AtlSplitColumn(columnToSplit, newSelectedCols) { SplitString = aeConstantDelimiter };

        return commandSplitColumn;
    }

    private static List<AtlColumn> ExtractAtlColumnsAsList(AtlSelectedColumns newColumns)
    {
        // Entries whose column name token is null or empty are left out of the new list.
        return newColumns.Nodes
                   .ToList()
                   .Where(column => !string.IsNullOrEmpty(column.Name.Token))
               ?.ToList()
               ?? new List<AtlColumn>();
    }

    private AtlSplitColumn BuildDefaultSplitColCommand()
    {
        // A placeholder command with an empty column and no new columns.
        return new AtlSplitColumn(new AtlColumn(), new AtlSelectedColumns());
    }

    private void DoesFieldDelimMatchAnyDefault(AeConstant removedEscapeCharactersRowDelim)
    {
        string delimiter = removedEscapeCharactersRowDelim.Expression;
        // Matching uses exact string Equals against either the key or the value, and the first
        // match wins.
        foreach (var (key, value) in DefaultFieldDelimiters)
        {
            if (delimiter.Equals(key) || delimiter.Equals(value))
            {
                DefaultDelimProvidedByUser = delimiter;
                IsDelimProvidedADefaultValue = true;
                break;
            }
        }
    }

    private void SetFlags()
    {
        IsDelimProvidedADefaultValue = false;
    }

    private static AeConstant LiterallyFormatDelimiter(AeConstant removedEscapeCharactersColumnDelim)
    {
        return SplitColumnsSettingsControlWPF.LiterallyFormatDelimiter(removedEscapeCharactersColumnDelim);
    }

    private AeConstant BuildAeConstant(string splitString)
    {
        return SplitColumnsSettingsControlWPF.BuildAeConstant(splitString);
    }

    private AeConstant CoalesceColumnDelimiter(AeConstant newColumnDelimiter)
    {
        // Supplies the comma delimiter when the split string produced no expression.
        if (newColumnDelimiter.Expression == null)
        {
            return BuildAeConstant(",");
        }

        return newColumnDelimiter;
    }

    private AeConstant UnescapeSequenceCharacters(AeConstant delimiter)
    {
        try
        {
            // Invalid escapes, such as a trailing lone backslash, make Unescape throw
            // RegexParseException.
            var unescaped = Regex.Unescape(delimiter.Expression);

            return BuildAeConstant(unescaped);
        }
        catch (RegexParseException)
        {
            // On a parse failure the delimiter text is kept unchanged rather than failing the
            // load.
            return BuildAeConstant(delimiter.Expression);
        }
    }

    public override bool isPanelValid()
    {
        return SplitColumnsSettingsControl.ValidateAllRequiredFields();
    }

    public override void OnCancelChanges()
    {
        // Cancelling clears any validation errors shown in the editor.
        SplitColumnsSettingsControl.ClearValidationErrors();
    }
}
