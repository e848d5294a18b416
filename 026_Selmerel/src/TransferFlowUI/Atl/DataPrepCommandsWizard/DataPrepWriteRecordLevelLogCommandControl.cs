/*
 * Hosts the record-level log settings editor and converts both ways between an
 * AtlWriteToRecordLevelLog command and DataflowItemDataRecordLevelLog item data. BuildControl
 * takes the command's file info and fills in defaults for any missing parts. From that it builds
 * item data with a plain file path, a stop-after count and a log level. CurrentCommandInstance
 * goes the other way, rebuilding the path expression, limit and log type from the item data into a
 * new command. Static helpers hold each conversion step, including stripping and unescaping
 * string-literal quoting from the path.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepWriteWPF;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.RulesEngine;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard;

public class DataPrepWriteRecordLevelLogCommandControl : DataPrepBaseControlWPF
{
	public override AtlCommand CurrentCommandInstance => BuildCurrentCommandInstance();

	protected override Type EditorControlType => typeof(WriteRecordLevelLogSettingsControlWPF);

	private WriteRecordLevelLogSettingsControlWPF WriteRecordLevelLogSettingsEditorControl =>
		(WriteRecordLevelLogSettingsControlWPF)editorControl;

	public override void BuildControl(AtlCommandInfo commandInfo)
	{
		// Any other command type leaves the control unchanged.
		if (commandInfo.Command is not AtlWriteToRecordLevelLog writeToRecordLevelLogCommand)
			return;
		var atlRecordLevelLogFileInfo = ExtractFileInfoFromAtlCommand(writeToRecordLevelLogCommand);
		var itemData = BuildRecordLevelLogItemDataFromFileInfo(writeToRecordLevelLogCommand, atlRecordLevelLogFileInfo);
		
		// The editor receives the original command info, and ItemData is replaced last.
		WriteRecordLevelLogSettingsEditorControl.CommandInfo = commandInfo;
		ItemData = itemData;
	}

	private AtlCommand BuildCurrentCommandInstance()
	{
		// Until record-level log item data is present, an AtlNullCommand is returned.
		if (ItemData is not DataflowItemDataRecordLevelLog dataflowItemDataRecordLevelLog)
			return new AtlNullCommand();
		var atlFileInfo = ExtractFileInfoFromItemData(dataflowItemDataRecordLevelLog);
		return BuildRecordLevelLogCommandFromFileInfo(dataflowItemDataRecordLevelLog, atlFileInfo);
	}

	protected override void OnDesignerContextChanged()
	{
		// The base handling runs first, then the editor receives the new context.
		base.OnDesignerContextChanged();
		WriteRecordLevelLogSettingsEditorControl.SetCloudContext(DesignerContext);
	}

    private static AtlRecordLevelLogFileInfo ExtractFileInfoFromAtlCommand(AtlWriteToFile writeToRecordLevelLogCommand)
    {
        // The explicit cast throws if FileInfo is of another type; a null FileInfo passes through
        // and is replaced by defaults.
        return CoalesceAtlRecordLevelLogFileInfo((AtlRecordLevelLogFileInfo)writeToRecordLevelLogCommand.FileInfo);
    }

    private static AtlRecordLevelLogFileInfo CoalesceAtlRecordLevelLogFileInfo(AtlRecordLevelLogFileInfo fileInfo)
	{
		// Each missing part gets a default: an empty path expression, no new file, a limit of 1000
		// and LogType.All.
		var filePath = fileInfo?.FilePath ?? new AtlExpression(string.Empty);
		var generateNewFile = fileInfo?.GenerateNewFile ?? false;
		var limit = fileInfo?.Limit ?? new AeConstant(1000);
		var recordLogType = fileInfo?.RecordLogType ?? LogType.All;
		return new AtlRecordLevelLogFileInfo(filePath)
		{
			FilePath = filePath,
			GenerateNewFile = generateNewFile,
			Limit = limit,
			RecordLogType = recordLogType
		};
	}

    private static AtlRecordLevelLogFileInfo ExtractFileInfoFromItemData(DataflowItemDataRecordLevelLog dataflowItemDataRecordLevelLog)
    {
        if (dataflowItemDataRecordLevelLog == null)
            return null;

        var filePath = dataflowItemDataRecordLevelLog.FilePath.ToString();

        // Paths that do not already start with @ go through TurnIntoVerbatimString before becoming
        // an expression.
        if (!filePath.StartsWith("@"))
            filePath = filePath.TurnIntoVerbatimString();

        var atlExpression = BuildAtlExpressionFromFilePath(filePath);
        var generatedNewFile = dataflowItemDataRecordLevelLog.AppendDateTimeToFileName;
        var limit = new AeConstant(dataflowItemDataRecordLevelLog.StopAfterErrorCount);
        var recordLogType = ConvertLogLevelTypeToLogType(dataflowItemDataRecordLevelLog.LogLevel);
        return BuildAtlRecordLevelLogFileInfo(atlExpression, generatedNewFile, limit, recordLogType);
    }
    
    /// <summary>
    /// The initializer sets FilePath after construction, so the expression passed to the
    /// constructor is replaced.
    /// </summary>
    private static AtlRecordLevelLogFileInfo BuildAtlRecordLevelLogFileInfo(AtlExpression filePath, bool generatedNewFile, AeConstant limit, LogType recordLogType)
    {
        return new AtlRecordLevelLogFileInfo(new AtlExpression(string.Empty))
        {
            FilePath = filePath,
            GenerateNewFile = generatedNewFile,
            Limit = limit,
            RecordLogType = recordLogType
        };
    }

    private static AtlWriteToRecordLevelLog BuildRecordLevelLogCommandFromFileInfo(DataflowItemDataRecordLevelLog dataflowItemDataRecordLevelLog, AtlRecordLevelLogFileInfo atlRecordLeveLogFileInfo)
	{
		var writeToRecordLevelLogCommand = new AtlWriteToRecordLevelLog { FileInfo = atlRecordLeveLogFileInfo };

		// Commands built here are marked as not using variables; whether they are embedded follows
		// the item's layout.
		writeToRecordLevelLogCommand.UsesVariables = false;
        writeToRecordLevelLogCommand.IsEmbedded = dataflowItemDataRecordLevelLog.Layout.IsEmbeddedMember();
		return writeToRecordLevelLogCommand;
	}

	/// <summary>
	/// Error, All and Warning map to their matching level; any other value becomes Complete.
	/// </summary>
	private static LogLevelType ConvertLogTypeToLogLevelType(LogType recordLogType)
	{
		return recordLogType switch
		{
			LogType.Error => LogLevelType.Error,
			LogType.All => LogLevelType.Information,
			LogType.Warning => LogLevelType.Warning,
			_ => LogLevelType.Complete
		};
	}

	/// <summary>
	/// Complete and Information both map to All, so a Complete level read back through
	/// ConvertLogTypeToLogLevelType comes out as Information.
	/// </summary>
	private static LogType ConvertLogLevelTypeToLogType(LogLevelType recordLogType)
	{
		return recordLogType switch
		{
			LogLevelType.Error => LogType.Error,
			LogLevelType.Complete => LogType.All,
			LogLevelType.Warning => LogType.Warning,
			LogLevelType.Information => LogType.All,
			_ => LogType.All
		};
	}

	private static AtlExpression BuildAtlExpressionFromFilePath(string filePath)
	{
		// Only the first character is upper-cased, so "abc" becomes identifier "Abc"; a leading @
		// or quote is unchanged, and null or empty gives an empty identifier.
		return new AtlExpression(new AeIdentifier(string.IsNullOrEmpty(filePath) ? string.Empty : filePath.Substring(0, 1).ToUpper() + filePath.Substring(1)));
	}

	private static SharedResourceFilePath BuildFilePathFromAtlExpression(AtlRecordLevelLogFileInfo atlFileInfo)
	{
		// A missing expression yields an empty path.
		var fullFilePath = atlFileInfo.FilePath.Expression?.Expression;

		if (fullFilePath == null)
			return new SharedResourceFilePath(string.Empty);

		var isVerbatim = fullFilePath.StartsWith("@");
		var isString = fullFilePath.StartsWith("\"") && fullFilePath.EndsWith("\"");

		var filePath = string.Empty;

		if (string.IsNullOrEmpty(fullFilePath))
			return new SharedResourceFilePath(filePath);

		// Text that is neither @-prefixed nor quoted is used as it stands.
		if (!isVerbatim && !isString)
			return new SharedResourceFilePath(fullFilePath);

		// Verbatim text drops the @ and the opening quote in front plus the closing quote: @"C:\a"
		// (length 7) becomes Substring(2, 4), giving C:\a. A quoted string drops one character at
		// each end.
		var numberOfCharactersToSkipAtTheBeggining = isVerbatim ? 2 : 1;
		var numberOfCharactersToSubtract = isVerbatim ? 3 : 2;
		filePath = fullFilePath.Substring(numberOfCharactersToSkipAtTheBeggining, fullFilePath.Length - numberOfCharactersToSubtract);
		// Only regular literals are unescaped; verbatim text keeps its backslashes as written.
		if (!isVerbatim)
			filePath = UnescapeRegularStringLiteral(filePath);

		return new SharedResourceFilePath(filePath);
	}

	private static string UnescapeRegularStringLiteral(string value)
	{
		var builder = new System.Text.StringBuilder(value.Length);
		for (var i = 0; i < value.Length; i++)
		{
			// Only \\ and \" are collapsed, by skipping the backslash and appending the next
			// character, so a\\b becomes a\b; other escapes such as \n stay as two characters.
			if (value[i] == '\\' && i + 1 < value.Length && (value[i + 1] == '\\' || value[i + 1] == '"'))
				i++;
			builder.Append(value[i]);
		}
		return builder.ToString();
	}

    private static DataflowItemDataRecordLevelLog BuildRecordLevelLogItemDataFromFileInfo(AtlCommand writeToRecordLevelLogCommand, AtlRecordLevelLogFileInfo atlFileInfo)
	{
		// StopAfterErrorCount parses the limit's value as a long and casts it to int; a null Value
		// passes an empty string to long.Parse, which throws a FormatException. The path goes
		// through BuildFilePathFromAtlExpression, so the item data holds plain text without
		// literal quoting.
		var itemData = new DataflowItemDataRecordLevelLog
		{
			EntityName = "DataflowItemDataRecordLevelLog",
			DisplayName = "writeToRecordLevelLogItemData",
			Comment = "New DataflowItemDataRecordLevelLog Built From AtlWriteToRecordLevelLog",
			Name = writeToRecordLevelLogCommand.CommandName,
			FilePath = BuildFilePathFromAtlExpression(atlFileInfo),
			AppendDateTimeToFileName = atlFileInfo.GenerateNewFile,
			StopAfterErrorCount = (int)long.Parse(atlFileInfo.Limit.Value?.ToString() ?? string.Empty),
			LogLevel = ConvertLogTypeToLogLevelType(atlFileInfo.RecordLogType),
		};
		return itemData;
	}

	public override bool isPanelValid()
	{
		// Panel validity depends only on the editor's check of the log destination path.
		return WriteRecordLevelLogSettingsEditorControl.ValidateLogDestinationPath();
	}
}
