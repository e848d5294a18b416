/*
 * Parses single ATL commands into AtlCommand nodes, with shared helpers for subclasses that
 * implement Parse. ParseCommand runs a start hook that records the token before the command and
 * skips comments, calls the subclass Parse, and then runs an end hook. Unless the parser is
 * embedded, that end hook reads an optional destination dataset and requires a semicolon;
 * ParseCommand then stamps the command with its start and end text ranges. All helpers move one
 * shared Lexer cursor: Expect only checks the current token, Accept checks and then advances, and
 * ReadNextToken advances past any comments. When an expected token is missing at the end of input,
 * the candidates are gathered into IntellisenseTokens for completion. Option parsers for Excel,
 * delimited and record-log files loop over a shrinking keyword list until a terminating token.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.Parser
{
    public abstract class AtlCommandParser : ParserBase
    {
        /// <summary>
        /// Set right after Parse returns, and moved again past a destination dataset clause, so its
        /// range marks where the command ends.
        /// </summary>
        protected LexerToken _EndToken;
        /// <summary>
        /// Taken from Lexer.PreviousToken before Parse runs; it may be null, which ParseCommand
        /// tolerates.
        /// </summary>
        protected LexerToken _StartToken;
        /// <summary>
        /// Completion candidates, added only by AddTokenToIntellisense and only while the cursor
        /// sits at end of input.
        /// </summary>
        private readonly List<IAtlIntellisenseTokenWithDescription> _IntellisenseTokens = new();
        /// <summary>
        /// When true, OnCommandParsed stops after recording the end token, so a nested command
        /// neither reads an INTO dataset nor needs its own semicolon.
        /// </summary>
        public bool IsEmbedded { get; set; }

        /// <summary>
        /// Default token kinds that end a command, read through TerminatingTokens so subclasses can
        /// supply a different set.
        /// </summary>
        private List<LexerTokenKind> _terminatingTokens = new()
            { LexerTokenKind.Semicolon, LexerTokenKind.Into };

        protected AtlCommandParser(TextReader reader) : base(reader)
        {
            // The parser reads through an AtlLexer over the same reader, so ATL keyword token
            // kinds are produced.
            Lexer = new AtlLexer(reader);
        }

        protected AtlCommandParser(string expr) : base(expr)
        {
            Lexer = new AtlLexer(new StringReader(expr));
        }

        protected AtlCommandParser(LexerBase lexer) : base(lexer)
        {
        }

        public IEnumerable<IAtlIntellisenseTokenWithDescription> IntellisenseTokens => _IntellisenseTokens;

        protected virtual ReadOnlyCollection<LexerTokenKind> TerminatingTokens =>
            _terminatingTokens.AsReadOnly();

        /// <summary>
        /// The call order matters: OnCommandParsing must capture the start token before Parse moves
        /// the cursor, and OnCommandParsed must run before the ranges are set because it moves
        /// _EndToken.
        /// </summary>
        public AtlCommand ParseCommand()
        {
            OnCommandParsing();

            var command = Parse();

            OnCommandParsed(command);

            // Null-conditionals pass a null range for a missing token, for example when no token
            // preceded the command.
            command.SetTextRange(_StartToken?.TextRange, _EndToken?.TextRange);

            return command;
        }

        protected abstract AtlCommand Parse();

        /// <summary>
        /// Only entries that also implement IExpectedToken are passed on; any others are dropped
        /// before matching.
        /// </summary>
        protected void Accept(params IAtlIntellisenseTokenWithDescription[] currentToken)
        {
            Accept(currentToken.OfType<IExpectedToken>().ToArray());
        }

        /// <summary>
        /// Advances through ReadNextToken, so a comment after the accepted token is skipped as
        /// well.
        /// </summary>
        protected override void Accept(params IExpectedToken[] currentToken)
        {
            Expect(currentToken);
            ReadNextToken();
        }

        protected void Expect(params IAtlIntellisenseTokenWithDescription[] expectedTokens)
        {
            Expect(expectedTokens.OfType<IExpectedToken>().ToArray());
        }

        /// <summary>
        /// Mismatch handling first offers the expected tokens as completions, which counts only at
        /// end of input. It then throws with a de-duplicated list sorted by kind description, so
        /// the error message lists the alternatives in a stable order.
        /// </summary>
        protected override void Expect(params IExpectedToken[] expectedTokens)
        {
            void HandleUnexpectedToken()
            {
                AddTokenToIntellisense(expectedTokens.OfType<IAtlIntellisenseTokenWithDescription>());

                var tokens = expectedTokens.DistinctBy(item => item)
                    .OrderBy(item => item.Kind.GetDescription()).ToArray();

                throw new LangException(LangErrorType.SyntaxError, Lexer.Token, tokens);
            }

            if (!TokensMatchCurrentToken(expectedTokens))
                HandleUnexpectedToken();
        }

        private void OnCommandParsed(AtlCommand command)
        {
            // Recorded before any INTO clause or semicolon is consumed, so for an embedded command
            // the range ends at its last parsed token.
            _EndToken = Lexer.Token;

            if (IsEmbedded)
                return;

            ParseOptionalDestinationDataset(command);

            // A top-level command must end with a semicolon; Accept throws a syntax error
            // otherwise, even when an INTO kind is listed in TerminatingTokens.
            Accept(IntellisenseTypes.Reserved(LexerTokenKind.Semicolon));
        }

        private void ParseOptionalDestinationDataset(AtlCommand command)
        {
            // Both sides must opt in: the parser through ISupportsDestinationDatasetParsing and
            // the command through ISupportsDestinationDataset; otherwise no clause is read.
            if (this is ISupportsDestinationDatasetParsing rule && command is ISupportsDestinationDataset resultRule)
            {
                resultRule.DestinationDataset = rule.ParseOptionalDestinationDataset();
                // Moves the end past the destination clause so the command's text range includes
                // it.
                _EndToken = Lexer.Token;
            }
        }

        private void OnCommandParsing()
        {
            // Captured before comments are skipped, so the start is the token just before the
            // command text.
            _StartToken = Lexer.PreviousToken;

            DiscardCommentsIfAny();
        }

        protected void AddTokenToIntellisense(params IEnumerable<IAtlIntellisenseTokenWithDescription> tokens)
        {
            // Because && binds tighter than ||, candidates are kept when the current token is end
            // of input, or when no token kind is set yet and the next token is end of input. This
            // limits completions to text that stops at the cursor.
            if (Lexer.TokenKind == LexerTokenKind.Eof ||
                Lexer.TokenKind == default && Lexer.Peek().Kind == LexerTokenKind.Eof)
                _IntellisenseTokens.AddRange(tokens);
        }

        protected void CaptureIntellisenseTokensForEmbeddedCommand(AtlCommandParser atlCommandParser)
        {
            // Moves this parser's cursor to where the embedded parser stopped, then copies its
            // candidates through the same end-of-input test.
            Lexer.ResetLexer(atlCommandParser.Lexer);
            AddTokenToIntellisense(atlCommandParser.IntellisenseTokens);
        }

        protected bool IsCommandEnd()
        {
            return TerminatingTokens.Contains(Lexer.TokenKind);
        }

        protected AtlColumn ParseDestinationColumnWithName()
        {
            Accept(IntellisenseTypes.Reserved(LexerTokenKind.As));
            return ParseNewColumnWithName();
        }

        protected AtlColumn ParseNewColumnWithName()
        {
            Expect(IntellisenseTypes.IdentifierQuickInfo(AtlTokenDescription.NewColumnName));
            return new AtlColumn(ParseName());
        }

        protected AeIdentifier ParseDestinationDataset()
        {
            Expect(IntellisenseTypes.IdentifierQuickInfo(AtlTokenDescription.NewDatasetName));
            return ParseName();
        }

        /// <summary>
        /// On a match the keyword is consumed and parse reads the rest. Otherwise the keywords
        /// become completion candidates and default(T) is returned, which is null for reference
        /// results, so an absent optional clause yields null.
        /// </summary>
        protected T ParseIfTokenFound<T>(IAtlIntellisenseTokenWithDescription[] expectedTokens, Func<T> parse)
        {
            if (TokensMatchCurrentToken(expectedTokens))
            {
                ReadNextToken();
                return parse();
            }

            AddTokenToIntellisense(expectedTokens);
            return default;
        }

        protected AeIdentifier ParseName()
        {
            return ParseIdentifier();
        }

        /// <summary>
        /// The cursor advances before the kind check, so on an error the offending token has
        /// already been consumed.
        /// </summary>
        protected AeIdentifier ParseIdentifier()
        {
            var token = Lexer.Token;
            ReadNextToken();

            if (token.Kind == LexerTokenKind.Identifier)
                return new AeIdentifier(token.Text) { TextRange = token.TextRange };

            throw ParserException(LangErrorType.UnexpectedToken);
        }

        protected void ReadNextToken()
        {
            Lexer.Read();
            DiscardCommentsIfAny();
        }

        private void DiscardCommentsIfAny()
        {
            // Loops so that several consecutive comments are all skipped.
            while (Lexer.TokenKind == LexerTokenKind.Comment)
                Lexer.Read();
        }

        /// <summary>
        /// Expect rejects tokens that are not integers. TryParse then handles range: a token such
        /// as 3000000000 is lexed as an integer but exceeds int, so it raises a conversion error at
        /// the token's range instead of a syntax error.
        /// </summary>
        protected AeConstant ParseInteger()
        {
            Expect(IntellisenseTypes.Reserved(LexerTokenKind.Integer));
            var token = Lexer.Token;

            ReadNextToken();

            if (token.Kind != LexerTokenKind.Integer)
                throw ParserException(LangErrorType.UnexpectedToken);

            if (!int.TryParse(token.Text, out var intValue))
            {
                throw new LangException(token.TextRange,
                    string.Format(Localizable.Messages.DataConversionError_CannotConvertP0ToTypeP1.Text, token.Text,
                        DataType.Integer.GetDescription()));
            }

            return new AeConstant(intValue, DataType.Integer) { TextRange = token.TextRange };
        }

        /// <summary>
        /// Expressions are parsed by ExpressionParser on a Lexer copied from the current one. On
        /// success ParseEmbeddedExpression moves this parser's cursor to the end of the expression.
        /// On failure Lexer is rebuilt from the copy so parsing state follows the expression
        /// parser, and the exception is rethrown. Either way an expression candidate is offered at
        /// end of input.
        /// </summary>
        protected virtual AtlExpression ParseAtlExpression()
        {
            var lexer = new Lexer(Lexer);
            try
            {
                var result = ParseEmbeddedExpression(lexer);

                AddTokenToIntellisense(new[] { IntellisenseTypes.Expression() });
                return new AtlExpression(result);
            }
            catch (LangException)
            {
                Lexer = new AtlLexer(lexer);
                AddTokenToIntellisense(new[] { IntellisenseTypes.Expression() });
                throw;
            }
        }

        protected AeExpression ParseEmbeddedExpression(Lexer expressionLexer)
        {
            var exp = new ExpressionParser(expressionLexer);
            var result = exp.ParseEmbeddedExpression();
            // Brings the outer lexer to the position the expression parser reached, so the next
            // ATL token follows the expression.
            Lexer.ResetLexer(expressionLexer);
            return result;
        }

        protected AtlExpression ParseInterpolatedExpression()
        {
            var atlExpression = ParseAtlExpression();
            // Parsing itself is the same as ParseAtlExpression; only the flag marks the result as
            // interpolated.
            atlExpression.IsInterpolated = true;
            return atlExpression;
        }

        protected AtlDataType ParseAtlDataType()
        {
            // The range is taken before ParseDataType advances past the type keyword.
            var editorTextRange = Lexer.Token.TextRange;
            return new AtlDataType(ParseDataType(), editorTextRange);
        }

        /// <summary>
        /// Two checks apply: the token kind must be one of the type keywords, and its text must
        /// name a DataType member ignoring case. For example, the text string maps to
        /// DataType.String.
        /// </summary>
        private DataType ParseDataType()
        {
            var dataTypeTokens = new[]
            {
                LexerTokenKind.IntegerTypeKeyword, LexerTokenKind.Real, LexerTokenKind.String, LexerTokenKind.Boolean,
                LexerTokenKind.TimeSpan, LexerTokenKind.Decimal, LexerTokenKind.Date, LexerTokenKind.TimeStamp,
                LexerTokenKind.DateTimeWithOffset, LexerTokenKind.ByteArray, LexerTokenKind.Base64,
                LexerTokenKind.Guid, LexerTokenKind.Image
            };

            Expect(IntellisenseTypes.Reserved(dataTypeTokens));

            if (!dataTypeTokens.Contains(Lexer.TokenKind))
                throw ParserException(LangErrorType.UnexpectedToken);

            if (!Enum.TryParse<DataType>(Lexer.Token.Text, true, out var dataType))
                throw ParserException(LangErrorType.UnexpectedToken);

            ReadNextToken();
            return dataType;
        }

        protected AeIdentifier ParseDefaultDestinationDataset()
        {
            // The INTO keyword is optional; without it the result is null and INTO is offered as a
            // completion.
            return ParseIfTokenFound(IntellisenseTypes.Reserved(LexerTokenKind.Into), ParseDestinationDataset);
        }

        protected AeConstant ParseStringLiteral()
        {
            // The token is consumed before its kind is checked, as in ParseIdentifier; the
            // constant keeps both the literal value and the raw text.
            var token = Lexer.Token;
            ReadNextToken();

            if (token.Kind == LexerTokenKind.StringLiteral)
                return new AeConstant(token.StringLiteral, token.Text, true) { TextRange = token.TextRange };

            throw ParserException(LangErrorType.UnexpectedToken);
        }

        protected void ExpectOptional(params IAtlIntellisenseTokenWithDescription[] expectedTokens)
        {
            ExpectOptional(expectedTokens.OfType<IExpectedToken>().ToArray());
        }

        /// <summary>
        /// When the token is absent the cursor stays put and the tokens become completion
        /// candidates; when present it is consumed.
        /// </summary>
        private void ExpectOptional(params IExpectedToken[] expectedTokens)
        {
            if (!TokensMatchCurrentToken(expectedTokens))
            {
                AddTokenToIntellisense(expectedTokens.OfType<IAtlIntellisenseTokenWithDescription>());
                return;
            }

            if (TokensMatchCurrentToken(expectedTokens))
                ReadNextToken();
        }

        /// <summary>
        /// Reads one item, then continues while the separator follows. For example, with the
        /// default comma, a, b reads a, sees a comma and consumes it, reads b, sees no comma and
        /// stops with two items. A trailing comma makes the loop try to read another item.
        /// </summary>
        protected IEnumerable<T> ParseTokenSeparatedFunctions<T>(Func<T> parseSingleToken, LexerTokenKind expectedToken = LexerTokenKind.Comma, int minCount = 1)
        {
            var intellisenseToken = IntellisenseTypes.Reserved(expectedToken);
            var tokens = new List<T>();
            bool nextExpected;
            do
            {
                tokens.Add(parseSingleToken());

                void ExpectToken()
                {
                    // Until minCount items have been read, a separator is required. With
                    // minCount 2, "a" alone fails at the missing comma, while "a, b" may stop
                    // there.
                    if (tokens.Count >= minCount)
                        ExpectOptional(intellisenseToken);
                    else
                        Accept(intellisenseToken);
                }

                // Checked before ExpectToken consumes the separator; afterwards the current token
                // is already the next item.
                nextExpected = Lexer.TokenKind == expectedToken;

                ExpectToken();

            } while (nextExpected);

            return tokens;
        }

        protected AtlSelectedColumns ParseRightSelectedColumns(Func<AtlColumn> parse, int minColumnsCount = 1)
        {
            var selectedColumns = new AtlSelectedColumns();
            // minColumnsCount is passed on as minCount, so fewer columns than that fail at the
            // missing comma.
            selectedColumns.Nodes.AddRange(ParseTokenSeparatedFunctions(parse, LexerTokenKind.Comma, minColumnsCount));

            return selectedColumns;
        }

        protected AtlSelectedColumns ParseSelectedSourceColumns(int minColumnsCount = 1)
        {
            var selectedColumns = new AtlSelectedColumns();

            selectedColumns.Nodes.AddRange(
                ParseTokenSeparatedFunctions(ParseSourceColumn, LexerTokenKind.Comma, minColumnsCount));
            return selectedColumns;
        }

        /// <summary>
        /// Virtual so subclasses can change how a column index is read; by default it is a plain
        /// integer constant.
        /// </summary>
        protected virtual AeConstant ParseIndex()
        {
            Expect(IntellisenseTypes.IntegerConstant(AtlTokenDescription.Index));
            return ParseInteger();
        }

        /// <summary>
        /// Virtual hook for column headers; by default a header is an identifier.
        /// </summary>
        protected virtual AeIdentifier ParseHeader()
        {
            Expect(IntellisenseTypes.IdentifierQuickInfo(AtlTokenDescription.ColumnHeader));
            return ParseIdentifier();
        }

        protected AtlExpression ParseFilePath<T>() where T : AtlFilePath, new()
        {
            // The path is read as a full ATL expression, so it may be computed rather than a plain
            // literal.
            return ParseAtlExpression();
        }

        protected virtual LexerTokenKind[] GetTerminatingToken()
        {
            return TerminatingTokens.ToArray();
        }

        /// <summary>
        /// Reads the path expression first, then any Excel options up to one of terminateTokens.
        /// </summary>
        protected AtlExcelFileInfo ParseExcelFileInfo<T>(params LexerTokenKind[] terminateTokens) where T : AtlFilePath, new()
        {
            var excelFileInfo = new AtlExcelFileInfo(ParseFilePath<T>());

            ParseExcelFileOptions(excelFileInfo, terminateTokens);

            return excelFileInfo;
        }

        /// <summary>
        /// WORKSHEET, APPEND and START ADDRESS may appear in any order, each at most once, because
        /// the option that matched is removed from the list. Repeating WORKSHEET therefore fails
        /// Expect. The terminating tokens stay in the list so that errors and completions offer
        /// them.
        /// </summary>
        protected void ParseExcelFileOptions(AtlExcelFileInfo excelFileInfo, LexerTokenKind[] terminateTokens)
        {
            var expectedTokens = new List<IExpectedToken>(IntellisenseTypes.Reserved(LexerTokenKind.Worksheet, LexerTokenKind.Append))
            {
                IntellisenseTypes.CompoundKeywords(LexerTokenKind.Start, LexerTokenKind.Address)
            };

            void ParseOptionalInfo()
            {
                Expect(expectedTokens.ToArray());

                var tokenKind = Lexer.TokenKind;
                expectedTokens = expectedTokens.Where(item => item.Kind != tokenKind).ToList();

                ReadNextToken();

                switch (tokenKind)
                {
                    case LexerTokenKind.Worksheet:
                        excelFileInfo.Worksheet = ParseWorksheet();
                        break;
                    case LexerTokenKind.Start:
                        excelFileInfo.StartAddress = ParseStartAddress();
                        break;
                    case LexerTokenKind.Append:
                        excelFileInfo.IsAppend = true;
                        break;
                    default:
                        throw ParserException(LangErrorType.UnexpectedToken);
                }
            }

            // Added after the option keywords so messages list the options together with ways to
            // end the clause.
            expectedTokens.AddRange(IntellisenseTypes.Reserved(terminateTokens.ToArray()));

            // Each pass consumes one option; the loop ends only when the current token is one of
            // terminateTokens.
            while (!terminateTokens.ToList().Contains(Lexer.TokenKind))
            {
                ParseOptionalInfo();
            }
        }

        private AtlExpression ParseWorksheet()
        {
            return ParseAtlExpression();
        }

        private AeConstant ParseStartAddress()
        {
            Accept(IntellisenseTypes.Reserved(LexerTokenKind.Address));
            Expect(IntellisenseTypes.StringLiteral(AtlTokenDescription.StartAddress));
            return ParseStringLiteral();
        }

        protected AtlDelimitedFileInfo ParseDelimitedFileInfo<T>() where T : AtlFilePath, new()
        {
            var delimitedFileInfo = GetDelimitedFileInfo<T>();

            ParseDelimitedFileOptions(delimitedFileInfo, TerminatingTokens.ToArray());

            return delimitedFileInfo;
        }

        /// <summary>
        /// APPEND and DELIMITERS may each appear once in any order. appendProcessed is passed to
        /// ParseFileDelimiters so APPEND is not offered again after the delimiter list once it has
        /// been read.
        /// </summary>
        protected void ParseDelimitedFileOptions(AtlDelimitedFileInfo delimitedFileInfo, LexerTokenKind[] terminateTokens)
        {
            bool appendProcessed = false;

            var expectedTokens = new List<IExpectedToken>(IntellisenseTypes.Reserved(LexerTokenKind.Delimiters, LexerTokenKind.Append));

            void ParseOptionalInfo()
            {
                Expect(expectedTokens.ToArray());

                var tokenKind = Lexer.TokenKind;
                expectedTokens = expectedTokens.Where(item => item.Kind != tokenKind).ToList();

                ReadNextToken();

                switch (tokenKind)
                {
                    case LexerTokenKind.Append:
                        delimitedFileInfo.IsAppend = true;
                        appendProcessed = true;
                        break;
                    case LexerTokenKind.Delimiters:
                        var fileDelimiters = ParseFileDelimiters(appendProcessed, terminateTokens);
                        SetFileDelimitersInFileInfo(delimitedFileInfo, fileDelimiters);
                        break;
                    default:
                        throw ParserException(LangErrorType.UnexpectedToken);
                }
            }

            expectedTokens.AddRange(IntellisenseTypes.Reserved(terminateTokens.ToArray()));

            // Unlike the Excel options, this loop also stops at the command's own terminating
            // tokens.
            while (!terminateTokens.ToList().Contains(Lexer.TokenKind) && !IsCommandEnd())
            {
                ParseOptionalInfo();
            }
        }

        protected AtlDelimitedFileInfo GetDelimitedFileInfo<T>() where T : AtlFilePath, new()
        {
            return new AtlDelimitedFileInfo(ParseFilePath<T>());
        }

        private void SetFileDelimitersInFileInfo(AtlDelimitedFileInfo delimitedFileInfo, FileDelimiters fileDelimiters)
        {
            // A missing part falls back to its default. For example, DELIMITERS ROW 'a' leaves the
            // column delimiter null, so the default column delimiter is used.
            var rowDelimiter = fileDelimiters?.RowDelimiter ?? FileDelimiters.GetDefaultRowDelimiter();
            var columnDelimiter = fileDelimiters?.ColumnDelimiter ?? FileDelimiters.GetDefaultColumnDelimiter();

            delimitedFileInfo.FileDelimiters = new FileDelimiters(rowDelimiter, columnDelimiter);
        }

        /// <summary>
        /// ROW and COLUMN may each appear once in either order. For ROW 'a' COLUMN 'b' ;, ROW is
        /// read and COLUMN remains allowed. COLUMN is then read, and the semicolon is a command
        /// end, so the loop exits with both delimiters set. A part that is not given stays null
        /// here.
        /// </summary>
        private FileDelimiters ParseFileDelimiters(bool appendProcessed = false, LexerTokenKind[] terminateTokens = null)
        {
            AeConstant rowDelimiter = null, columnDelimiter = null;

            var expectedTokens = new List<LexerTokenKind>() { LexerTokenKind.Row, LexerTokenKind.Column };

            terminateTokens ??= Array.Empty<LexerTokenKind>();
            expectedTokens.AddRange(terminateTokens);

            do
            {
                Expect(IntellisenseTypes.Reserved(expectedTokens.ToArray()));

                var tokenKind = Lexer.TokenKind;
                expectedTokens = expectedTokens.Where(item => item != tokenKind).ToList();

                ReadNextToken();

                switch (tokenKind)
                {
                    case LexerTokenKind.Column: columnDelimiter = ParseDelimiter(IntellisenseTypes.StringLiteral(AtlTokenDescription.ColumnDelimiter)); break;
                    case LexerTokenKind.Row: rowDelimiter = ParseDelimiter(IntellisenseTypes.StringLiteral(AtlTokenDescription.RowDelimiter)); break;
                    default: throw ParserException(LangErrorType.UnexpectedToken);
                }

                // Semicolon acts as the marker that TerminatingTokens were already added, which
                // prevents adding them again on later passes.
                if (!expectedTokens.Contains(LexerTokenKind.Semicolon))
                    expectedTokens.AddRange(TerminatingTokens);

                // After the first delimiter APPEND is also allowed, unless it was read before
                // DELIMITERS.
                if (!appendProcessed && !expectedTokens.Contains(LexerTokenKind.Append))
                    expectedTokens.Add(LexerTokenKind.Append);

            } while (!IsCommandEnd() && Lexer.TokenKind != LexerTokenKind.Append && !terminateTokens.ToList().Contains(Lexer.TokenKind));

            return new FileDelimiters(rowDelimiter, columnDelimiter);
        }

        private AeConstant ParseDelimiter(IExpectedToken delimiter)
        {
            Expect(IntellisenseTypes.StringLiteral(AtlTokenDescription.CustomDelimiter));
            return ParseStringLiteral();
        }

        /// <summary>
        /// After the path, TYPE, LIMIT and GENERATE NEW may each appear once in any order until a
        /// token in terminateTokens.
        /// </summary>
        protected AtlRecordLevelLogFileInfo ParseRecordLevelLogFileInfo<T>(params LexerTokenKind[] terminateTokens) where T : AtlFilePath, new()
        {
            var recordLevelLogFileInfo = new AtlRecordLevelLogFileInfo(ParseFilePath<T>());

            var expectedTokens = new List<IExpectedToken>(IntellisenseTypes.Reserved(LexerTokenKind.Type, LexerTokenKind.Limit))
            {
                IntellisenseTypes.CompoundKeywords(LexerTokenKind.Generate, LexerTokenKind.New)
            };

            expectedTokens.AddRange(IntellisenseTypes.Reserved(terminateTokens.ToArray()));

            void ParseOptionalInfo()
            {
                Expect(expectedTokens.ToArray());

                var tokenKind = Lexer.TokenKind;
                expectedTokens = expectedTokens.Where(item => item.Kind != tokenKind).ToList();

                ReadNextToken();

                switch (tokenKind)
                {
                    case LexerTokenKind.Type:
                        recordLevelLogFileInfo.RecordLogType = ParseLogType();
                        break;
                    case LexerTokenKind.Limit:
                        recordLevelLogFileInfo.Limit = ParseLimit();
                        break;
                    case LexerTokenKind.Generate:
                        // GENERATE was already consumed by ReadNextToken, so NEW must follow it
                        // directly.
                        Accept(IntellisenseTypes.SingleReserved(LexerTokenKind.New));
                        recordLevelLogFileInfo.GenerateNewFile = true;
                        break;
                    default:
                        throw ParserException(LangErrorType.UnexpectedToken);
                }
            }

            while (!terminateTokens.ToList().Contains(Lexer.TokenKind))
            {
                ParseOptionalInfo();
            }

            return recordLevelLogFileInfo;
        }

        /// <summary>
        /// ERRORS AND WARNINGS is traced as follows: ERRORS is accepted, ParseIfTokenFound matches
        /// and consumes AND, and the lambda accepts WARNINGS, giving ErrorAndWarning. Plain ERRORS
        /// takes the not-found branch and returns default(LogType), the enum's zero value.
        /// </summary>
        private LogType ParseLogType()
        {
            var expectedTokens = new List<IExpectedToken>(IntellisenseTypes.Reserved(LexerTokenKind.Errors, LexerTokenKind.Warnings, LexerTokenKind.All))
            {
                IntellisenseTypes.CompoundKeywords(LexerTokenKind.Errors, LexerTokenKind.And, LexerTokenKind.Warnings)
            };

            Expect(expectedTokens.ToArray());

            var currentToken = CurrentToken.Kind;

            switch (currentToken)
            {
                case LexerTokenKind.Errors:
                    Accept(IntellisenseTypes.SingleReserved(LexerTokenKind.Errors));
                    
                    return ParseIfTokenFound(new[] { IntellisenseTypes.CompoundKeywords(LexerTokenKind.And, LexerTokenKind.Warnings) }, () =>
                    {
                        Accept(IntellisenseTypes.SingleReserved(LexerTokenKind.Warnings));
                        return LogType.ErrorAndWarning;
                    });
                case LexerTokenKind.Warnings:
                    Accept(IntellisenseTypes.SingleReserved(LexerTokenKind.Warnings));
                    return LogType.Warning;
                case LexerTokenKind.All:
                    Accept(IntellisenseTypes.SingleReserved(LexerTokenKind.All));
                    return LogType.All;
                default:
                    throw ParserException(LangErrorType.UnexpectedToken);
            }
        }

        private AeConstant ParseLimit()
        {
            Expect(IntellisenseTypes.IntegerConstant(AtlTokenDescription.RecordLimit));
            // The limit must be an integer literal that fits in an int.
            return ParseInteger();
        }

        protected AeIdentifier ParseSourceDataset()
        {
            // Checks for a dataset name so that completions at end of input offer datasets.
            Expect(IntellisenseTypes.Dataset);
            return ParseName();
        }

        protected AtlColumn ParseSourceColumn()
        {
            Expect(IntellisenseTypes.Column());
            return new AtlColumn(ParseName());
        }

        protected AtlSelectedColumns ParseSelectedDestinationColumns(Func<AtlColumn> parseColumn)
        {
            var selectedColumns = new AtlSelectedColumns();
            // Uses the default comma separator with at least one column.
            selectedColumns.Nodes.AddRange(ParseTokenSeparatedFunctions(parseColumn));
            return selectedColumns;
        }

        protected AtlColumn ParseNewColumnWithOptionalDatatype()
        {
            var atlColumn = ParseNewColumnWithName();

            // Captured before ExpectOptional, which consumes TYPE when present, so this tells
            // whether the type clause was given.
            var token = Lexer.Token;

            ExpectOptional(IntellisenseTypes.Reserved(LexerTokenKind.Type));

            // Without TYPE the column defaults to String, using the range of the token after the
            // name; x TYPE string parses the type explicitly.
            if (token.Kind != LexerTokenKind.Type)
            {
                var editorTextRange = Lexer.Token.TextRange;
                atlColumn.DataType = new AtlDataType(DataType.String, editorTextRange);
                return atlColumn;
            }

            atlColumn.DataType =  ParseAtlDataType();
            return atlColumn;
        }

        /// <summary>
        /// Pairs are written as source = destination and joined by AND rather than commas, for
        /// example a = b AND c = d gives two keys.
        /// </summary>
        protected AtlSelectedKeys ParseSelectedKeys(Func<AtlColumn> parseColumn)
        {
            var selectedKeys = new AtlSelectedKeys();
            selectedKeys.Nodes.AddRange(ParseTokenSeparatedFunctions(() =>
            {
                var sourceKey = ParseSourceColumn();

                Accept(IntellisenseTypes.Reserved(LexerTokenKind.Equal));

                var destinationKey = parseColumn();

                return new AtlKey(new AtlDatasetColumnKey() { Column = sourceKey }, new AtlDatasetColumnKey() { Column = destinationKey });
            }, LexerTokenKind.And));

            return selectedKeys;
        }
    }
}
