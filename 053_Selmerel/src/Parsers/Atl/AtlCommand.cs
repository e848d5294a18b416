/*
 * Base type for ATL script commands: it checks each command against the state left by the previous
 * command, builds the next AtlCommandInfo, and renders the command as script code, a header or
 * detail text. Verify copies the script-wide messages it adds into the command's own Messages
 * list. It calls the subclass's OnVerify only when an active dataset exists or the command needs
 * none. BuildInfo derives the next command info, either passing the previous dataset through or
 * wrapping new metadata from helpers such as AddColumn and AddNamedDataset. Source helpers get
 * metadata for shared actions, database tables, files or named datasets, and turn failures into
 * LangMessageInfo errors instead of exceptions.
 */
using Selmerel.Core;
using Selmerel.Parser;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using static Selmerel.Parser.LexerTokenKind;


namespace Selmerel.Parsers.Atl;

public abstract class AtlCommand : AtlBase
{
    /// <summary>
    /// Localized name of the command / standard method
    /// </summary>
    public virtual string CommandName => GetType().Name is var name
        && name.StartsWith(Selmerel.Localization.Localizable.Strings.Atl)
            ? name.Replace(Selmerel.Localization.Localizable.Strings.Atl, string.Empty)
            : name;

    /// <summary>
    /// If true, this command operates on the active dataset.
    /// </summary>
    public virtual bool UsesAnExistingDataset => true;

    public virtual bool ChangesMeta => false;
    public virtual bool ChangesParameters => false;

    /// <summary>
    /// True when the command alters the metadata or the parameters, because commands after it must
    /// then be type-checked again.
    /// </summary>
    public bool RequiresTypecheckForFollowingCommands
        => ChangesMeta || ChangesParameters;

    /// <summary>
    /// This property is needed in cases like variable expressions, where variables are needed to fetch the
    /// initial meta object
    /// </summary>

    public bool UsesVariables { get; set; } = false;

    public bool IsEmbedded { get; set; } = false;

	public const string OutputActionName = "$Output";

    /// <summary>
    /// Separators of the generated script and of the descriptions: a clause of a command starts on
    /// a new line, indented by one tab.
    /// </summary>
    protected const string Space = " ";
    protected const string Tab = "\n\t";
    protected const string Indent = "\n\t";
    protected const string NewLineSeperator = "\n\t";
    /// <summary>
    /// Verify clears and refills this list, so it holds only the messages from the latest
    /// verification.
    /// </summary>
    public readonly LangMessageInfoList Messages = new();

    /// <summary>
    /// Use this method for commands that alter metadata to create new command info
    /// </summary>
    protected AtlCommandInfo BuildInfo(AtlCommandInfo? previousCommand, Func<AtlMetaObject> metaBuilder, IMetaObject? validParameters = null)
    {
        // The builder is called at once, before the new info is created, so the meta reflects the
        // state at this call.
        var meta = metaBuilder();
        return BuildInfo(previousCommand, validParameters, meta);
    }

    private AtlCommandInfo BuildInfo(AtlCommandInfo previousCommand, IMetaObject? validParameters,
        AtlMetaObject meta)
    {
        // The new dataset info is derived from the previous dataset but carries the new meta, and
        // the info keeps a link back to the previous command.
        var result = new AtlCommandInfo(this,
            new AtlDatasetInfo(previousCommand.Dataset, meta), previousCommand);

        // ValidActionParameters is assigned only when given, so a null argument leaves the default
        // from the AtlCommandInfo constructor in place.
        if (validParameters is not null)
        {
            result.ValidActionParameters = validParameters;
        }

        return result;
    }

    /// <summary>
    /// Default for commands that keep the metadata: the previous dataset is passed through
    /// unchanged. Commands that alter meta override this.
    /// </summary>
    public virtual AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
    {
        return new AtlCommandInfo(this, previousCommand.Dataset, previousCommand);
    }

    protected abstract void OnVerify(AtlScript script, AtlCommandInfo previousCommand);

