using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;
using System.Text.RegularExpressions;

namespace Selmerel.Parser;

/// <summary>
/// Parses the 'read' command.
/// </summary>
public class AtlReadCommandParser : AtlCommandParser
{
    /// <summary>
    /// Gets the source types that are allowed.
    /// </summary>
    private AtlSourceType[] PermittedSourceTypes { get; } = Enum.GetValues<AtlSourceType>();

    public AtlReadCommandParser(TextReader reader)
    : base(reader)
    {
    }

    public AtlReadCommandParser(string expr)
        : base(expr)
    {
    }

    public AtlReadCommandParser(LexerBase lexer)
        : base(lexer)
    {
    }

    public AtlReadCommandParser(LexerBase lexer, IEnumerable<AtlSourceType> sourceTypes)
        : base(lexer)
    {
        // Replaces the default of every enum value, so only the given source types are accepted by
        // the checks below.
        PermittedSourceTypes = sourceTypes.ToArray();
    }

    /// <summary>
    /// Gets the token for the given <paramref name="sourceType"/>.
    /// </summary>
    /// <returns>The token corresponding to the <paramref name="sourceType"/>.</returns>
    private LexerTokenKind GetToken(AtlSourceType sourceType)
    {
        // Several source types share the Connection keyword; which one applies is decided later by
        // the keyword after the connection name.
        return sourceType switch
        {
            AtlSourceType.File => LexerTokenKind.File,
            AtlSourceType.Aql => LexerTokenKind.Connection,
            AtlSourceType.Dataset => LexerTokenKind.Dataset,
            AtlSourceType.Table => LexerTokenKind.Connection,
            AtlSourceType.Sql => LexerTokenKind.Connection,
            AtlSourceType.SharedSource => LexerTokenKind.Source,
            _ => throw new ArgumentOutOfRangeException(nameof(sourceType), sourceType, null)
        };
    }

    /// <summary>
    /// Gets the token kinds for the valid input sources.
    /// </summary>
    /// <returns>The token kinds for the valid source types.</returns>
    private LexerTokenKind[] GetPermittedSourceTypesTokenKinds()
    {
        // Dataset is only offered as an embedded source, so it is left out of the top-level hints.
        AtlSourceType[] excludedSourceTypes = [AtlSourceType.Dataset];

        // Aql, Table and Sql all map to Connection, so Distinct keeps the hint list to one
        // Connection entry.
        return PermittedSourceTypes
            .Except(excludedSourceTypes)
            .Select(GetToken)
            .Distinct()
            .ToArray();
    }

    /// <summary>
    /// Retrieves the token kinds for any type of source that the AqlParser can interpret as an embedded source.
    /// </summary>
    /// <returns>The AqlParser's embedded sources token kinds.</returns>
    private LexerTokenKind[] GetPermittedEmbeddedSourceTypesTokenKinds()
    {
        var allSourceTypes = PermittedSourceTypes.Select(GetToken);

        return [.. allSourceTypes.Distinct()];
    }

    protected override AtlCommand Parse()
    {
        // Embedded reads take no destination dataset and may read from a dataset, while top-level
        // reads get a default destination.
        if (IsEmbedded)
        {
            var embeddedRead = ParseEmbeddedReadSource();
            embeddedRead.IsEmbedded = IsEmbedded;
            return embeddedRead;
        }
        else
        {
            var read = ParseReadSource();
            read.DestinationDataset = ParseDefaultDestinationDataset();
            return read;
        }
    }

    /// <summary>
    /// Parses an embedded read source.
    /// </summary>
    /// <returns>The AtlRead command for the embedded source.</returns>
    private AtlRead ParseEmbeddedReadSource()
    {
        // The kind is captured before ReadNextToken so the switch dispatches on the source
        // keyword, not on what follows it.
        var sourceType = Lexer.TokenKind;
        var expectedTypes = GetPermittedEmbeddedSourceTypesTokenKinds();

        Expect(IntellisenseTypes.Reserved(expectedTypes));
        ReadNextToken();

        return sourceType switch
        {
            LexerTokenKind.Source => ParseSharedActionSource(),
            LexerTokenKind.Connection => ParseSharedConnectionSource(),
            LexerTokenKind.File => ParseFileSource(),
            LexerTokenKind.Dataset => ParseDatasetSource(),
            _ => throw ParserException(LangErrorType.UnexpectedToken)
        };
    }

