/*
 * Parses one statement of a column and data-set command language from a token stream into a
 * command object, by recursive descent. ParseCommand advances to the keyword, steps past it and
 * dispatches on its kind to a per-command method. Each of those methods builds a new command
 * object, consumes tokens in a fixed order through Lexer.Read and Accept, fills the object's
 * fields and returns it. Identifier, Integer, StringLiteral and ReadDataType consume one matching
 * token; otherwise they raise an error, leave the token in place and return a default, so parsing
 * continues after an error. The lexer position is the only state the methods share, and none of
 * them consumes the closing semicolon.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Parser;

namespace Selmerel.Parsers.Aql
{
    public partial class AtlParser : ParserBase
    {
        /// <summary>
        /// Stamps the context onto the token that is current before advancing, not onto the token
        /// that is read next. The null check covers the case before any token has been read.
        /// </summary>
        private void LexerRead(AqlContextType type)
        {
            if (Lexer.Token != null)
            {
                Lexer.Token.AqlContext = type;
            }

            Lexer.Read();
        }

        public AtlParser(TextReader reader, bool isQuery)
            : base(reader, isQuery)
        {

        }

        public AtlParser(string expr, bool isQuery)
           : base(expr, isQuery)
        {

        }

        public AtlParser(IEnumerable<LexerToken> tokens)
          : base(tokens)
        {
        }

        public AtlParser(LexerBase lexer) : base(lexer)
        {
        }

        #region command parsing
        public AtlCommand ParseCommand()
        {
            // The Start context goes onto whatever token was current before this read, if any. The
            // token read here is the command keyword.
            LexerRead(AqlContextType.Start);
            var keyword = Lexer.Token;
            // Steps past the keyword, so every command method below begins on the token that
            // follows it.
            Lexer.Read();

            switch (keyword.Kind)
            {
                case LexerTokenKind.Add:
                    return AddColumn();
                case LexerTokenKind.Delete:
                    return DeleteColumns();
                case LexerTokenKind.Move:
                    return MoveColumn();
                case LexerTokenKind.Rename:
                    return RenameColumn();
                case LexerTokenKind.Modify:
                    return ModifyColumn();
                case LexerTokenKind.Compute:
                    return ComputeColumn();
                case LexerTokenKind.Split:
                    return SplitColumn();
                case LexerTokenKind.Merge:
                    return MergeColumns();
                case LexerTokenKind.Replace:
                    return FindReplace();
                case LexerTokenKind.Run:
                    return RunFunction();
                case LexerTokenKind.Sort:
                    return Sort();
                case LexerTokenKind.Distinct:
                    return Distinct();
                case LexerTokenKind.Filter:
                    return Filter();
                case LexerTokenKind.Join:
                    return Join();
                case LexerTokenKind.Subtotal:
                    return Subtotal();
                case LexerTokenKind.Read:
                    return ReadData();
                case LexerTokenKind.Cleanse:
                    return CleanseData();
                case LexerTokenKind.Union:
                    return Union();
                default:
                    // End of input yields null with no error. Any other unknown keyword raises an
                    // error and also yields null.
                    if (Lexer.TokenKind == LexerTokenKind.Eof)
                    {
                        return null;
                    }
                    
                    RaiseError(LangErrorType.UnexpectedToken, keyword);
                    break;
            }

            return null;
        }

        public AtlAddColumn AddColumn()
        {
            var addColumn = new AtlAddColumn();
            // The expected shape is Column, a name, At and an integer index, then options until
            // the semicolon.
            Accept(LexerTokenKind.Column);

            addColumn.ColumnName = Identifier();

            Accept(LexerTokenKind.At);
            addColumn.AddAtIndex = Integer();

            // Options may come in any order and may repeat, and the last value wins. The loop
            // stops on Semicolon or Eof and leaves that token for the caller.
            while (Lexer.TokenKind != LexerTokenKind.Semicolon && Lexer.TokenKind != LexerTokenKind.Eof)
            {
                var kind = Lexer.TokenKind;
                var token = Lexer.Token;
                // The option keyword is consumed before the switch, so each case starts on its
                // value. In the default case the bad token is already consumed, which keeps the
                // loop moving instead of spinning.
                Lexer.Read();

                switch (kind)
                {
                    case LexerTokenKind.Header:
                        addColumn.Header = Identifier();
                        break;
                    case LexerTokenKind.Type:
                        addColumn.DataType = ReadDataType();
                        break;
                    case LexerTokenKind.Length:
                        addColumn.Length = Integer();
                        break;
                    // Decimal is also one of the data type kinds in ReadDataType. Position tells
                    // them apart: after Type has been consumed, Decimal is read as a type name,
                    // and here it is an option keyword followed by an integer.
                    case LexerTokenKind.Decimal:
                        addColumn.DecimalDigits = Integer();
                        break;
                    default:
                        RaiseError(LangErrorType.UnexpectedToken, token);
                        break;
                }
            }

            return addColumn;
        }

        /// <summary>
        /// The token kind must be one of the seven listed. Its text is then matched
        /// case-insensitively against the DataType enum names. On any failure the token stays in
        /// place and String is returned.
        /// </summary>
        private DataType ReadDataType()
        {
            //read datatype enum, if token is not a datatype token then
            // raise error, else return datatype enum
            var dataTypeKinds = new[]
            {
                LexerTokenKind.Integer, LexerTokenKind.Real, LexerTokenKind.String, LexerTokenKind.Date,
                LexerTokenKind.Boolean, LexerTokenKind.TimeSpan, LexerTokenKind.Decimal
            };
            if (dataTypeKinds.Contains(Lexer.TokenKind))
            {
                // The third argument makes the match ignore case, so a token text of "integer" or
                // "Integer" both map to a DataType member of that name.
                if (Enum.TryParse(Lexer.Token.Text, true, out DataType dataType))
                {
                    Lexer.Read();
                    return dataType;
                }
            }
            else
            {
                RaiseError(LangErrorType.UnexpectedToken);
            }

            return DataType.String;
        }

        /// <summary>
        /// Reads an Integer token with int.Parse. If its text is beyond the int range, int.Parse
        /// throws an OverflowException. Any other token raises an error, is not consumed, and
        /// yields 0.
        /// </summary>
        private int Integer()
        {
            if (Lexer.TokenKind == LexerTokenKind.Integer)
            {
                var number = int.Parse(Lexer.Token.Text);
                Lexer.Read();
                return number;
            }

            RaiseError(LangErrorType.UnexpectedToken);
            return default;
        }

        /// <summary>
        /// On a mismatch this returns an empty string and leaves the token for the caller.
        /// </summary>
        private string Identifier()
        {
            if (Lexer.TokenKind == LexerTokenKind.Identifier)
            {
                var identifier = Lexer.Token.Text;
                Lexer.Read();
                return identifier;
            }

            RaiseError(LangErrorType.UnexpectedToken);
            return string.Empty;
        }

        public AtlDeleteColumns DeleteColumns()
        {
            var deleteColumn = new AtlDeleteColumns();
            Accept(LexerTokenKind.Columns);
            // Takes the plural Columns keyword, unlike the single-column commands, followed by a
            // column selection.
            deleteColumn.SelectedColumns = SelectedColumns();

            return deleteColumn;
        }

        public AtlMoveColumn MoveColumn()
        {
            var moveColumn = new AtlMoveColumn();
            Accept(LexerTokenKind.Column);
            //selected column followed by new index <int>
            moveColumn.SelectedColumns = SingleColumn();
            // The new index follows the column directly, with no keyword between them.
            moveColumn.NewIndex = Integer();

            return moveColumn;
        }
        
        public AtlRenameColumn RenameColumn()
        {
            var renameColumn = new AtlRenameColumn();
            Accept(LexerTokenKind.Column);
            //selected column followed by token To<LexerTokenKind.To>
            renameColumn.SelectedColumns = SingleColumn();
            Accept(LexerTokenKind.To);
            // The new name must be a plain identifier, not a string literal.
            renameColumn.NewName = Identifier();
            return renameColumn;
        }

        public AtlModifyColumn ModifyColumn()
        {
            var modifyColumn = new AtlModifyColumn();
            Accept(LexerTokenKind.Column);
            modifyColumn.SelectedColumns = SingleColumn();
            // Like AddColumn, options run until the semicolon or end of input in any order, and
            // the last value wins.
            while (Lexer.TokenKind != LexerTokenKind.Semicolon && Lexer.TokenKind != LexerTokenKind.Eof)
            {
                // Unlike AddColumn, each case consumes its own option keyword. The default case
                // raises the error while the bad token is still current, then reads past it so the
                // loop can end.
                switch (Lexer.TokenKind)
                {
                    case LexerTokenKind.Header:
                        Lexer.Read();
                        modifyColumn.Header = Identifier();
                        break;
                    case LexerTokenKind.Type:
                        Lexer.Read();
                        modifyColumn.Type = ReadDataType();
                        break;
                    case LexerTokenKind.Length:
                        Lexer.Read();
                        modifyColumn.Length = Integer();
                        break;
                    case LexerTokenKind.Decimal:
                        Lexer.Read();
                        modifyColumn.Decimal = Integer();
                        break;
                    default:
                        RaiseError(LangErrorType.UnexpectedToken);
                        Lexer.Read();
                        break;
                }
            }

            return modifyColumn;
        }

        public AtlComputeColumn ComputeColumn()
        {
            var computeColumn = new AtlComputeColumn();
            Accept(LexerTokenKind.Column);
            //column expression
            computeColumn.Expression = Expression();

            return computeColumn;
        }

        public AtlSplitColumn SplitColumn()
        {
            var splitColumn = new AtlSplitColumn();
            Accept(LexerTokenKind.Column);
            //selected column <col> is followed by On token
            splitColumn.SelectedColumns = SingleColumn();
            Accept(LexerTokenKind.On);
            //quated string is taken here
            splitColumn.SplitString = StringLiteral();
            //count
            Accept(LexerTokenKind.Count);
            //count here<int>
            splitColumn.Count = Integer();

            return splitColumn;
        }

        /// <summary>
        /// Returns the token text as the lexer produced it. On a mismatch it returns an empty
        /// string without consuming anything.
        /// </summary>
        private string StringLiteral()
        {
            if (Lexer.TokenKind == LexerTokenKind.StringLiteral)
            {
                var identifier = Lexer.Token.Text;
                Lexer.Read();
                return identifier;
            }

            RaiseError(LangErrorType.UnexpectedToken);
            return string.Empty;
        }

        public AtlMergeColumns MergeColumns()
        {
            var mergeColumns = new AtlMergeColumns();
            Accept(LexerTokenKind.Columns);
            //SelectedColumns is followed by delimieter optionally
            mergeColumns.SelectedColumns = SelectedColumns();
            // The delimiter is optional. When Delimiter is absent, the field keeps whatever
            // default AtlMergeColumns gives it.
            if (Lexer.TokenKind == LexerTokenKind.Delimiter)
            {
                Lexer.Read();
                mergeColumns.Delimiter = StringLiteral();
            }

            return mergeColumns;
        }

        public AtlCleanseData CleanseData()
        {
            // Each cleanse command sets the flags for a single operation. The local functions
            // below write into this shared object through the closure.
            var command = new AtlCleanseData();

            void Trim()
            {
                // Consumes the Trim keyword. Leading or Trailing sets only its own flag. Any other
                // token sets the general Trim flag and is left for the caller.
                Lexer.Read();
                //after trim token, three possible tokens can come
                // Leading, Trailing, and none
                switch (Lexer.TokenKind)
                {
                    case LexerTokenKind.Leading:
                        Lexer.Read();
                        command.TrimLeading = true;
                        break;
                    case LexerTokenKind.Trailing:
                        Lexer.Read();
                        command.TrimTrailing = true;
                        break;
                    default:
                        command.Trim = true;
                        break;
                }
            }

            void Replace()
            {
                Lexer.Read();
                Accept(LexerTokenKind.Null);

                // Only Strings selects the blanks form. Any other token falls through to the
                // numerics form, so a wrong token is reported by Accept(Numerics).
                if (Lexer.TokenKind == LexerTokenKind.Strings)
                {
                    Lexer.Read();
                    Accept(LexerTokenKind.With);
                    Accept(LexerTokenKind.Blanks);
                    command.ReplaceNullStringsWithBlanks = true;
                    return;
                }

                Accept(LexerTokenKind.Numerics);
                Accept(LexerTokenKind.With);
                Accept(LexerTokenKind.Zeros);
                command.ReplaceNullNumericsWithZeros = true;
            }

            void Remove()
            {
                Lexer.Read();
                var remove = Lexer.Token;
                // The token after Remove is consumed before the switch, so the Duplicate case's
                // Accept checks the token after Duplicate. In the default case the unexpected
                // token has already been consumed.
                Lexer.Read();//consume the token after Remove token
                switch (remove.Kind)
                {
                    case LexerTokenKind.Whitespaces:
                        command.RemoveAllWhitespaces = true;
                        break;
                    case LexerTokenKind.Tabs:
                        command.RemoveTabs = true;
                        break;
                    case LexerTokenKind.LineBreaks:
                        command.RemoveLineBreaks = true;
                        break;
                    case LexerTokenKind.Duplicate:
                        Accept(LexerTokenKind.Whitespaces);
                        command.RemoveDuplicateWhitespaces = true;
                        break;
                    case LexerTokenKind.Letters:
                        command.RemoveLetters = true;
                        break;
                    case LexerTokenKind.Digits:
                        command.RemoveDigits = true;
                        break;
                    case LexerTokenKind.Punctuations:
                        command.RemovePunctuationCharacters = true;
                        break;
                    case LexerTokenKind.StringLiteral:
                        //Removes specified character
                        command.CharactersToRemove = remove.Text;
                        command.RemoveSpecifiedCharacters = true;
                        break;
                    default:
                        RaiseError(LangErrorType.UnexpectedToken);
                        break;
                }
            }

            // There is no default branch. Any other token leaves every flag at its default and
            // raises no error.
            switch (Lexer.TokenKind)
            {
                case LexerTokenKind.Replace:
                    Replace();
                    break;
                case LexerTokenKind.Trim:
                    Trim();
                    break;
                case LexerTokenKind.Remove:
                    Remove();
                    break;
            }

            return command;
        }

        public AtlFindReplace FindReplace()
        {
            // The Replace keyword was consumed by ParseCommand, so this command starts directly
            // with the search literal, then With and the replacement literal.
            var findReplace = new AtlFindReplace
            {
                LookFor = StringLiteral()
            };
            Accept(LexerTokenKind.With);
            findReplace.ReplaceWith = StringLiteral();

            var type = Lexer.TokenKind;
            // At most one modifier is read: a case setting or Regular Expression. If neither
            // follows, IsCaseSensitive and IsRegularExpression keep their defaults.
            switch (type)
            {
                case LexerTokenKind.Case:
                    Lexer.Read();
                    switch (Lexer.TokenKind)
                    {
                        case LexerTokenKind.Sensitive:
                            Lexer.Read();
                            findReplace.IsCaseSensitive = true;
                            break;
                        case LexerTokenKind.Insensitive:
                            Lexer.Read();
                            findReplace.IsCaseSensitive = false;
                            break;
                        default:
                            RaiseError(LangErrorType.UnexpectedToken);
                            break;
                    }
                    break;
                case LexerTokenKind.Regular:
                    Lexer.Read();
                    // Regular must be followed by the Expression token. Otherwise an error is
                    // raised and IsRegularExpression stays unset.
                    if (Lexer.TokenKind == LexerTokenKind.Expression)
                    {
                        Lexer.Read();
                        findReplace.IsRegularExpression = true;
                    }
                    else
                    {
                        RaiseError(LangErrorType.UnexpectedToken);
                    }
                    break;
            }

            return findReplace;
        }

        public AtlRunFunction RunFunction()
        {
            var runFunction = new AtlRunFunction();
            Accept(LexerTokenKind.Function);
            runFunction.FunctionName = Identifier();
            // Returning is optional. When present, it is followed by a list of identifiers naming
            // the return values.
            if (Lexer.TokenKind == LexerTokenKind.Returning)
            {
                Lexer.Read();
                runFunction.ReturnValues.AddRange(Identifiers());
            }

            return runFunction;
        }

        public AtlSort Sort()
        {
            var sort = new AtlSort
            {
                DataSetName = Identifier()
            };
            // Distinct is optional and may only sit between the data set name and On.
            if (Lexer.TokenKind == LexerTokenKind.Distinct)
            {
                Lexer.Read();
                sort.IsDistinct = true;
            }

            Accept(LexerTokenKind.On);
            sort.Columns.AddRange(SortKeys());
            return sort;
        }

        public AtlDistinct Distinct()
        {
            var distinct = new AtlDistinct
            {
                DataSetName = Identifier()
            };
            Accept(LexerTokenKind.On);
            // Distinct takes plain identifiers as its columns, whereas Sort takes sort keys.
            distinct.Columns.AddRange(Identifiers());
            return distinct;
        }

        public AtlFilter Filter()
        {
            var filter = new AtlFilter
            {
                DataSetName = Identifier()
            };
            Accept(LexerTokenKind.On);
            filter.FilterExpression = Expression();
            return filter;
        }

        public AtlJoin Join()
        {
            var join = new AtlJoin
            {
                DataSetName = Identifier()
            };
            // The shape is a data set, With, the second data set, On, then the join keys.
            Accept(LexerTokenKind.With);
            join.JoinDataSetName = Identifier();
            Accept(LexerTokenKind.On);
            join.JoinKeys.AddRange(JoinKeys());
            return join;
        }

        public AtlUnion Union()
        {
            var union = new AtlUnion
            {
                DataSetName = Identifier()
            };
            Accept(LexerTokenKind.With);
            union.UnionDataSetName = Identifier();
            Accept(LexerTokenKind.By);

            // There is no default branch. A token other than Sequence, Name or Map leaves
            // UnionType at its default without an error.
            switch (Lexer.TokenKind)
            {
                case LexerTokenKind.Sequence:
                    Lexer.Read();
                    union.UnionType = UnionType.BySequence;
                    break;
                case LexerTokenKind.Name:
                    Lexer.Read();
                    union.UnionType = UnionType.ByName;
                    break;
                case LexerTokenKind.Map:
                    Lexer.Read();
                    union.UnionType = UnionType.ByMap;
                    // The Map form goes on to parse a field mapping after the Map keyword.
                    FieldMap();
                    break;
            }

            return union;
        }

        public AtlSubtotal Subtotal()
        {
            var subtotal = new AtlSubtotal
            {
                DataSetName = Identifier()
            };
            // Aggregates follow the data set name directly. Group By is optional, but only a
            // semicolon signals its absence. End of input without a semicolon still goes on to
            // Accept(Group).
            subtotal.Aggregates.AddRange(Aggregates());
            if (Lexer.TokenKind == LexerTokenKind.Semicolon)
            {
                return subtotal;
            }

            Accept(LexerTokenKind.Group);
            Accept(LexerTokenKind.By);
            subtotal.GroupBys.AddRange(Identifiers());
            return subtotal;
        }

        public AtlReadData ReadData()
        {
            var readData = new AtlReadData
            {
                SourceName = Identifier()
            };
            // After the source name comes at most one clause: File with a path literal and an
            // optional Table worksheet literal, Table with a table name, or Schema with a schema
            // name. Only one of the TableInfo fields is set per command.
            switch (Lexer.TokenKind)
            {
                case LexerTokenKind.File:
                    Lexer.Read();
                    readData.FilePath = StringLiteral();
                    if (Lexer.TokenKind == LexerTokenKind.Table)
                    {
                        Lexer.Read();
                        readData.Worksheet = StringLiteral();
                    }
                    break;
                case LexerTokenKind.Table:
                    Lexer.Read();
                    readData.TableInfo.Name = Identifier();
                    break;
                case LexerTokenKind.Schema:
                    Lexer.Read();
                    readData.TableInfo.Schema = Identifier();
                    break;
                default:
                    // Having no clause is allowed only before a semicolon. Eof or any other token
                    // raises an error.
                    if (Lexer.TokenKind != LexerTokenKind.Semicolon)
                    {
                        RaiseError(LangErrorType.UnexpectedToken);
                    }
                    break;
            }
            return readData;
        }
        #endregion command parsing
    }
}
