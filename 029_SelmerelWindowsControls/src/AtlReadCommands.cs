/*
 * Builds snippets that insert a read command for each kind of source: a table through a shared
 * connection, an AQL or SQL query over a shared connection, a shared source, or a delimited file.
 * All of them derive from AtlReadSnippetBase, which sets a generic read name that each constructor
 * then replaces. The query snippets also register the query text as a declaration token.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.WindowsControls
{
    public class AtlReadSnippetBase : AtlCodeSnippetBase
    {
        public AtlReadSnippetBase()
        {
            SnippetName = Localizable.Commands.AtlRead;
        }
    }

    public class AtlReadFromTableSnippet : AtlReadSnippetBase
    {
        /// <summary>
        /// Initializes new instance of <see cref="AtlReadFromTableSnippet"/>
        /// </summary>
        public AtlReadFromTableSnippet()
        {
            SnippetName = Localizable.Commands.AtlReadFromTable;
            var identifier = AddIdentifier(Localizable.Strings.SharedConnectionName);

            // The table is named by two identifier placeholders, schema then table name. Unlike
            // the embedded read built in AtlTransformationSnippet.GetSource, this command is not
            // marked IsEmbedded and uses the Schema1 string.
            var tableInfo = new AtlTableInfo(
                schema: AddIdentifier(Localizable.Strings.Schema1),
                name: AddIdentifier(Localizable.Strings.TableName));

            SnippetCommand = new AtlReadFromTable(identifier, tableInfo);
        }
    }

    public class AtlReadFromAqlQuerySnippet : AtlReadSnippetBase
    {
        public AtlReadFromAqlQuerySnippet()
        {
            SnippetName = Localizable.Commands.AtlReadFromAqlQuery;
            // Both query snippets build the same AtlReadFromQuery shape. They differ only in the
            // query object (AtlAqlQuery here, AtlSqlQuery below) and in the declaration token they
            // add.
            SnippetCommand = new AtlReadFromQuery(
                connection: AddIdentifier(Localizable.Strings.SharedConnectionName),
                query: new AtlAqlQuery());
            AddCodeSnippetDeclarationsExplicit();
        }
        
        /// <inheritdoc/>
        public sealed override void AddCodeSnippetDeclarationsExplicit()
        {
            AddSnippetDeclarationToken(Localizable.Strings.AqlQuery);
        }
    }

    public class AtlReadFromSqlQuerySnippet : AtlReadSnippetBase
    {
        public AtlReadFromSqlQuerySnippet()
        {
            SnippetName = Localizable.Commands.AtlReadFromSqlQuery;
            SnippetCommand = new AtlReadFromQuery(
                connection: AddIdentifier(Localizable.Strings.SharedConnectionName),
                query: new AtlSqlQuery());
            AddCodeSnippetDeclarationsExplicit();
        }

        /// <inheritdoc/>
        public sealed override void AddCodeSnippetDeclarationsExplicit()
        {
            AddSnippetDeclarationToken(Localizable.Strings.StringLiteralSqlQuery);
        }
    }

    public class AtlReadFromSharedActionSnippet : AtlReadSnippetBase
    {
        /// <summary>
        /// Initializes new instance of <see cref="AtlReadFromSharedActionSnippet"/>
        /// </summary>
        public AtlReadFromSharedActionSnippet()
        {
            SnippetName = Localizable.Commands.AtlReadFromSharedAction;
            var identifier = AddIdentifier(Localizable.Strings.SharedSourceName);

            // Only the shared source name is a placeholder; the second argument is passed as null.
            SnippetCommand = new AtlReadFromSource(identifier, null);
        }
    }

    public class AtlReadFromFileSnippet : AtlReadSnippetBase
    {
        /// <summary>
        /// Initializes new instance of <see cref="AtlReadFromFileSnippet"/>
        /// </summary>
        public AtlReadFromFileSnippet()
        {
            SnippetName = Localizable.Commands.AtlReadFromFile;
            // The path is a placeholder expression for a delimited file; no other file settings
            // are given here.
            SnippetCommand = new AtlReadFromFile(new AtlDelimitedFileInfo(
                path: AddExpression(Localizable.Strings.StringLiteralFilePath))
            );
        }
    }
}