    /// <summary>
    /// Parser a read source that is not embedded.
    /// </summary>
    /// <returns>The AtlRead command for the read source that is not embedded.</returns>
    private AtlRead ParseReadSource()
    {
        var sourceType = Lexer.TokenKind;
        var expectedTypes = GetPermittedSourceTypesTokenKinds();

        Expect(IntellisenseTypes.Reserved(expectedTypes));
        ReadNextToken();

        // Dataset has no branch here, so "read dataset" outside an embedded read fails as an
        // unexpected token.
        return sourceType switch
        {
            LexerTokenKind.Connection => ParseSharedConnectionSource(),
            LexerTokenKind.File => ParseFileSource(),
            LexerTokenKind.Source => ParseSharedActionSource(),
            _ => throw ParserException(LangErrorType.UnexpectedToken)
        };
    }

    /// <summary>
    /// Parses the shared action source for the Read command.
    /// </summary>
    /// <returns>The AtlReadFromSource command for the given shared action.</returns>
    private AtlReadFromSource ParseSharedActionSource()
    {
        // File, Dataset, Table, Sql, Aql and SharedSource each check here, because a shared
        // keyword such as Connection passes Expect for any of them.
        if (!PermittedSourceTypes.Contains(AtlSourceType.SharedSource))
        {
            throw ParserException(LangErrorType.UnexpectedToken);
        }

        var parameters = ParseSharedAction();

        AtlReadFromSource command = new(parameters, null);

        // Embedded reads stop after the action name; only top-level reads take a trailing AQL
        // query and parameters.
        if (!IsEmbedded)
        {
            var aql = ParseOptionalAql(parameters.Token);

            // The command is rebuilt so the parsed query is attached before parameters are added
            // to it.
            command = new(parameters, aql);
            ParseOptionalParameters(command);
        }

        return command;
    }

    /// <summary>
    /// Attempts to parse an AQL query that can follow a shared action or an embedded reader.
    /// </summary>
    private AtlAqlQuery ParseOptionalAql(string sharedActionName)
    {
        IAtlIntellisenseTokenWithDescription GetFieldIntellisenseTokens()
        {
            return IntellisenseTypes.AqlFields(sharedActionName, GetFieldPath());
        }

        AqlQuery ParseAqlQuery()
        {
            try
            {
                Expect(IntellisenseTypes.Reserved(LexerTokenKind.Select));
                var parser = new QueryParser(Lexer);
                var query = parser.ParseEmbeddedQuery();
                List<IAtlIntellisenseTokenWithDescription> intellisenseTokens = [.. IntellisenseTypes.Reserved(LexerTokenKind.Comma)];

                AddTokenToIntellisense(intellisenseTokens);

                return query;
            }
            catch (LangException)
            {
                // On a parse error, field hints for the shared action are added before rethrowing
                // so the editor can still suggest fields.
                AddTokenToIntellisense([GetFieldIntellisenseTokens()]);
                throw;
            }
        }

        // Select is offered as a completion even when the query is absent, since it is optional
        // here.
        AddTokenToIntellisense(IntellisenseTypes.Reserved(LexerTokenKind.Select));

        // Returns null when no Select follows, so callers must accept a null query.
        return Lexer.TokenKind != LexerTokenKind.Select ? null! : new AtlAqlQuery(ParseAqlQuery());
    }

    /// <summary>
    /// Gets the path for the shared action field, excluding the field itself.
    /// </summary>
    /// <returns>The path for the shared action field, or <see langword="null" /> if the last read token is a comma or the AQL keyword.</returns>
    private string GetFieldPath()
    {
        // Two tokens back skips the field being typed and its separator, which lands on a dot, a
        // comma, Select or a path element.
        var currentToken = Lexer.Token.Previous.Previous;

        if (currentToken.Kind == LexerTokenKind.Dot)
        {
            // After a dot the path is taken from the token before it, so for "a.b." the path is
            // that of "a.b" without the field.
            return currentToken.Previous.GetTokenPath();
        }
        else if (currentToken.Kind is LexerTokenKind.Comma or LexerTokenKind.Select)
        {
            return null;
        }
        else
        {
            return currentToken.GetTokenPath();
        }
    }