    /// <summary>
    /// Verifies composed ATL command.
    /// </summary>
    /// <param name="script"> ATL script.</param>
    /// <param name="previousCommand">Previous command.</param>
    /// <returns>Number of errors of this command.</returns> 
    public int Verify(AtlScript script, AtlCommandInfo previousCommand)
    {
        // The message count taken before checking marks where this command's messages start in the
        // shared script list.
        int count = script.Messages.Count;
        
        // A command that needs a dataset but follows empty metadata gets only the NoActiveDataset
        // error, and OnVerify is skipped.
        if (UsesAnExistingDataset && previousCommand.Meta.IsEmpty())
        {
            script.Messages.Add(new LangMessageInfo(TextRange, Localizable.Messages.NoActiveDataset.Text));
        }
        else
        {
            VerifyCommandInCaseOfActiveDataset();
        }

        // Only the messages added after the saved count are copied, so messages from earlier
        // commands never appear here.
        Messages.Clear();
        if (count < script.Messages.Count)
        {
            Messages.AddRange(script.Messages.Skip(count));
        }

        // Messages holds only this verification's messages, so this count covers this run alone.
        return Messages.ErrorCount;

		void VerifyCommandInCaseOfActiveDataset()
		{
			// The destination dataset is checked before OnVerify, so its messages come first for
			// this command.
			if (this is ISupportsDestinationDataset datasetSetter && datasetSetter.DestinationDataset is not null)
			{
				script.VerifyDataSet(datasetSetter.DestinationDataset, previousCommand);
			}

			OnVerify(script, previousCommand);
		}
	}

    /// <summary>
    /// Pairs the new column's meta element with its requested position. The data type is resolved
    /// from the column's declared type and expression.
    /// </summary>
    private (AtlMetaElement element, int index) GetMetaElementAndIndex(AtlScript script, AtlCommandInfo previousCommand, AtlColumn column)
    {
        return (GetMetaElement(), GetIndex(column));

        AtlMetaElement GetMetaElement()
        {
            string name = column.Name.Token;
            var type = GetColumnDataType(script, previousCommand, column);
            return new AtlMetaElement(name, type, type.GetSystemType());
        }
    }

    /// <summary>
    /// This methods generates just the code avoiding the header. It is used to generate the just the command code.
    /// </summary>
    public string GenerateCode()
    {
        // Each call uses a fresh builder, so the result holds this command's code alone, with no
        // header.
        var builder = new StringBuilder();
        OnGenerateCode(builder);
        return builder.ToString();
    }

    /// <summary>
    /// This methods generates the header for command to be used in Preview Panel.
    /// </summary>
    public string GenerateHeaderCode()
    {
        var builder = new StringBuilder();
        OnGenerateHeaderCode(builder);
        return builder.ToString();
    }

    public string GenerateDetailText()
    {
        var builder = new StringBuilder();
        OnGenerateDetailText(builder);
        return builder.ToString();
    }

    /// <summary>
    /// Appends into the caller's builder, so a whole script can be built in one buffer.
    /// </summary>
    public void GenerateCode(StringBuilder builder)
    {
        OnGenerateCode(builder);
    }

    protected virtual void OnGenerateCode(StringBuilder builder)
    {
    }
    protected virtual void OnGenerateHeaderCode(StringBuilder builder)
    {
        // By default the header is just the command name.
        builder.Append(CommandName);
    }
    protected virtual void OnGenerateDetailText(StringBuilder builder)
    {
        // Appending this calls ToString, which by default returns GenerateCode, so the default
        // detail text is the command's code.
        builder.Append(this);
    }

    private static int GetIndex(AtlColumn column)
    {
        // -1 is used when the column carries no index; an index value of 2 gives 2 through
        // Convert.ToInt32.
        int index = -1;
        if (column.Index?.Value is { } indexValue)
        {
            index = Convert.ToInt32(indexValue);
        }

        return index;
    }
    
    protected AtlCommandInfo AddColumn(AtlScript script, AtlCommandInfo previousCommand, AtlColumn column)
    {
        var (element, index) = GetMetaElementAndIndex(script, previousCommand, column);
        // The resolved type is written back to the column, so later code generation and checks see
        // it even when the script did not declare one.
        column.DataType = new AtlDataType(element.DataType);
        // The element is added to a new meta built from the previous dataset's meta at the
        // computed index.
        var meta = previousCommand.Dataset.Meta.AddElement(element, index);
        return new AtlCommandInfo(this, new AtlDatasetInfo(previousCommand.Dataset, meta), previousCommand);
    }

    protected AtlCommandInfo AddNamedDataset(AtlCommandInfo previousCommand, string name, AtlMetaObject meta,
        AtlDatasetInfo[] previous)
    {
        AtlDatasetInfo datasetInfo = new AtlDatasetInfo(name, meta)
        {
            Previous = previous
        };

        // The new info lists the earlier named datasets plus this one, and carries the earlier
        // variables forward.
        return new AtlCommandInfo(this, datasetInfo,
            previousCommand.NamedDatasets.Concat(new[] { datasetInfo }),
            previousCommand.Variables);
    }


