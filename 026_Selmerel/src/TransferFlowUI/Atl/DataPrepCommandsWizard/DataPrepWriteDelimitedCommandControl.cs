/*
 * Converts a write-to-delimited ATL command into the item data that the WPF delimited-destination
 * editor shows, and converts that item data back into a command. BuildControl reads the command's
 * file info, fills in a missing path, append setting or delimiter, unescapes the delimiters,
 * checks them against the built-in choices, and hands the resulting layout to the editor.
 * CurrentCommandInstance goes the other way and builds a new command from the editor's current
 * Action each time it is read. The two directions share the default-delimiter flags and the
 * remembered delimiter strings. BuildControl sets them, the editor's delimiter-change events clear
 * them, and BuildFileDelimiters reads them when writing the command back.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepWriteWPF;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard
{
    public class DataPrepWriteDelimitedCommandControl : DataPrepBaseControlWPF
    {
        /// <summary>
        /// Holds the value indicating if the column delimiter is set to its default value.
        /// </summary>
        private bool IsFieldDelimiterProvidedADefaultValue;

        /// <summary>
        /// Holds the value indicating if the row delimiter is set to its default value.
        /// </summary>
        private bool IsRecordDelimiterProvidedADefaultValue;

        /// <summary>
        /// Nothing is cached, so every read builds a new command from whatever the editor holds at
        /// that moment.
        /// </summary>
        public override AtlCommand CurrentCommandInstance => BuildCurrentCommandInstance();

        protected override Type EditorControlType => typeof(WriteDelimitedSettingsControlWPF);

        private WriteDelimitedSettingsControlWPF WriteDelimitedSettingsEditorControl =>
            (WriteDelimitedSettingsControlWPF)editorControl;

        private bool IsCurrentControlCloud => WriteDelimitedSettingsEditorControl.DataPrepReadFromFileControl.IsCurrentControlCloud;

        /// <summary>
        /// These hold the delimiter text exactly as it was read from the loaded command. While the
        /// matching flag is set, this text is written back instead of the editor's writer option.
        /// </summary>
        private string DefaultFieldDelimiterProvidedByUser = string.Empty;
        private string DefaultRecordDelimiterProvidedByUser = string.Empty;

        /// <summary>
        /// Keys are localized display names and values are the characters they stand for. A
        /// delimiter is matched against both sides, so either a name or the raw character counts as
        /// a default.
        /// </summary>
        private readonly Dictionary<string, string> DefaultFieldDelimiters = new Dictionary<string, string>()
        {
            {Localizable.Delimiters.CommaDelimiter, ","},
            {Localizable.Delimiters.TabDelimiter, "\t"},
            {Localizable.Delimiters.SemicolonDelimiter, ";"},
            {Localizable.Delimiters.CrDelimiter, "\r"},
            {Localizable.Delimiters.LfDelimiter, "\n"},
            {Localizable.Delimiters.CrlfDelimiter, "\r\n"},
            {Localizable.Delimiters.SpaceDelimiter, " "},
            {Localizable.Delimiters.NoneDelimiter, "\uFFFF\uFFFF"}
        };

        /// <summary>
        /// The Auto choice maps to the literal text "Auto" and the no-delimiter choice maps to an
        /// empty string, so an empty row delimiter also matches as a default.
        /// </summary>
        private readonly Dictionary<string, string> DefaultRecordDelimiters = new Dictionary<string, string>()
        {
            {Localizable.Delimiters.AutoDelimiter, "Auto"},
            {Localizable.Delimiters.Cr, "\r"},
            {Localizable.Delimiters.Crlf, "\r\n"},
            {Localizable.Delimiters.Lf, "\n"},
            {Localizable.Delimiters.NoDelimiter, string.Empty}
        };

        /// <summary>
        /// This constructor will subscribe to the delimiter change events of the editor control.
        /// </summary>
        public DataPrepWriteDelimitedCommandControl()
        {
            // The subscription reads editorControl through the cast property, so the editor must
            // already exist when this constructor body runs. If it is null, the += throws.
            CustomInitialization();
        }

        /// <summary>
        /// This method will subscribe to the delimiter change events of the editor control.
        /// </summary>
        private void CustomInitialization()
        {
            SetEventsToControl();
        }

        public override void BuildControl(AtlCommandInfo commandInfo)
        {
            // Commands of any other type return here and leave the editor and the flags unchanged.
            if (!(commandInfo.Command is AtlWriteToDelimited atlCommand)) return;

            // Both flags are cleared before extraction may set them again, so a match from a
            // previously loaded command cannot carry over.
            SetFlags();

            var fileInfoFromCommand = ExtractFileInfoObjectFromWriteCommand(atlCommand);
            var delimitedLayout = BuildDelimitedLayoutFromFileInfo(fileInfoFromCommand);
            var itemData = BuildDelimitedItemDataFromLayout(delimitedLayout, atlCommand);

            // CommandInfo is assigned before Action, so the editor already knows the command when
            // it receives the item data.
            WriteDelimitedSettingsEditorControl.CommandInfo = commandInfo;
            WriteDelimitedSettingsEditorControl.Action = itemData;
        }

        private AtlCommand BuildCurrentCommandInstance()
        {
            // A null Action, or an item of another kind, produces an AtlNullCommand instead of a
            // write command.
            if (WriteDelimitedSettingsEditorControl.Action is not DataflowItemDataDestinationDelimited
                dataflowItemDataDestinationDelimited)
            {
                return new AtlNullCommand();
            }

            var fileInfoFromItemData = ExtractFileInfoObjectFromItemData(dataflowItemDataDestinationDelimited);

            var writeToDelimitedCommand = BuildWriteToDelimitedCommand(dataflowItemDataDestinationDelimited,
                fileInfoFromItemData);

            return writeToDelimitedCommand;
        }

        private void SetEventsToControl()
        {
            WriteDelimitedSettingsEditorControl.OnFieldDelimiterChange += OnFieldDelimiterChange;
            WriteDelimitedSettingsEditorControl.OnRecordDelimiterChange += OnRecordDelimiterChange;
        }

        private void OnRecordDelimiterChange(object sender, EventArgs eventArgs)
        {
            // Any edit by the user clears the flag. After that, BuildFileDelimiters takes the
            // edited value from the writer options instead of the remembered default text.
            if (IsRecordDelimiterProvidedADefaultValue)
            {
                IsRecordDelimiterProvidedADefaultValue = false;
            }
        }

        private void OnFieldDelimiterChange(object sender, EventArgs eventArgs)
        {
            if (IsFieldDelimiterProvidedADefaultValue)
            {
                IsFieldDelimiterProvidedADefaultValue = false;
            }
        }

        private static DataflowItemDataDestinationDelimited BuildDelimitedItemDataFromLayout(
            BaseLayout delimitedLayout, AtlCommand writeToDelimitedCommand)
        {
            var itemData = new DataflowItemDataDestinationDelimited
            {
                Layout = delimitedLayout,
                Name = writeToDelimitedCommand.CommandName
            };

            return itemData;
        }

        private static DelimitedLayout BuildDelimitedLayoutFromFileInfo(AtlDelimitedFileInfo fileInfoFromCommand)
        {
            // The computed value is cast directly, so a path whose computed value is not a string
            // throws here; a null value passes through.
            var filePath = (string)fileInfoFromCommand.FilePath.ComputedValue;
            var append = fileInfoFromCommand.IsAppend;
            // The same column expression feeds both FieldDelimiter and FieldDelimiterString, and
            // field escaping is always set to Auto.
            var fieldDelimiter = fileInfoFromCommand.FileDelimiters?.ColumnDelimiter?.Expression;
            var recordDelimiter = fileInfoFromCommand.FileDelimiters?.RowDelimiter?.Expression;

            var layout = new DelimitedLayout()
            {
                WriterOptions = new DelimitedWriterOptions()
                {
                    FilePath = filePath,
                    Append = append,
                    FieldDelimiter = fieldDelimiter,
                    FieldEscapeType = DelimitedFieldEscapeType.Auto,
                    RecordDelimiter = recordDelimiter,
                    FieldDelimiterString = fieldDelimiter
                }
            };

            return layout;
        }

        private AtlDelimitedFileInfo ExtractFileInfoObjectFromWriteCommand(
            AtlWriteToDelimited writeToDelimitedCommand)
        {
            // This is a direct cast. A file info of another type throws, while a null file info is
            // handled by the coalescing step.
            var fileInfo = (AtlDelimitedFileInfo)writeToDelimitedCommand.FileInfo;
            var atlExpressionToPopulateFileInfo = new AtlExpression(string.Empty);

            return CoalesceAtlDelimitedFileInfo(fileInfo, atlExpressionToPopulateFileInfo);
        }

        private AtlDelimitedFileInfo CoalesceAtlDelimitedFileInfo(
            AtlDelimitedFileInfo fileInfo, AtlExpression atlExpressionToPopulateFileInfo)
        {
            // A null file info yields an empty path and no append. The missing delimiter
            // expressions become empty constants through BuildAeConstant.
            var filePath = fileInfo?.FilePath ?? new AtlExpression(string.Empty);
            var isAppend = fileInfo?.IsAppend ?? false;
            var rowDelimiter = fileInfo?.FileDelimiters?.RowDelimiter?.Expression;
            var columnDelimiter = fileInfo?.FileDelimiters?.ColumnDelimiter?.Expression;

            var aeConstRowDelimiter = BuildAeConstant(rowDelimiter);
            var aeConstColumnDelimiter = BuildAeConstant(columnDelimiter);

            // The row delimiter falls back to Environment.NewLine only when its Expression is
            // null. The column delimiter also falls back to a comma when it is empty.
            var newRowDelimiter = CoalesceRowDelimiter(aeConstRowDelimiter);
            var newColumnDelimiter = CoalesceColumnDelimiter(aeConstColumnDelimiter);

            // Surrounding quotes are already stripped by BuildAeConstant at this point. For
            // example, the quoted text "\t" becomes \t here and then a real tab character.
            var removedEscapeCharactersRowDelim = UnescapeSequenceCharacters(newRowDelimiter);
            var removedEscapeCharactersColDelim = UnescapeSequenceCharacters(newColumnDelimiter);

            // The default checks run on the unescaped text before the row mapping, so the
            // remembered row string is the pre-mapping value.
            DoesRecordDelimMatchAnyDefault(removedEscapeCharactersRowDelim);
            DoesFieldDelimMatchAnyDefault(removedEscapeCharactersColDelim);

            // Only the row delimiter is mapped. A row delimiter equal to a display name from the
            // field table, such as the CRLF name, becomes its characters, here \r\n.
            removedEscapeCharactersRowDelim = MapDelimToValue(removedEscapeCharactersRowDelim);

            var newFileDelimiters = new FileDelimiters(removedEscapeCharactersRowDelim, removedEscapeCharactersColDelim);
            // The file info is constructed with the caller's empty expression, and the path is
            // assigned separately through the initializer.
            var atlDelimitedFileInfo =
                new AtlDelimitedFileInfo(atlExpressionToPopulateFileInfo)
                {
                    FilePath = filePath,
                    IsAppend = isAppend,
                    FileDelimiters = newFileDelimiters
                };
            return atlDelimitedFileInfo;
        }

        /// <summary>
        /// The comparison runs only against the keys of DefaultFieldDelimiters, so text that is not
        /// a display name is returned unchanged.
        /// </summary>
        private AeConstant MapDelimToValue(AeConstant removedEscapeCharactersRowDelim)
        {
            foreach (var delimiter in DefaultFieldDelimiters)
            {
                var (key, value) = delimiter;
                if (removedEscapeCharactersRowDelim.Expression == key)
                {
                    return BuildAeConstant(value);
                }
            }

            return removedEscapeCharactersRowDelim;
        }

        private static AeConstant UnescapeSequenceCharacters(AeConstant delimiter)
        {
            try
            {
                // Regex.Unescape turns escape sequences into real characters. If parsing fails,
                // the raw expression is kept as it is.
                return BuildAeConstant(Regex.Unescape(delimiter.Expression));
            }
            catch (RegexParseException)
            {
                return BuildAeConstant(delimiter.Expression);
            }
        }

        private static AeConstant CoalesceColumnDelimiter(AeConstant newColumnDelimiter)
        {
            // The flag is true when the expression is missing or empty, and then a comma is used.
            var isThereExpression = string.IsNullOrEmpty(newColumnDelimiter.Expression);
            var commaDelimiter = BuildAeConstant(",");
            return isThereExpression ? commaDelimiter : newColumnDelimiter;
        }

        private static AeConstant CoalesceRowDelimiter(AeConstant newRowDelimiter)
        {
            // Only a null Expression triggers the newline fallback; an empty Expression is kept.
            var isThereExpression = newRowDelimiter.Expression == null;
            var newLineDelimiter = BuildAeConstant(Environment.NewLine);
            return isThereExpression ? newLineDelimiter : newRowDelimiter;
        }

        private AtlDelimitedFileInfo ExtractFileInfoObjectFromItemData(
            DataflowItemDataDestinationDelimited dataflowItemDataDestinationDelimited)
        {
            // When the layout is not a DelimitedLayout, null is returned, and the command is then
            // built with a null FileInfo.
            if(dataflowItemDataDestinationDelimited?.Layout is not DelimitedLayout delimitedLayout)
                return null;

            var delimitedWriterOptions = delimitedLayout?.WriterOptions;

            var filepathString = delimitedWriterOptions?.FilePath ?? string.Empty;

            var atlExpressionFilepath = BuildFilePathExpression(filepathString);

            var isAppend = delimitedWriterOptions?.Append ?? false;

            var fileDelimiters = BuildFileDelimiters(delimitedWriterOptions);

            var result = new AtlDelimitedFileInfo(atlExpressionFilepath)
            {
                FilePath = atlExpressionFilepath,
                IsAppend = isAppend,
                FileDelimiters = fileDelimiters
            };

            return result;
        }

        private AtlExpression BuildFilePathExpression(string filePath)
        {
            // A path counts as already verbatim only when it both starts with @" and ends with a
            // quote. Any other path is converted first.
            var isVerbatimString = filePath.StartsWith("@\"") && filePath.EndsWith("\"");

            if (!isVerbatimString)
            {
                filePath = filePath.TurnIntoVerbatimString();
            }

            var constantFilePathExpression = new AtlExpression(BuildAeConstant(filePath));
            var rawFilePathExpression = new AtlExpression(new AeIdentifier(filePath));

            // A constant expression is returned only for a cloud control with a path that was not
            // already verbatim. Every other case uses an identifier expression.
            var returnConstantFilePath = IsCurrentControlCloud && !isVerbatimString;

            return returnConstantFilePath ? constantFilePathExpression : rawFilePathExpression;

        }

        private FileDelimiters BuildFileDelimiters(DelimitedWriterOptions delimitedWriterOptions)
        {
            // While a flag is set, the delimiter text remembered from the loaded command takes
            // priority over the writer options. Otherwise a missing writer value becomes an empty
            // string.
            var wasFileDelimiterProvidedByUser = IsRecordDelimiterProvidedADefaultValue;
            var recordDelimiterString = wasFileDelimiterProvidedByUser
                ? DefaultRecordDelimiterProvidedByUser
                : delimitedWriterOptions?.RecordDelimiter ?? string.Empty;

            var wasColumnDelimiterProvidedByUser = IsFieldDelimiterProvidedADefaultValue;
            var fieldDelimiterString = wasColumnDelimiterProvidedByUser
                ? DefaultFieldDelimiterProvidedByUser
                : delimitedWriterOptions?.FieldDelimiter ?? string.Empty;

            var recordDelimiter = BuildAeConstant(recordDelimiterString);
            var fieldDelimiter = BuildAeConstant(fieldDelimiterString);

            return BuildFileDelimiters(recordDelimiter, fieldDelimiter);
        }

        /// <summary>
        /// Null or empty input gives a constant with empty strings. Input of a single character is
        /// kept as it is, even a lone quote.
        /// </summary>
        private static AeConstant BuildAeConstant(string stringToAeConstant)
        {
            if (string.IsNullOrEmpty(stringToAeConstant))
            {
                return new AeConstant(string.Empty, string.Empty, false);
            }

            var localStringToAeConstant = stringToAeConstant;

            // The local function reads the captured copy. It is only called before the copy is
            // trimmed, so it always sees the original text.
            bool IsStringQuoted(string stringToCheck)
            {
                return localStringToAeConstant.StartsWith(stringToCheck) &&
                       localStringToAeConstant.EndsWith(stringToCheck) &&
                       localStringToAeConstant.Length > 2;
            }

            if (localStringToAeConstant.Length == 1)
            {
                return new AeConstant(localStringToAeConstant, localStringToAeConstant, false);
            }

            // One pair of matching outer double quotes or apostrophes is removed, but only when
            // the text is longer than two characters. For example, 'x' becomes x, while '' stays
            // unchanged.
            var hasDoubleQuotes = IsStringQuoted("\"");
            var hasApostrophes = IsStringQuoted("'");

            if (hasDoubleQuotes || hasApostrophes)
            {
                localStringToAeConstant = localStringToAeConstant.Substring(1, localStringToAeConstant.Length - 2);
            }

            return new AeConstant(localStringToAeConstant, localStringToAeConstant, false);
        }

        private static FileDelimiters BuildFileDelimiters(
            AeConstant recordDelimiter, AeConstant fieldDelimiter)
        {
            // A field delimiter counts as unchosen only when its token is empty. A record
            // delimiter also counts as unchosen when its token equals the localized None name.
            bool IsNoFieldDelimChosen(AeConstant delimAeConstant) =>
                string.IsNullOrEmpty(delimAeConstant.Token);
            bool IsNoRecordDelimChosen(AeConstant delimAeConstant) =>
                string.IsNullOrEmpty(delimAeConstant.Token) ||
                delimAeConstant.Token.Equals(Localizable.Delimiters.NoneDelimiter);

            // Both current callers pass constants built by BuildAeConstant, so the null tokens are
            // handled by the fallbacks below.
            if (recordDelimiter is null && fieldDelimiter is null)
            {
                return null;
            }

            var recordDelimiterString = recordDelimiter?.Token ?? string.Empty;
            var fieldDelimiterString = fieldDelimiter?.Token ?? string.Empty;

            // FormatLiteral with quote false escapes control characters without adding quotes. For
            // example, a tab becomes the two characters \t and CRLF becomes \r\n.
            var recordDelimiterStringRawLiteral =
                Microsoft.CodeAnalysis.CSharp.SymbolDisplay.FormatLiteral(recordDelimiterString, false);
            var fieldDelimiterStringRawLiteral =
                Microsoft.CodeAnalysis.CSharp.SymbolDisplay.FormatLiteral(fieldDelimiterString, false);

            var recordDelimiterRawAeConstant = BuildAeConstant(recordDelimiterStringRawLiteral);
            var fieldDelimiterRawAeConstant = BuildAeConstant(fieldDelimiterStringRawLiteral);

            var isNoRecordDelimChosen = IsNoRecordDelimChosen(recordDelimiterRawAeConstant);
            // An unchosen record delimiter is written as an empty string constant, while an
            // unchosen field delimiter becomes null.
            var updatedRecordDelimiter = isNoRecordDelimChosen
                ? new AeConstant(string.Empty, DataType.String, false)
                : recordDelimiterRawAeConstant;

            var isNoFieldDelimChosen = IsNoFieldDelimChosen(fieldDelimiterRawAeConstant);
            var updatedFieldDelimiter = isNoFieldDelimChosen
                ? null
                : fieldDelimiterRawAeConstant;

            // When neither delimiter is chosen, no FileDelimiters object is returned at all.
            if (isNoRecordDelimChosen && isNoFieldDelimChosen)
            {
                return null;
            }

            return new FileDelimiters(updatedRecordDelimiter, updatedFieldDelimiter);
        }

        private static AtlWriteToDelimited BuildWriteToDelimitedCommand(
            DataflowItemDataDestinationDelimited dataflowItemDataDestinationDelimited,
            AtlDelimitedFileInfo atlDelimitedFileInfo)
        {
            var atlWriteToDelimited = new AtlWriteToDelimited
            {
                UsesVariables = false,
                IsEmbedded = dataflowItemDataDestinationDelimited.Layout.IsEmbeddedMember(),
                FileInfo = atlDelimitedFileInfo
            };

            return atlWriteToDelimited;
        }

        private void DoesFieldDelimMatchAnyDefault(AeConstant removedEscapeCharactersRowDelim)
        {
            // The value is compared against both the display name and the character of each entry.
            // The first match records the text and sets the flag, and an input with no match
            // leaves both unchanged.
            var fieldDelimString = removedEscapeCharactersRowDelim.Expression;

            foreach (var delimiter in DefaultFieldDelimiters)
            {
                var (key, value) = delimiter;

                if (fieldDelimString.Equals(key) || fieldDelimString.Equals(value))
                {
                    DefaultFieldDelimiterProvidedByUser = fieldDelimString;
                    IsFieldDelimiterProvidedADefaultValue = true;
                    return;
                }
            }
        }

        private void DoesRecordDelimMatchAnyDefault(AeConstant removedEscapeCharactersRowDelim)
        {
            var rowDelimString = removedEscapeCharactersRowDelim.Expression;

            // This works the same way as the field check but uses the record table, so an empty
            // row delimiter matches the no-delimiter entry.
            foreach (var delimiter in DefaultRecordDelimiters)
            {
                var (key, value) = delimiter;
                if (rowDelimString.Equals(key) || rowDelimString.Equals(value))
                {
                    DefaultRecordDelimiterProvidedByUser = rowDelimString;
                    IsRecordDelimiterProvidedADefaultValue = true;
                    return;
                }
            }
        }

        protected override void OnDesignerContextChanged()
        {
            base.OnDesignerContextChanged();

            // The editor receives the new context, which determines IsCurrentControlCloud and so
            // how BuildFilePathExpression forms the path.
            WriteDelimitedSettingsEditorControl.SetCloudControl(DesignerContext);
        }

        private void SetFlags()
        {
            IsRecordDelimiterProvidedADefaultValue = false;
            IsFieldDelimiterProvidedADefaultValue = false;
        }

        public override bool isPanelValid()
        {
            // The panel counts as valid when the editor accepts the destination path.
            return WriteDelimitedSettingsEditorControl.ValidateDelimitedDestinationPath();
        }
    }
}