    /// <summary>
    /// Parses shared action parameters specified by the user.
    /// </summary>
    /// <param name="command">The command to add the parameters to.</param>
    private void ParseOptionalParameters(AtlReadFromSource command)
    {
        LexerToken token;
        var parameterTokens = IntellisenseTypes.SourceParameterNames(command.SharedAction.Token);

        // Parameters are read as name/value pairs for as long as the current token is an
        // identifier; any other token ends the list.
        do
        {
            token = Lexer.Token;
            ExpectOptional(parameterTokens);

            if (token.Kind == LexerTokenKind.Identifier)
            {
                var parameter = ParseCurrentParameter();
                command.Parameters.Add(parameter);

                if (parameterTokens is AtlIntellisenseSourceParameters sourceParams)
                {
                    // Marking a parameter consumed keeps it out of later completion hints for the
                    // same command.
                    sourceParams.AddConsumed(parameter.Name.Token);
                }
            }
        }
        while (token.Kind == LexerTokenKind.Identifier);
    }

    /// <summary>
    /// Parses a single Shared Action parameter name and value
    /// </summary>
    private AtlSourceActionParameter ParseCurrentParameter()
    {
        var name = ParseIdentifier();
        var value = ParseAtlExpression();

        return new AtlSourceActionParameter(name, value);
    }

    /// <summary>
    /// Parses a shared action.
    /// </summary>
    protected virtual AeIdentifier ParseSharedAction()
    {
        Expect(IntellisenseTypes.SharedAction);
        return ParseName();
    }

    /// <summary>
    /// Parses a read statement from a shared connection.
    /// </summary>
    /// <returns>The AtlRead command to read from a shared connection.</returns>
    private AtlRead ParseSharedConnectionSource()
    {
        var connection = ParseSharedConnection();
        return ParseConnectionInput(connection);
    }

    /// <summary>
    /// Parses a read statement from a file.
    /// </summary>
    /// <returns>The AtlRead command to read from a file.</returns>
    private AtlRead ParseFileSource()
    {
        if (!PermittedSourceTypes.Contains(AtlSourceType.File))
        {
            throw ParserException(LangErrorType.UnexpectedToken);
        }

        var fileInfo = CreateFileInfoForPath();
        AtlReadFromFile atlReadFromFile = new(fileInfo);

        AddFileSourceParameter(atlReadFromFile, fileInfo);

        return atlReadFromFile;
    }

    private AtlFileInfo CreateFileInfoForPath()
    {
        var filePath = ParseFilePath<AtlFilePath>();
        var expressionString = filePath.RawExpressionText?.ToString() ?? string.Empty;
        // A path starting with @ is a variable whose value is not known while parsing, so the file
        // type is taken from the option keyword that follows.
        var startsWithAtSymbol = expressionString.StartsWith("@");

        return startsWithAtSymbol ? CreateFileInfoForVariablePath(filePath) : CreateFileInfoForRegularPath(filePath);
    }

    /// <summary>
    /// Creates file information for a variable path expression.
    /// </summary>
    /// <param name="filePath">The parsed file path expression.</param>
    /// <returns>The created file info object.</returns>
    private AtlFileInfo CreateFileInfoForVariablePath(AtlExpression filePath)
    {
        // With no option keyword the file is treated as delimited with default options.
        return Lexer.TokenKind switch
        {
            LexerTokenKind.Worksheet or LexerTokenKind.Start => CreateExcelFileInfo(filePath),
            LexerTokenKind.Delimiters => CreateDelimitedFileInfo(filePath),
            _ => new AtlDelimitedFileInfo(filePath)
        };
    }

    /// <summary>
    /// Creates file information for a regular file path expression.
    /// </summary>
    /// <param name="filePath">The parsed file path expression.</param>
    /// <returns>The created file info object.</returns>
    private AtlFileInfo CreateFileInfoForRegularPath(AtlExpression filePath)
    {
        // The extension of the computed path value picks the file type; an empty or blank path
        // gives None and falls to delimited defaults.
        var fileType = GetFileTypeFromPath(filePath.ComputedValue?.ToString() ?? string.Empty);

        return fileType switch
        {
            FileType.Txt or
            FileType.Csv => CreateDelimitedFileInfo(filePath),
            FileType.Xls or
            FileType.Xlsx or
            FileType.Xlsm or
            FileType.Xlsb => CreateExcelFileInfo(filePath),
            _ => new AtlDelimitedFileInfo(filePath)
        };
    }

    /// <summary>
    /// Gets the file type from the given file path.
    /// </summary>
    /// <param name="filePath">The file path to analyze.</param>
    /// <returns>The file type.</returns>
    private FileType GetFileTypeFromPath(string filePath)
    {
        return string.IsNullOrWhiteSpace(filePath) ? FileType.None : filePath.GetFileType();
    }

