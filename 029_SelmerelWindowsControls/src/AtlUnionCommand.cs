using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Base for the union snippets. The helper wraps an embedded source read in a union.
    /// </summary>
    public class AtlUnionSnippetBase : AtlTransformationSnippet
    {
        /// <summary>
        /// Initializes new instance of <see cref="AtlUnionSnippetBase"/>.
        /// </summary>
        public AtlUnionSnippetBase()
        {
            SnippetName = Localizable.Commands.AtlUnion;
        }

        /// <summary>
        /// Unions always take exactly one source built by GetSource.
        /// </summary>
        protected AtlUnion GetAtlUnionInstance(AtlSourceType sourceType)
            => new AtlUnion(GetSource(sourceType));
    }

    /// <summary>
    /// A code shortcut to write <c>AtlUnion</c> for dataset.
    /// </summary>
    public class AtlUnionDatasetSnippet : AtlUnionSnippetBase
    {
        /// <summary>
        /// Initializes new instance of <see cref="AtlUnionDatasetSnippet"/>.
        /// </summary>
        public AtlUnionDatasetSnippet()
        {
            SnippetName = Localizable.Commands.AtlUnionDatasets;
            SnippetCommand = GetAtlUnionInstance(AtlSourceType.Dataset);
        }
    }

    /// <summary>
    /// A code shortcut to write <c>AtlUnion</c> for SharedSources.
    /// </summary>
    public class AtlUnionSourceSnippet : AtlUnionSnippetBase
    {
        /// <summary>
        /// Initializes new instance of <see cref="AtlUnionSourceSnippet"/>.
        /// </summary>
        public AtlUnionSourceSnippet()
        {
            SnippetName = Localizable.Commands.AtlUnionSources;
            SnippetCommand = GetAtlUnionInstance(AtlSourceType.SharedSource);
        }
    }

    /// <summary>
    /// A code shortcut to write <c>AtlUnion</c> for Files.
    /// </summary>
    public class AtlUnionFileSnippet : AtlUnionSnippetBase
    {
        /// <summary>
        /// Initializes new instance of <see cref="AtlUnionFileSnippet"/>.
        /// </summary>
        public AtlUnionFileSnippet()
        {
            SnippetName = Localizable.Commands.AtlUnionFiles;
            SnippetCommand = GetAtlUnionInstance(AtlSourceType.File);
        }
    }

    /// <summary>
    /// A code shortcut to write <c>AtlUnion</c> for database tables.
    /// </summary>
    public class AtlUnionTableSnippet : AtlUnionSnippetBase
    {
        /// <summary>
        /// Initializes new instance of <see cref="AtlUnionTableSnippet"/>.
        /// </summary>
        public AtlUnionTableSnippet()
        {
            SnippetName = Localizable.Commands.AtlUnionTables;
            SnippetCommand = GetAtlUnionInstance(AtlSourceType.Table);
        }
    }

    /// <summary>
    /// A code shortcut to write <c>AtlUnion</c> for AqlQuery.
    /// </summary>
    public class AtlUnionAqlSnippet : AtlUnionSnippetBase
    {
        /// <summary>
        /// Initializes new instance of <see cref="AtlUnionAqlSnippet"/>.
        /// </summary>
        public AtlUnionAqlSnippet()
        {
            SnippetName = Localizable.Commands.AtlUnionAql;
            SnippetCommand = GetAtlUnionInstance(AtlSourceType.Aql);
            // The query token is added after the command is built. This class has no
            // AddCodeSnippetDeclarationsExplicit override.
            AddSnippetDeclarationToken(Localizable.Strings.AqlQuery);
        }
    }
    
    /// <summary>
    /// A code shortcut to write <c>AtlUnion</c> for Sql query.
    /// </summary>
    public class AtlUnionSqlSnippet : AtlUnionSnippetBase
    {
        /// <summary>
        /// Initializes new instance of <see cref="AtlUnionSqlSnippet"/>.
        /// </summary>
        public AtlUnionSqlSnippet()
        {
            SnippetName = Localizable.Commands.AtlUnionSql;
            SnippetCommand = GetAtlUnionInstance(AtlSourceType.Sql);
            // The token is a string-literal SQL query, matching the standalone SQL read snippet.
            AddSnippetDeclarationToken(Localizable.Strings.StringLiteralSqlQuery);
        }
    }  
}
