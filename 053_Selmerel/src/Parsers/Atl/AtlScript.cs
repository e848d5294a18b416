/*
 * Holds a transformation-language script as an ordered list of commands and type-checks it one
 * command at a time. Commands come either from parsing Text, through the private constructor or
 * Parse, or from the public constructors. Compile stores the archive and dependency tracker and
 * then runs a full type check. A type check keeps CommandInfos index-aligned with the commands,
 * builds a variable processor, and validates each command against the info of the command before
 * it, so dataset, named-dataset and variable scope carry forward down the script. The Verify and
 * Check helpers are available to each command's Verify, which receives this script, and they
 * record problems in Messages. Replacing a command re-runs the check from the edited position
 * onward, and inserting or deleting one re-runs it only when that command requires it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using Selmerel.RulesEngine.Atl;

namespace Selmerel.Parsers.Atl
{
    /// <summary>
    /// Represents a script written in the transformation language.
    /// </summary>
    public class AtlScript
    {
        /// <summary>
        /// Backing list for Commands. Every edit goes through Parse, ReplaceCommand, InsertCommand
        /// or DeleteCommand, which keep it aligned with CommandInfos.
        /// </summary>
        private readonly List<AtlCommand> _commands = new List<AtlCommand>();

        /// <summary>
        /// Gets a list of error and warnings.
        /// </summary>
        public LangMessageInfoList Messages { get; } = new LangMessageInfoList();

        /// <summary>
        /// Infos for each command.
        /// </summary>
        public List<AtlCommandInfo> CommandInfos = new List<AtlCommandInfo>();

        /// <summary>
        /// The type of current command parser used for parsing the script.
        /// </summary>
        public Type CurrentCommandParserType { get; set; }

        /// <summary>
        /// Created in CreateVariableObject during each type check. It stays null until the first
        /// check, so VariableData and expression values are null until then.
        /// </summary>
        private AtlVariableProcessor VariableProcessor;

        /// <summary>
        /// Gets or sets the ATL source code; <see cref="Parse"/> reads it.
        /// </summary>
        public string Text { get; set; }
        public AtlScriptStatus Status { get; set; }

        /// <summary>
        /// Gets the errors among the messages, which include those found while parsing.
        /// </summary>
        public IEnumerable<LangMessageInfo> Errors => Messages.Errors;

        /// <summary>
        /// Gets or sets the type checker that checked, if ever, the source code of this script.
        /// This property persists the result from performing a type check operation.
        /// </summary>
        public IAtlTypeChecker CurrentTypeChecker { get; set; }

        /// <summary>
        /// The ATL commands that make up the transformation script.
        /// </summary>
        public IReadOnlyList<AtlCommand> Commands => _commands;

        /// <summary>
        /// Init-only. The private constructor sets it from the script text, so it keeps the text
        /// given at construction even after Text changes.
        /// </summary>
        public IAtlContext AtlContext { get; init; }
        /// <summary>
        /// Reads through Archive, so it is usable only after Compile or a caller has set Archive;
        /// connection and table checks depend on it.
        /// </summary>
        public IAtlSharedItemsProvider SharedItemsProvider => Archive.AtlSharedItemsProvider;

        /// <summary>
        /// Metadata for final result.
        /// </summary>
        public IMetaObject Meta => CommandInfos.LastOrDefault()?.Meta;

        /// <summary>
        /// The named datasets in scope at the end of processing.
        /// </summary>
        public IEnumerable<AtlDatasetInfo> Datasets => CommandInfos.LastOrDefault()?.NamedDatasets ?? Enumerable.Empty<AtlDatasetInfo>();
        /// <summary>
        /// The private constructor starts this as DependencyTracker.Null, and Compile replaces it.
        /// </summary>
        public DependencyTracker DependencyTracker { get; set; }

        public IAtlIntellisenseContext IntellisenseContext { get; set; }

        /// <summary>
        /// Contains the variables, actual variable values and ConfigParameter data
        /// </summary>
        public IDataObject VariableData => VariableProcessor?.VariableData;
        
        /// <summary>
        /// Current archive loaded on the app
        /// </summary>
        [XmlIgnore]
        public IArchive Archive { get; set; }

        /// <summary>
        /// Joins each command's generated code in command order with no separator, so any spacing
        /// or line breaks must come from the commands themselves.
        /// </summary>
        public string GetGeneratedText()
        {
            var statements = Commands.Select(command => command.GenerateCode());
            return string.Join(string.Empty, statements);
        }

        /// <summary>
        /// Public constructors pass an empty string, so they skip parsing and add their commands
        /// directly. Blank or whitespace text leaves the script with no commands, status Initial
        /// and an empty Messages list.
        /// </summary>
        private AtlScript(string text)
        {
            Text = text;
            AtlContext = new AtlContext(text, "");
            Status = AtlScriptStatus.Initial;
            DependencyTracker = DependencyTracker.Null;

            if (string.IsNullOrWhiteSpace(text))
                return;

            var parser = new AtlScriptParser(text);
            // The return value is discarded here. The commands are read back from the parser
            // afterwards, and parse messages are not copied into Messages.
            parser.ParseScript();

            _commands.AddRange(parser.GetParsedCommands().ToArray());
        }

        /// <summary>
        /// compiles the AtlScript Based on Archive and dependency tracker
        /// </summary>
        public void Compile(IArchive archive, DependencyTracker dependencyTracker)
        {
            // A null tracker is replaced with a fresh one, so later checks never see a null
            // DependencyTracker.
            DependencyTracker = dependencyTracker ?? new DependencyTracker(null);
            // Archive must be set before TypeCheck runs, because SharedItemsProvider reads it
            // during connection and table checks.
            Archive = archive;
            // With no argument the start index is -1, so every command is checked and the
            // command-info list is rebuilt from the start.
            TypeCheck();
        }

        public AtlScript(IEnumerable<AtlCommand> commands, LangMessageInfoList errors = null)
            : this(string.Empty)
        {
            // The errors are copied into Messages as given. No type check runs until Compile is
            // called.
            _commands.AddRange(commands);
            if (errors != null)
                Messages.AddRange(errors);
        }

        /// <summary>
        /// Reparses the current Text and replaces the commands and messages. The previous type
        /// checker is kept.
        /// </summary>
        public void Parse()
        {
            // Replaces commands, messages and parser type as a unit. CommandInfos is left as it
            // is, so it may not match the new commands until Compile rebuilds it.
            var parsedScript = new AtlScriptParser(Text).ParseScript();
            _commands.Clear();
            _commands.AddRange(parsedScript.Commands);
            Messages.Clear();
            Messages.AddRange(parsedScript.Messages);
            CurrentCommandParserType = parsedScript.CurrentCommandParserType;
            Status = AtlScriptStatus.Parsed;
        }


        public AtlScript(AtlCommand command) : this(string.Empty)
        {
            _commands.Add(command);
        }

        /// <summary>
        /// The order of the three steps matters. The info list must have one slot per command
        /// before ValidateCommand writes into it by index. The variable processor must exist before
        /// GetPreviousCommandInfo seeds the first command with config-parameter meta. Skip(-1)
        /// skips nothing, so -1 checks every command.
        /// </summary>
        private void TypeCheck(int startIndex = -1)
        {
            CommandInfos = CreateCommandInfoList(startIndex);

            CreateVariableObject(startIndex);

            Commands.Skip(startIndex).ForEach(ValidateCommand);
        }

        /// <summary>
        /// Groups named columns by token and reports only the first group that has more than one
        /// member. Each occurrence after the first gets its own error; for columns A, B, A, A the
        /// two later A entries each get one. Columns with blank names are ignored.
        /// </summary>
        public void CheckForDuplicates(IEnumerable<AtlColumn> columns)
        {
            var duplicateColumnList = columns
                .Where(item => !string.IsNullOrWhiteSpace(item.Name.Token))
                .GroupBy(item => item.Name.Token)
                .FirstOrDefault(group => group.Count() > 1);

            if (duplicateColumnList == null) return;

            duplicateColumnList
                .Skip(1)
                .ForEach(column =>
                {
                    AddError(column.Name.TextRange, "Column list contains duplicates for '{0}'.", column.Name.Token);
                });
        }

        /// <summary>
        /// Compares the two identifiers with their own Equals and, when they match, reports the
        /// error on the destination column.
        /// </summary>
        public void CheckIfSourceAndDestinationAreSame(AtlColumn sourceColumn, AtlColumn destinationColumn)
        {
            string referenceColumnName = sourceColumn.Name.Token;
            string destinationColumnName = destinationColumn.Name.Token;

            if (sourceColumn.Name.Equals(destinationColumn.Name))
            {
                AddError(destinationColumn.TextRange,
                    string.Format(Localizable.Messages.ReferencedColumnP0CannotBeSameAsSourceP1.Text, referenceColumnName,
                        destinationColumnName));
            }
        }

        /// <summary>
        /// Reports the column when its token is not among the element names of the given meta. The
        /// error range is the name only, not the whole column.
        /// </summary>
        public void VerifyElementExists(AtlColumn column, IMetaObject meta)
        {
            string columnName = column.Name.Token;
            var textRange = column.Name.TextRange;
            if (meta.Elements.Contains(columnName)) return;

            AddError(textRange, string.Format(Localizable.Messages.InvalidColumnP0.Text, columnName));
        }

        public void VerifyElementsExist(IEnumerable<AtlColumn> columns, AtlCommandInfo previous)
        {
            columns.ForEach(item => VerifyElementExists(item, previous.Meta));
        }

        /// <summary>
        /// The valid range is 0 to Count-1 of the previous meta's elements; with four elements,
        /// both -1 and 4 are reported.
        /// </summary>
        public void VerifyElementIndex(EditorTextRange textRange, int index, AtlCommandInfo previous)
        {
            if (index <= -1 || index >= previous.Meta.Elements.Count)
                AddError(textRange, "Unable to move column to index '{0}'.", index);
        }

        /// <summary>
        /// Combines three checks for a column being created: the name is not already present, does
        /// not begin with '@', and passes the core name rule. Each failing check adds its own
        /// error.
        /// </summary>
        public void VerifyDestinationColumn(AtlColumn column, AtlCommandInfo previous)
        {
            VerifyElementDoesNotExist(column.Name, previous);
            VerifyElementIsNotAVariable(column.Name, previous);
            VerifyIfValidElementName(column.Name);
        }

        /// <summary>
        /// Runs the same checks as a destination column, but tests the name against existing
        /// variables instead of existing columns.
        /// </summary>
        public void VerifyVariable(AeIdentifier name, AtlCommandInfo previous)
        {
            VerifyElementIsNotAVariable(name, previous);
            VerifyVariableDoesNotExist(name, previous);
            VerifyIfValidElementName(name);
        }

        public void VerifyIfValidElementName(AeIdentifier columnName)
        {
            // The second argument passed to IsValidName is false.
            if (!Selmerel.Core.Common.IsValidName(columnName.Token, false))
                AddError(columnName.TextRange, $"Invalid element name '{columnName.Token}'.");
        }

        public void VerifyElementIsNotAVariable(AeIdentifier name, AtlCommandInfo previous)
        {
            // FirstOrDefault yields '\0' for an empty token, so an empty name is not treated as a
            // variable here.
            bool isVariable = name.Token.FirstOrDefault().Equals('@');

            if (isVariable)
            {
                AddError(name.TextRange, $"Invalid identifier '{name.Token}'.");
            }
        }

        public void VerifyOutputDoNotMatchKey(IEnumerable<AtlColumn> keys, AeIdentifier outputColumn)
        {            
            // Uses ordinal string equality, so the match is case-sensitive.
            if (keys.Any(key => key.Name.Token == outputColumn.Token))
            {
                AddError(outputColumn.TextRange, $"The column {outputColumn.Token} should not match the key member. ");
            }
        }

        public void VerifyElementsDoNotExist(IEnumerable<AtlColumn> columns, AtlCommandInfo previous)
        {
            // Despite the name, each column gets the full destination check, including the '@' and
            // valid-name rules.
            columns.ForEach(item => VerifyDestinationColumn(item, previous));
        }

        public void VerifyNewColumnName(AeIdentifier column, AtlCommandInfo previous)
        {
            VerifyElementDoesNotExist(column, previous);
            VerifyElementIsNotAVariable(column, previous);
            VerifyIfValidElementName(column);
        }

        /// <summary>
        /// The previous command's meta holds the columns in scope at this point, so only columns
        /// that exist before this command count.
        /// </summary>
        public void VerifyElementDoesNotExist(AeIdentifier column, AtlCommandInfo previous)
        {
            if (!previous.Meta.Elements.Contains(column.Token)) return;

            AddError(column.TextRange, $"A column with name '{column.Token}' already exists.");
        }

        public void AddError(EditorTextRange textRange, string message, params object[] args)
        {
            AddMessage(textRange, TraceSeverity.Error, message, args);
        }

        public void AddWarning(EditorTextRange textRange, string message, params object[] args)
        {
            AddMessage(textRange, TraceSeverity.Warning, message, args);
        }

        public void AddInfo(EditorTextRange textRange, string message, params object[] args)
        {
            AddMessage(textRange, TraceSeverity.Info, message, args);
        }

        /// <summary>
        /// Shared by AddError, AddWarning and AddInfo. A message is skipped when an existing
        /// entry's text equals the message string as passed, before args are applied. With no args
        /// the text is used unformatted, so literal braces in it are safe.
        /// </summary>
        private void AddMessage(EditorTextRange textRange, TraceSeverity severity, string message, params object[] args)
        {
            if (Messages.Count > 0 && Messages?.Any(x => x.Message == message) == true)
                return;

            var messager = new LangMessageInfo(textRange, args == null || args.Length == 0 ? message : string.Format(message, args))
            {
                Severity = severity
            };

            Messages.Add(messager);
        }

        public void VerifyExprTypeConversionToColumnDataType(AtlCommand command, DataType destinationType, AtlExpression expression,
            AtlCommandInfo previousCommand)
        {
            // An Unknown result means an error has already been recorded or the type could not be
            // found, so the conversion check is skipped.
            var exprResultType = VerifyExpressionAndGetResultType(command,expression, previousCommand);
            if (exprResultType == DataType.Unknown)
                return;

            VerifyColumnTypeConversion(exprResultType, destinationType, expression.Expression.TextRange);
        }

        public void VerifyColumnTypeConversion(DataType newDataType, DataType currentDataType, EditorTextRange textRange)
        {
            // The first argument is the value's type and the second is the column's type;
            // ValueConverter decides whether the first may be assigned to the second.
            if (!ValueConverter.IsConversionAllowed(newDataType, currentDataType))
            {
                AddError(textRange, string.Format(Localizable.Messages.CannotAssignP0ToAColumnOfTypeP1.Text,
                    EnumProcessor.GetDescription(newDataType), EnumProcessor.GetDescription(currentDataType)));
            }
        }

        public void VerifyExprTypeCompareToGivenDataType(AtlCommand command, DataType destinationType, AtlExpression expression,
            AtlCommandInfo previousCommand)
        {
            var exprResultType = VerifyExpressionAndGetResultType(command, expression, previousCommand);
            // Requires an exact type match. Unlike the variable variant below, an Int result
            // against a Decimal destination is still reported here.
            if (exprResultType == DataType.Unknown || exprResultType == destinationType)
                return;

            AddError(expression.Expression.TextRange,
                string.Format(Localizable.Messages.ExpressionMustEvaluateToAP0OrCompatibleDataType.Text,
                    EnumProcessor.GetDescription(destinationType)));
        }

        public void VerifyIndex(AeConstant index, int metaCount)
        {
            // Only an upper bound is checked. With metaCount 3, index 3 is reported, and the
            // message receives the count, not the index.
            var currentIndex = Convert.ToInt32(index.Value);

            if (currentIndex < metaCount)
                return;

            AddError(index.TextRange, string.Format(Localizable.Messages.InvalidIndex.Text, metaCount));
        }

        public void VerifyDatasetExists(AeIdentifier dataset, AtlCommandInfo previous)
        {
            // Checks the named datasets in scope after the previous command, so a dataset created
            // later in the script does not count.
            if (previous.NamedDatasets.TryGet(dataset.Token, out var info)) return;

            AddError(dataset.TextRange, "Dataset '{0}' does not exist.", dataset.Token);
        }

        public void VerifyConnectionExists(AeIdentifier connection)
        {
            // Fails when the path is unknown, the item is null, or the item is not a database
            // source.
            if (!SharedItemsProvider.TryGetValueByRelativePath(connection.Token, out var item)
                || item == null || item.SourceType != DataContracts.SourceType.Database)
            {
                AddError(connection.TextRange, "Shared connection '{0}' does not exist.", connection.Token);
            }
        }

        public void VerifyConnectionIsValid(AeIdentifier connection)
        {
            // The token must exactly equal the relative file path of a shared connection returned
            // by GetSharedConnectionsExceptCloudConnections.
            var flag = !SharedItemsProvider.GetSharedConnectionsExceptCloudConnections()
                .Any(item => item.RelativeFilePath == connection.Token);

            if (flag)
            {
                AddError(connection.TextRange, "Invalid shared connection '{0}'.", connection.Token);
            }
        }

        public void VerifyTableExists(AeIdentifier connection, TableInfo tableInfo, EditorTextRange textRange)
        {
            // An unusable connection returns silently, because VerifyConnectionExists reports that
            // case; only a missing table is reported here.
            if (!SharedItemsProvider.TryGetValueByRelativePath(connection.Token, out var item)
                || item == null || item.SourceType != DataContracts.SourceType.Database)
            {
                return;
            }

            try
            {
                var dbInfo = item.DbInfo;
                if (dbInfo == null)
                    return;

                if (dbInfo.GetProvider().DoesTableExist(dbInfo, tableInfo))
                {
                    return;
                }

                AddError(textRange, $"Table {tableInfo} does not exist.");
            }
            catch (Exception ex)
            {
                // Provider failures such as connection errors become a script error on the table's
                // range instead of propagating.
                AddError(textRange, ex.Message);
            }
        }

        public void VerifyFileExists(string filePath, EditorTextRange textRange)
        {
            try
            {
                string shareDrivePath;
                // A mapped drive letter is turned into its UNC path before the existence check.
                // The error message still shows the path as the user wrote it.
                if (FilePath.IsMappedNetworkDrive(filePath))
                {
                    shareDrivePath = FilePath.ConvertMappedPathToUnc(filePath);
                }
                else
                {
                    shareDrivePath = filePath;
                }

                // The archive comes from the global project controller. When there is no
                // controller the cast gives null, and null is passed to FileExists.
                var archive = (IFileContext)JaldaLinContext.ProjectController?.GetArchive();
                var flag = FilePath.FileExists(shareDrivePath, archive);
                if (!flag)
                {
                    AddError(textRange, "File '{0}' does not exist.", filePath);
                }
            }
            catch (Exception ex)
            {
                AddError(textRange, $"Error accessing file '{filePath}'. {ex.Message}");
            }
        }

        /// <summary>
        /// Used when a command creates a dataset. It applies the '@', already-exists and
        /// name-validity checks in that order.
        /// </summary>
        public void VerifyDataSet(AeIdentifier dataset, AtlCommandInfo previous)
        {
            VerifyElementIsNotAVariable(dataset, previous);
            VerifyDatasetDoesNotExists(dataset, previous);
            VerifyIfValidElementName(dataset);
        }

        public void VerifyDirectoryExists(string directoryPath, EditorTextRange textRange)
        {
            try
            {
                // Only the parent directory is checked; for C:\out\result.csv the check is on
                // C:\out, so the file itself need not exist.
                var flag = FilePath.DirectoryExists(Path.GetDirectoryName(directoryPath), null);
                if (!flag)
                {
                    AddError(textRange, $"Path '{directoryPath}' does not exist.");
                }
            }
            catch (Exception ex)
            {
                AddError(textRange, $"Error accessing path '{directoryPath}'. {ex.Message}");
            }
        }

        public void VerifyDatasetDoesNotExists(AeIdentifier dataset, AtlCommandInfo previous)
        {
            if (!previous.NamedDatasets.Contains(dataset.Token))
                return;

            AddError(dataset.TextRange, "Dataset '{0}' already exists.", dataset.Token);
        }

        /// <summary>
        /// Looks in the Variables meta carried by the previous command info, so a variable is
        /// visible only to commands after the one that declares it.
        /// </summary>
        public void VerifyVariableExists(AeIdentifier variable, AtlCommandInfo previous)
        {
            if (previous.Variables.Elements.Contains(variable.Token))
                return;

            AddError(variable.TextRange, "Variable '{0}' does not exist.", variable.Token);
        }

        public void VerifyVariableDoesNotExist(AeIdentifier variable, AtlCommandInfo previous)
        {
            if (!previous.Variables.Elements.Contains(variable.Token))
                return;

            AddError(variable.TextRange, "Variable '{0}' already exists.", variable.Token);
        }

        public void VerifyExpression(AtlCommand command, AtlExpression expression, AtlCommandInfo previousCommand)
        {
            VerifyExpressionAndGetResultType(command, expression, previousCommand);

        }
        
        /// <summary>
        /// Rewrites an expression's variable syntax at most once. The finally block sets
        /// VariablesProcessed even if the rewrite throws, so a later call returns the stored
        /// expression unchanged. Rewriter messages are copied into Messages only when they include
        /// an error. The rewritten expression is stored back on the AtlExpression before it is
        /// returned.
        /// </summary>
        private AeExpression ModifyForVariableSyntax(AtlCommand command, AtlExpression expression, AtlCommandInfo previousCommand, bool isVariablesOnly)
        {

            try
            {
                if (expression.VariablesProcessed)
                    return expression.Expression;
                
                var newExpressionRewriter =
                    new ExpressionVariableSyntaxModifier(previousCommand.Variables, command, isVariablesOnly);
                
                var formattedExpr = newExpressionRewriter.Process(expression.Expression);
                // Marks the command as using variables according to what this rewrite found, which
                // is recorded before any error is checked.
                command.UsesVariables = newExpressionRewriter.VariablesFound;
                
                if (newExpressionRewriter.Messages.HasErrors)
                {
                    Messages.AddRange(newExpressionRewriter.Messages);
                }

                return expression.Expression = formattedExpr;

                
            }
            finally
            {
                expression.VariablesProcessed = true;
            }
        }
        
        /// <summary>
        /// Gets the type using a variable interpreter from the previous command info. A language
        /// error that carries details adds its first detail message directly, bypassing the
        /// duplicate filter in AddMessage. Every failure returns Unknown.
        /// </summary>
        public DataType VerifyVariableExpressionAndReturnDataType(
            AeExpression expression, AtlCommandInfo previousCommand)
        {
            try
            {
                return previousCommand.CreateVariableInterpreter(null).GetReturnDataType(expression.Expression);
            }
            catch (LangException ex)
            {
                var error = ex.LangErrorInfos.FirstOrDefault();
                if (error == null)
                {
                    AddError(expression.TextRange, ex.Message);
                    return DataType.Unknown;
                }

                Messages.Add(new LangMessageInfo(expression.TextRange, error.Message));
            }
            catch (Exception ex)
            {
                AddError(expression.TextRange, ex.Message);
            }

            return DataType.Unknown;
        }

        public void VerifyVariableExpressionAndCompareToGivenDataType(AtlCommand command, DataType destinationType, AtlExpression expression,
            AtlCommandInfo previousCommand)
        {
            // The rewrite runs in variables-only mode. Comparing error counts before and after
            // detects whether it failed, since it adds messages only when it has errors.
            if (!expression.VariablesProcessed)
            {
                int errorCountBefore = Messages.ErrorCount;
                ModifyForVariableSyntax(command, expression, previousCommand, true);
                if (Messages.ErrorCount > errorCountBefore)
                {
                    return;
                }
            }
            var exprResultType = VerifyVariableExpressionAndReturnDataType(expression.Expression, previousCommand);

            if (exprResultType == DataType.Unknown)
                return;
            
            // Any numeric result is accepted for any numeric destination, for example an Int
            // result for a Decimal destination; other types must match exactly.
            if (exprResultType.IsNumeric() && destinationType.IsNumeric())
            {
                return;
            }
            
            if (exprResultType != destinationType)
            {
                AddError(expression.Expression.TextRange,
                    string.Format(Localizable.Messages.ExpressionMustEvaluateToAP0OrCompatibleDataType.Text,
                        EnumProcessor.GetDescription(destinationType)));
            }
        }

        /// <summary>
        /// Returns DataType.Unknown whenever an error was recorded. Callers treat Unknown as "already
        /// reported" and skip any further type checks on that expression.
        /// </summary>
        public DataType VerifyExpressionAndGetResultType(AtlCommand command, AtlExpression expression, AtlCommandInfo previousCommand)
        {
            // The error count taken before the rewrite lets this method stop with Unknown as soon
            // as the rewrite adds errors, without evaluating the expression.
            try
            {

                var errorCountBefore = Messages.ErrorCount;

                var expr = ModifyForVariableSyntax(command, expression, previousCommand, false);

                if (Messages.ErrorCount > errorCountBefore)
                {
                    return DataType.Unknown;
                }
                
                // Chooses the interpreter by command kind: all-field transformations use the
                // single-field interpreter, variable commands use the variable interpreter, and
                // every other command uses the general interpreter. This decides which names the
                // expression can resolve.
                NetInterpreter parserContext = command is IAllFieldTransformation ? previousCommand.CreateSingleFieldInterpreter() :
                    command is Selmerel.RulesEngine.Atl.AtlVariable ? previousCommand.CreateVariableInterpreter(null)
                    : previousCommand.CreateInterpreter();
                var resultType = parserContext.GetReturnDataType(expr.Expression);
                return resultType;
            }
            catch (LangException ex)
            {
                var error = ex.LangErrorInfos.FirstOrDefault();

                if (error == null)
                {
                    AddError(expression.Expression?.TextRange ?? EditorTextRange.Empty, ex.Message);
                    return DataType.Unknown;
                }

                // This path falls through to the Unknown return below after recording the first
                // error detail.
                Messages.AddError(expression.Expression?.TextRange, error.Message);
            }
            catch (Exception ex)
            {
                AddError(expression.Expression?.TextRange ?? EditorTextRange.Empty, ex.Message);
            }

            return DataType.Unknown;
        }

        public void VerifyExcelStartAddressFormat(string startAddress, EditorTextRange textRange)
        {
            if (!startAddress.IsValidExcelStartAddress())
                AddError(textRange, "Invalid Excel Start Address");
        }

        /// <summary>
        /// Stores the evaluated value on the expression, or null when it has no expression or no
        /// variable processor has been built yet.
        /// </summary>
        public void ComputeVariableExpression(AtlExpression expression)
        {
            expression.ComputedValue = GetExpressionValue(expression);
        }

        private void CreateVariableObject(int index)
        {
            // Built from the whole script and the start index. Its messages are appended to this
            // script's Messages on every type check.
            VariableProcessor = new AtlVariableProcessor(this, index);
            Messages.AddRange(VariableProcessor.Messages);
        }

        private object GetExpressionValue(AtlExpression expression)
        {
            if (expression.Expression == null)
                return null;
            return VariableProcessor?.GetExpressionValue(expression);
        }

        /// <summary>
        /// The first checked command has no real predecessor, so it gets a seed info with a null
        /// command. That seed carries config-parameter meta when a variable processor exists. For a
        /// later start index, the already-built info of the command just before it is used instead.
        /// </summary>
        private AtlCommandInfo GetPreviousCommandInfo(int startIndex)
        {
            var previous = VariableProcessor != null
                ? new AtlCommandInfo(new AtlNullCommand(), VariableProcessor!.BuildConfigParameterMeta())
                : new AtlCommandInfo(new AtlNullCommand());

            if (startIndex > 0)
                previous = CommandInfos[startIndex - 1];

            return previous;
        }

        /// <summary>
        /// Always re-checks from the replaced position to the end, because the new command can
        /// change the scope seen by the commands after it.
        /// </summary>
        public void ReplaceCommand(AtlCommand command, AtlCommand before)
        {
            int index = GetCommandIndex(before);
            _commands[index] = command;

            TypeCheck(index);
        }

        public void DeleteCommand(AtlCommand command)
        {
            var index = GetCommandIndex(command);

            _commands.RemoveAt(index);
            // The info is removed together with the command so the two lists stay index-aligned. A
            // following check then starts at the command that moved into this slot.
            CommandInfos.RemoveAt(index);

            if (command.RequiresTypecheckForFollowingCommands)
                TypeCheck(index);
        }

        public void InsertCommand(AtlCommand command, int index)
        {
            _commands.Insert(index, command);
            // A placeholder info is inserted so indexes stay aligned even when no type check
            // follows.
            CommandInfos.Insert(index, new AtlCommandInfo(command));

            if (command.RequiresTypecheckForFollowingCommands)
                TypeCheck(index);
        }

        public int GetCommandIndex(AtlCommand before)
        {
            // Matches by reference. Asking for a command that is not in the script throws
            // AtlException.
            var index = Commands.IndexOf(item => item == before);

            if (index < 0)
                throw new AtlException("Command does not exist.");

            return index;
        }

        public int GetCommandIndex(TextPosition position)
        {
            // Returns the last command whose range contains the position, so when ranges overlap
            // the later command wins.
            return Commands.LastIndexOf(item => item.TextRange.Contains(position));
        }

        public AtlCommand GetCommand(TextPosition position)
        {
            return Commands.LastOrDefault(item => item.TextRange.Contains(position));
        }

        public AtlCommandInfo GetCommandInfo(TextPosition position)
        {
            return CommandInfos.LastOrDefault(item => item.Command.TextRange.Contains(position));
        }

        public bool HasSyntacticalErrors()
        {
            return Commands.Any(atlCommand => atlCommand is AtlInvalidCommand);
        }

        public bool HasAnyReadCommand()
        {
            return Commands.Any(atlCommand => atlCommand is AtlRead);
        }

        /// <summary>
        /// The info starts as a copy of the previous scope, so when verification fails or throws,
        /// later commands still see the earlier datasets and variables. The finally block writes
        /// the info back by index in every case, which keeps CommandInfos complete.
        /// </summary>
        private void ValidateCommand(AtlCommand command)
        {
            var commandIndex = GetCommandIndex(command);

            var previous = GetPreviousCommandInfo(commandIndex);

            var info = new AtlCommandInfo(command, previous.Dataset, previous.NamedDatasets, previous.Variables);

            void TypeCheckCommand()
            {
                // Clearing first makes the error test below reflect only this verification run.
                command.Messages.Clear();
                command.Verify(this, previous);

                // If command verification succeeds, build command meta
                if (!command.Messages.HasErrors)
                    info = command.BuildInfo(this, previous);
            }

            void ProcessLanguageError(LangException ex)
            {
                var error = ex.LangErrorInfos.FirstOrDefault();

                if (error == null)
                {
                    AddError(command.TextRange, ex.Message);
                    return;
                }

                // Only the first detail of a language error is recorded; an error without details
                // falls back to the exception message on the command's range.
                Messages.Add(error);
            }

            try
            {
                TypeCheckCommand();
            }
            catch (LangException ex)
            {
                ProcessLanguageError(ex);
            }
            catch (Exception ex)
            {
                AddError(command.TextRange, ex.Message);
            }
            finally
            {
                CommandInfos[commandIndex] = info;
            }
        }

        /// <summary>
        /// Keeps the first startIndex infos unchanged and fills the remaining slots with the
        /// existing info at each position, or AtlCommandInfo.Null when there is none. For five
        /// commands and start index 2, slots 0 and 1 are kept and slots 2 to 4 are refilled. With
        /// -1 nothing is kept, so every slot is refilled.
        /// </summary>
        private List<AtlCommandInfo> CreateCommandInfoList(int startIndex)
        {
            var commandInfos = new List<AtlCommandInfo>();

            if (startIndex >= 0)
                commandInfos.AddRange(CommandInfos.Take(startIndex));

            for (int i = commandInfos.Count; i < Commands.Count; i++)
                commandInfos.Add(CommandInfos.GetAtOrDefault(i) ?? AtlCommandInfo.Null);

            return commandInfos;
        }
    }

    public class ExpressionAtlVariableSyntaxModifier : AeRewriterBase
    {
        protected override AeExpression RunVisitor(AeExpression expr)
        {
            // Dispatches through the node's Accept, so each node type reaches its matching
            // override on this rewriter.
            return expr.Accept(this);
        }

        public override AeExpression MemberAccess(AeMemberAccess node)
        {
            // The left side must be exactly the identifier "Variables" with ordinal,
            // case-sensitive matching. Other member access such as data.Rate goes to the base
            // rewriter.
            if (node.Left is AeIdentifier identifier && identifier.Token == "Variables")
            {
                return new AeIdentifier("@" + node.Right.Token);
            }

            return base.MemberAccess(node);
        }
    }
}