    /// <summary>
    /// Creates Excel file info with all available options.
    /// </summary>
    /// <param name="filePath">The file path expression.</param>
    /// <returns>The created Excel file info object.</returns>
    private AtlExcelFileInfo CreateExcelFileInfo(AtlExpression filePath)
    {
        var excelFileInfo = new AtlExcelFileInfo(filePath);
        ParseExcelFileOptions(excelFileInfo, GetTerminatingToken());
        return excelFileInfo;
    }

    /// <summary>
    /// Creates delimited file info with all available options.
    /// </summary>
    /// <param name="filePath">The file path expression.</param>
    /// <returns>The created delimited file info object.</returns>
    private AtlDelimitedFileInfo CreateDelimitedFileInfo(AtlExpression filePath)
    {
        var delimitedFileInfo = new AtlDelimitedFileInfo(filePath);
        ParseDelimitedFileOptions(delimitedFileInfo, GetTerminatingToken());
        return delimitedFileInfo;
    }

    /// <summary>
    /// Adds the file source path as a parameter in the shared action.
    /// </summary>
    /// <param name="command">The command to which to add the parameter.</param>
    /// <param name="fileInfo">The file info holding the path.</param>
    protected virtual void AddFileSourceParameter(AtlReadFromFile command, AtlFileInfo fileInfo)
    {
        // The path is also exposed as a FilePath parameter; derived parsers can override this.
        command.Parameters.Add(new(new("FilePath"), fileInfo.FilePath));
    }

    /// <summary>
    /// Parses a read statement from a dataset.
    /// </summary>
    /// <returns>The AtlRead command to read from a dataset.</returns>
    private AtlRead ParseDatasetSource()
    {
        if (!PermittedSourceTypes.Contains(AtlSourceType.Dataset))
        {
            throw ParserException(LangErrorType.UnexpectedToken);
        }

        return new AtlReadFromDataset(ParseSourceDataset());
    }

    /// <summary>
    /// Parses a shared connection.
    /// </summary>
    /// <returns>The AtlReadConnection command.</returns>
    private AeIdentifier ParseSharedConnection()
    {
        Expect(IntellisenseTypes.SharedConnection);
        return ParseName();
    }

    /// <summary>
    /// Parses the connection input command.
    /// </summary>
    /// <param name="connection">The connection to use.</param>
    /// <returns>The AtlReadFromInputCommand configured with the connection.</returns>
    protected virtual AtlRead ParseConnectionInput(AeIdentifier connection)
    {
        // Dataset is not in the hint list but has a branch, so it is accepted when the token is
        // present but never suggested.
        Expect(IntellisenseTypes.Reserved(LexerTokenKind.Table, LexerTokenKind.Aql, LexerTokenKind.Sql));

        return Lexer.TokenKind switch
        {
            LexerTokenKind.Dataset => new AtlReadFromDataset(ParseSourceDataset()),
            LexerTokenKind.Table => new AtlReadFromTable(connection, ParseReadTable()),
            LexerTokenKind.Sql => ParseReadSqlQueryString(connection),
            LexerTokenKind.Aql => ParseReadAqlQuery(connection),
            _ => throw ParserException(LangErrorType.UnexpectedToken)
        };
    }

    /// <summary>
    /// Parses the table info.
    /// </summary>
    /// <returns>The table info.</returns>
    protected AtlTableInfo ParseReadTable()
    {
        if (!PermittedSourceTypes.Contains(AtlSourceType.Table))
        {
            throw ParserException(LangErrorType.UnexpectedToken);
        }

        Accept(IntellisenseTypes.Reserved(LexerTokenKind.Table));
        var table = ParseTableInfo();
        return table;
    }

    /// <summary>
    /// Reads an SQL query.
    /// </summary>
    /// <param name="connection">The connection to read with.</param>
    /// <returns>The SQL query.</returns>
    private AtlReadFromQuery ParseReadSqlQueryString(AeIdentifier connection)
    {
        // Sql and Aql share the Connection keyword, so each branch checks its own permission here.
        if (!PermittedSourceTypes.Contains(AtlSourceType.Sql))
        {
            throw ParserException(LangErrorType.UnexpectedToken);
        }

        Accept(IntellisenseTypes.Reserved(LexerTokenKind.Sql));
        var sqlStatement = ParseSqlTokens();
        AtlSqlQuery sqlQuery = new() { SqlStatement = sqlStatement };

        // The SQL text is exposed as an SqlStatement parameter as well as being held in the query.
        AtlReadFromQuery atlReadFromQuery = new(connection, sqlQuery)
        {
            Parameters =
            {
                new AtlSourceActionParameter(new AeIdentifier("SqlStatement"), sqlQuery.SqlStatement)
            }
        };

        return atlReadFromQuery;
    }

