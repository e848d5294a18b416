/*
 * Groups the join snippets under a base that sets the shared join menu text and builds the
 * command. There is one subclass per source kind: shared source, dataset, file, table, AQL query
 * and SQL query. Every subclass builds its join through GetAtlJoinInstance, and the two query
 * variants also record a declaration for the query text. The base is concrete and has subclasses,
 * so the snippet provider shows it as a folder holding these six snippets.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;

namespace Selmerel.WindowsControls
{
    public class AtlJoinSnippetBase : AtlTransformationSnippet
    {
        public AtlJoinSnippetBase()
        {
            SnippetName = Localizable.Commands.AtlJoin;
        }

        /// <summary>
        /// The source comes from GetSource for the given kind and the keys from GetJoinKeys with
        /// the left and right key strings; the join type is always Inner in these snippets.
        /// </summary>
        protected AtlJoin GetAtlJoinInstance(AtlSourceType sourceType)
        {
            var atlRead = GetSource(sourceType);
            var atlSelectedKeys = GetJoinKeys(
                columnIdentifier1: Localizable.Strings.LeftJoinKey,
                columnIdentifier2: Localizable.Strings.RightJoinKey);
            return new AtlJoin(atlRead, atlSelectedKeys, AtlJoinType.Inner);
        }
    }

    public class AtlJoinSourceSnippet : AtlJoinSnippetBase
    {
        public AtlJoinSourceSnippet()
        {
            SnippetName = Localizable.Commands.AtlJoinSources;
            SnippetCommand = GetAtlJoinInstance(sourceType: AtlSourceType.SharedSource);
        }
    }

    public class AtlJoinDatasetSnippet : AtlJoinSnippetBase
    {
        public AtlJoinDatasetSnippet()
        {
            SnippetName = Localizable.Commands.AtlJoinDatasets;
            SnippetCommand = GetAtlJoinInstance(sourceType: AtlSourceType.Dataset);
        }
    }

    public class AtlJoinFileSnippet : AtlJoinSnippetBase
    {
        public AtlJoinFileSnippet()
        {
            SnippetName = Localizable.Commands.AtlJoinFiles;
            SnippetCommand = GetAtlJoinInstance(sourceType: AtlSourceType.File);
        }
    }

    public class AtlJoinTableSnippet : AtlJoinSnippetBase
    {
        public AtlJoinTableSnippet()
        {
            SnippetName = Localizable.Commands.AtlJoinTables;
            SnippetCommand = GetAtlJoinInstance(sourceType: AtlSourceType.Table);
        }
    }

    public class AtlJoinAqlQuerySnippet : AtlJoinSnippetBase
    {
        public AtlJoinAqlQuerySnippet()
        {
            SnippetName = Localizable.Commands.AtlJoinTablesAql;
            SnippetCommand = GetAtlJoinInstance(sourceType: AtlSourceType.Aql);
            // Added after the command is built, so this declaration follows the join's own; the
            // returned placeholder text is not used here.
            AddSnippetDeclarationToken(tokenValue: Localizable.Strings.AqlQuery);
        }
    }

    public class AtlJoinSqlQuerySnippet : AtlJoinSnippetBase
    {
        public AtlJoinSqlQuerySnippet()
        {
            SnippetName = Localizable.Commands.AtlJoinTablesSql;
            SnippetCommand = GetAtlJoinInstance(sourceType: AtlSourceType.Sql);
            // As in the AQL variant, only the declaration is recorded and the returned placeholder
            // text is discarded.
            AddSnippetDeclarationToken(tokenValue: Localizable.Strings.StringLiteralSqlQuery);
        }
    }
}