    protected static AtlMetaElement GetNewField(AtlColumn column)
    {
        // New fields made this way are always typed as String.
        return new AtlMetaElement(column.Name.Token, DataType.String);
    }

    protected static void AppendOptionalDestinationDataset(StringBuilder builder, AeIdentifier? destinationDataset,
        bool forToString = false)
    {
        // With no destination dataset nothing is appended.
        if (destinationDataset is null)
        {
            return;
        }

        var datasetName = destinationDataset.Token.SurroundWith(BracesEnum.Square);

        // forToString gives a lower-case prose phrase with the quoted name; otherwise the script
        // form puts INTO and the name on a new line.
        if (forToString) {
            builder.Append($"{"INTO".ToLower().SurroundWith(" ")}" +
                           $"{"THE".ToLower()}" +
                           $"{" "}{"DATASET".ToLower()}" +
                           $"{","}{" "}{datasetName.SurroundWith("\"")}");
        }
        else {
            builder.Append($"\nINTO" +
                       $" {datasetName}");
        }
    }

    protected static IEnumerable<string> AppendColumnsWithOptionalDatatype(AtlSelectedColumns outputColumns) {
    
        // The sequence is lazy, so the nodes are read when the caller enumerates it, not when this
        // method returns. Each entry is the name in square brackets, followed by TYPE and the type
        // name when the node has a data type.
        var list = outputColumns.Nodes.Select(node =>
        {
            var token = "[" + node.Name.Token + "]";
            if (node.DataType is { } datatype) {
                return token + $" {LexerTokenKind.Type.ToString().ToUpper()} " +
                       node.DataType.GetDataTypeName();
            }
            return token;
        });
        
        return list;
    }

    protected static string GetLiteralString(AeConstant constant)
    {
        // Expressions starting with @ are returned as they are, with no quoting.
        if (constant.Expression.StartsWith("@"))
        {
            return constant.Expression;
        }

        // A length mismatch between the expression and its value text marks an expression that
        // carries enclosing characters. For example, an expression of five characters with a value
        // of three characters, such as abc, has its first and last characters cut before the text
        // is converted and re-quoted. A null Value also counts as a mismatch.
        int value = constant.Expression.Length;
        if (!value.Equals(constant.Value?.ToString()?.Length))
        {
            int tempValue = constant.Expression.Length;
            return "\"" + constant.Expression.Substring(1, tempValue - 2).ToLiteralWithoutQuotes() + "\"";
        }

        return "\"" + constant.Expression.ToLiteralWithoutQuotes() + "\"";
    }

    private (ISharedItemInfo? SharedItemInfo, LangMessageInfo? Error) GetSharedItemInfo(AtlScript script, AeIdentifier name)
    {
        try
        {
            // The relative path is pushed onto the dependency tracker before the lookup, so the
            // source info below is resolved with this item on the tracker. If the push throws, the
            // exception message becomes the error and nothing needs popping.
            script.DependencyTracker.PushItemByRelativePath(name.Token);
        }
        catch (Exception ex)
        {
            var error = new LangMessageInfo(name.TextRange, ex.Message);
            return (null, error);
        }

        try
        {
            // A missing entry and a null entry give the same does-not-exist error.
            if (!script.SharedItemsProvider.TryGetValueByRelativePath(name.Token, out var sharedItem) ||
                sharedItem is null)
            {
                var error = new LangMessageInfo(name.TextRange, "Shared source '{0}' does not exist.", name);
                return (null, error);
            }

            if (sharedItem.ErrorInfo is null && sharedItem.GetSourceInfo(script.DependencyTracker) is null)
            {
                string? errorMessage = sharedItem.ErrorInfo?.Message ?? $"Source info not found for '{name}'";
                var error = new LangMessageInfo(name.TextRange, errorMessage);
                return (null, error);
            }

            // A shared item that carries its own error is rejected, and that error's message is
            // added to the text.
            if (sharedItem.ErrorInfo is not null)
            {
                var error = new LangMessageInfo(name.TextRange,
                    "Shared source '{0}' has errors. {1}", name, sharedItem.ErrorInfo.Message);
                return (null, error);
            }

            return (sharedItem, null);
        }
        finally
        {
            // The finally block pops the pushed item on every return path after a successful push.
            if (script.DependencyTracker.HasItems)
            {
                script.DependencyTracker.Pop();
            }
        }
    }

    /// <summary>
    /// Gets the destination dataset if the command is an ISupportsDestinationDataset command
    /// </summary>
    /// <returns>
    /// The destination dataset if the command is an ISupportsDestinationDataset command, otherwise null
    /// </returns>
    public AeIdentifier? GetDestinationDataset()
    {
        return (this as ISupportsDestinationDataset)?.DestinationDataset;
    }

    private AtlSourceInfo GetSharedSource(AtlScript script, AeIdentifier name)
    {
        var (sharedItemInfo, error) = GetSharedItemInfo(script, name);

        // Source info is fetched again here, after GetSharedItemInfo has popped the tracker.
        var meta = sharedItemInfo?.GetSourceInfo(script.DependencyTracker)?.Meta;

        // When an error exists, the result carries only the error and no meta.
        return error is null
            ? new AtlSourceInfo { Meta = meta }
            : new AtlSourceInfo { Error = error };
    }

    private static AtlSourceInfo GetTableSource(AtlScript script, AeIdentifier connection, AtlTableInfo atlTableInfo)
    {
        var result = new AtlSourceInfo();

        try
        {
            var connectionName = connection.Token;
            // The schema is optional: a table without one is looked up by name alone.
            var tableInfo = atlTableInfo.Schema == null
                ? new TableInfo(atlTableInfo.Name.Token)
                : new TableInfo(atlTableInfo.Name.Token, atlTableInfo.Schema.Token);

            result.Meta = script.SharedItemsProvider.SourceMetaProvider.GetDbTableMeta(connectionName, tableInfo);
        }
        catch (Exception ex)
        {
            // Any exception from the metadata provider becomes an error on the connection's text
            // range that keeps the exception, and the method still returns normally.
            result.Error ??= new LangMessageInfo(connection.TextRange, ex.Message)
            {
                ErrorInfo = new ErrorInfo(ex)
            };
        }

        return result;
    }

    private static AtlSourceInfo GetFileSource(AtlScript script, FileReadInfo fileInfo, EditorTextRange textRange)
    {
        var result = new AtlSourceInfo();

        try
        {
            result.Meta = script.SharedItemsProvider.SourceMetaProvider.GetFileMeta(fileInfo);
        }
        catch (Exception ex)
        {
            // File failures are handled the same way as table failures, but they are reported on
            // the file clause's text range.
            result.Error ??= new LangMessageInfo(textRange, ex.Message)
            {
                ErrorInfo = new ErrorInfo(ex)
            };
        }

        return result;
    }

    private IMetaObject GetDatasetMeta(AtlScript script, AeIdentifier dataset, AtlCommandInfo previousCommand)
    {
        // The dataset's existence is reported through script messages before its meta is read by
        // token.
        script.VerifyDatasetExists(dataset, previousCommand);
        return previousCommand.NamedDatasets[dataset.Token].Meta;
    }

    protected AtlSourceInfo GetSourceInfo(AtlScript script, AtlCommandInfo previousCommand, AtlDataSource source)
    {
        // Any source type other than shared action, table or file is treated as a named dataset
        // from the previous command.
        var sourceInfo = source.SourceType switch
        {
            CatalogSourceType.SharedAction => GetSharedSource(script, source.SharedAction),
            CatalogSourceType.Table => GetTableSource(script, source.Connection, source.TableInfo),
            CatalogSourceType.File => GetFileSource(script, source.FileInfo.GetFileReadInfo(), source.FileInfo.TextRange),
            _ => new AtlSourceInfo { Meta = GetDatasetMeta(script, source.Dataset, previousCommand) }
        };

        // The error is recorded in the script messages and the source info is still returned, so
        // callers can check Meta for null.
        if (sourceInfo.Error is not null)
        {
            script.Messages.AddMessage(sourceInfo.Error);
        }

        return sourceInfo;
    }

    private DataType GetColumnDataType(AtlScript script, AtlCommandInfo previousCommand, AtlColumn column)
    {
        // Without a declared type the column defaults to String. With an expression, a declared
        // type is checked against the expression, and an undeclared type is taken from the
        // expression's result type.
        var type = column.DataType?.Type ?? DataType.String;
        if (column.Expression is not null)
        {
            if (column.DataType?.Type is { } columnType)
            {
                script.VerifyExprTypeConversionToColumnDataType(this, columnType, column.Expression, previousCommand);
            }
            else
            {
                type = script.VerifyExpressionAndGetResultType(this, column.Expression, previousCommand);
            }
        }

        return type;
    }

    /// <summary>
    /// This method is meant for shared/catalog sources
    /// </summary>
    public SourceInfo? GetSourceInfo(AtlScript script, AeIdentifier sharedAction, AtlCommandInfo previousCommand)
    {
        // An error from the lookup is added to the script messages, and null is returned.
        var (sharedItem, error) = GetSharedItemInfo(script, sharedAction);

        if (error is not null)
        {
            script.Messages.AddMessage(error);
            return null;
        }

        if (sharedItem is null)
        {
            return null;
        }

        var sourceInfo = sharedItem.GetSourceInfo(script.DependencyTracker);
        // A shared item that gives no source info adds its own error and returns null.
        if (sourceInfo is null)
        {
            script.AddError(sharedAction.TextRange, "Source info could not be found for '{0}'", sharedAction.Token);
            return null;
        }

        return sourceInfo;
    }

    protected void VerifyActionParameters(AtlScript script, SourceInfo sourceInfo, AtlCommandInfo previousCommand)
    {
        // Commands without parameter support skip this check entirely.
        var supportsParameters = this as ISupportsCommandParameters;
        if (supportsParameters is null)
        {
            return;
        }

        // Each parameter given in the script must match one of the source's declared parameters,
        // or it gets an Invalid parameter error.
        supportsParameters.Parameters.ForEach(parameter =>
        {
            bool success = VerifyParameter(parameter);
            if (!success)
            {
                script.AddError(parameter.Name.TextRange,
                    "Invalid parameter '{0}'.", parameter.Name);
            }
        });
                
        bool VerifyParameter(AtlSourceActionParameter parameter)
        {
            var elements = sourceInfo.Parameters.Elements;
            bool found = false;
            // The loop stops at the first match. Elements that are not IMetaElement are skipped.
            for (int i = 0; i < elements.Count && !found; i++)
            {
                var element = elements[i];
                if (element is IMetaElement metaElement)
                {
                    found = VerifyMetaElement(metaElement, parameter);
                }
            }
            
            return found;
        }

        bool VerifyMetaElement(IMetaElement validParameter, AtlSourceActionParameter providedParameter)
        {
            // Names are compared case-insensitively, so a provided Region matches a declared
            // region.
            var found = validParameter
                .Name
                .ToLower()
                .Equals(providedParameter.Name.Token.ToLower());
                
            if (found)
            {                
                int count = script.Messages.ErrorCount;
                script.VerifyVariableExpressionAndCompareToGivenDataType
                    (this, validParameter.DataType, providedParameter.Value, previousCommand);
            
                // The value is computed only when the type check added no new errors.
                if(script.Messages.ErrorCount <= count)
                    script.ComputeVariableExpression(providedParameter.Value);
            }
            return found;
        }
    }

    protected bool VerifyFileInfo(AtlScript script, AtlCommandInfo previousCommand, AtlFileInfo fileInfo)
    {
        // The saved error count lets the method tell whether the path or worksheet checks failed.
        var count = script.Messages.ErrorCount;

        script.VerifyVariableExpressionAndCompareToGivenDataType(this, DataType.String,
            fileInfo.FilePath, previousCommand);

        if (fileInfo is AtlExcelFileInfo { Worksheet: { } worksheet })
        {
            script.VerifyVariableExpressionAndCompareToGivenDataType(this, DataType.String, worksheet,
                previousCommand);
        }

        // If either check failed, the method returns false before any expression is computed.
        if (script.Messages.ErrorCount > count)
        {
            return false;
        }

        script.ComputeVariableExpression(fileInfo.FilePath);
        if (fileInfo is AtlExcelFileInfo { Worksheet: { } Worksheet })
        {
            script.ComputeVariableExpression(Worksheet);
        }

        // The Excel start address format is checked after computing, but errors from this check do
        // not change the return value.
        if (fileInfo is AtlExcelFileInfo
            {
                StartAddress: { } startAddress
            })
        {
            script.VerifyExcelStartAddressFormat(startAddress.Value.ToString(), startAddress.TextRange);
        }

        return true;
    }

    public override string ToString()
    {
        // The default text form is the generated code, and subclasses may override it with prose.
        return GenerateCode();
    }

    protected string TokenWithSquareBraces(AtlColumn item)
    {
        return item.TokenWithBraces(BracesEnum.Square);
    }
}