    private AtlExpression ParseSqlTokens()
    {
        return ParseAtlExpression();
    }

    /// <summary>
    /// Reads an AQL query.
    /// </summary>
    /// <param name="connection">The connection to read with.</param>
    /// <returns>The AQL query.</returns>
    private AtlReadFromQuery ParseReadAqlQuery(AeIdentifier connection)
    {
        if (!PermittedSourceTypes.Contains(AtlSourceType.Aql))
        {
            throw ParserException(LangErrorType.UnexpectedToken);
        }

        Accept(IntellisenseTypes.Reserved(LexerTokenKind.Aql));
        Expect(IntellisenseTypes.AqlReservedQuickInfo(AtlTokenDescription.AQLQuery));

        var parsedQuery = ParseAqlTokens();
        AtlQuery atlQuery = new AtlAqlQuery { Query = parsedQuery };
        AtlReadFromQuery atlReadFromQuery = new(connection, atlQuery);

        return atlReadFromQuery;
    }

    /// <summary>
    /// Parses the table information
    /// </summary>
    /// <returns>return AtlTableInfo</returns>
    private AtlTableInfo ParseTableInfo()
    {
        Expect(IntellisenseTypes.IdentifierQuickInfo(AtlTokenDescription.TableSchema));
        var firstIdentifier = ParseIdentifier();

        //if no dot follows schema, treat it as simple identifier (table name) not schema and dot and table
        if (Lexer.TokenKind != LexerTokenKind.Dot)
        {
            return new AtlTableInfo(firstIdentifier, null);
        }
        
        Accept(IntellisenseTypes.Reserved(LexerTokenKind.Dot));
        Expect(IntellisenseTypes.IdentifierQuickInfo(AtlTokenDescription.TableName));
        var tableName = ParseIdentifier();

        // The constructor takes the table name first and the schema second, which is the reverse
        // of source order.
        return new AtlTableInfo(tableName, firstIdentifier);
    }

    /// <summary>
    /// Collects the tokens of the AQL query in the given Read statement and parses them.
    /// </summary>
    /// <returns>The parsed AQL query.</returns>
    private AqlQuery ParseAqlTokens()
    {
        bool TokenBelongsToQuery()
        {
            // The query runs until the end of the command, end of input, On or Returning, so those
            // words cannot be used inside an inline AQL query.
            LexerTokenKind[] queryDelimiters = [LexerTokenKind.Eof, LexerTokenKind.On, LexerTokenKind.Returning];
            return !IsCommandEnd() && !queryDelimiters.Contains(Lexer.TokenKind);
        }

        List<LexerToken> queryTokens = [];

        while (TokenBelongsToQuery())
        {
            queryTokens.Add(Lexer.Token);
            ReadNextToken();
        }

        var query = new QueryParser(queryTokens).ParseQuery();

        // An empty token list leaves the query without a text range, since First and Last would
        // throw.
        if (queryTokens.Count > 0)
        {
            query.TextRange = EditorTextRange.CreateRange(
                queryTokens.First().TextRange,
                queryTokens.Last().TextRange);
        }

        return query;
    }

    internal static AtlExpression CopyWithoutLineBreaks(AtlExpression expression)
    {
        // Copy the query (without line breaks) into a new AST
        var query = new ExpressionParser(Regex.Replace(expression?.Expression?.ExpressionText, @"\r\n", " ")).ParseExpression();

        // Shift the text range to the original column and offset info
        var atlQuery = new AtlExpression(query);

        // The reparsed text starts at zero, so its end is shifted by the original start; for a
        // start offset of 40 and a parsed end offset of 25 the end offset becomes 65.
        atlQuery.Expression.TextRange = new EditorTextRange
        {
            StartColumn = expression.Expression.TextRange.StartColumn,
            StartOffset = expression.Expression.TextRange.StartOffset,
            EndColumn = atlQuery.Expression.TextRange.EndColumn + expression.Expression.TextRange.StartColumn,
            EndOffset = expression.Expression.TextRange.StartOffset + atlQuery.Expression.TextRange.EndOffset
        };
        return atlQuery;
    }
}
