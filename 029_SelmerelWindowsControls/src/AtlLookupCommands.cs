using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.Parser;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Base for the lookup snippets. It only sets a generic name, and each subclass overrides that
    /// name and supplies the command.
    /// </summary>
    public class AtlLookupSnippetBase : AtlTransformationSnippet
    {
        /// <summary>
        /// Initializes new instance of <see cref="AtlLookupSnippetBase"/>.
        /// </summary>
        public AtlLookupSnippetBase()
        {
            SnippetName = Localizable.Commands.AtlLookUp;
        }
        
        /// <summary>
        /// Gets new instance of a command with the specified source
        /// </summary>
        protected AtlLookup GetAtlLookupInstance(AtlSourceType sourceType)
        {
            // The source is built as an embedded read so that it sits inside the lookup instead of
            // being a separate command.
            var read = GetSource(sourceType);
            return GetLookupCommand(read);
        }

        private AtlLookup GetLookupCommand(AtlRead source)
        {
            // Starts with a single placeholder column so that the generated lookup has one column
            // slot to fill in.
            var columns = new AtlSelectedColumns(new[] { AddColumn(string.Empty) });
            // The first key refers to the current dataset and the second to the lookup source.
            // Swapping them would reverse the join direction in the template.
            var keys = GetJoinKeys(Localizable.Strings.CurrentDatasetKey, Localizable.Strings.LookupSourceKey);
            return new AtlLookup(source, columns, keys);
        }
        
        /// <summary>
        /// Overload for callers that already hold a read command and want it wrapped in the same
        /// lookup template.
        /// </summary>
        public AtlLookup GetAtlLookupInstance(AtlRead read)
        {
            return GetLookupCommand(read);
        }
    }

    /// <summary>
    /// A code shortcut to write <c>AtlLookup</c> for a file.
    /// </summary>
    public class AtlLookupFileSnippet : AtlLookupSnippetBase
    {
        /// <summary>
        /// Initializes new instance of <see cref="AtlLookupFileSnippet"/>.
        /// </summary>
        public AtlLookupFileSnippet()
        {
            // The name is set again here because the base constructor runs first and has already
            // assigned the generic lookup name.
            SnippetName = Localizable.Commands.AtlLookUpFile;
            SnippetCommand = GetAtlLookupInstance(AtlSourceType.File);
        }
    }

    /// <summary>
    /// A code shortcut to write <c>AtlLookup</c> for a SharedAction.
    /// </summary>
    public class AtlLookupSourceSnippet : AtlLookupSnippetBase
    {
        /// <summary>
        /// Initializes new instance of <see cref="AtlLookupSourceSnippet"/>.
        /// </summary>
        public AtlLookupSourceSnippet()
        {
            SnippetName = Localizable.Commands.AtlLookUpSource;
            SnippetCommand = GetAtlLookupInstance(AtlSourceType.SharedSource);
        }
    }

    /// <summary>
    /// A code shortcut to write <c>AtlLookup</c> for a database table.
    /// </summary>
    public class AtlLookupTableSnippet : AtlLookupSnippetBase
    {
        /// <summary>
        /// Initializes new instance of <see cref="AtlLookupTableSnippet"/>.
        /// </summary>
        public AtlLookupTableSnippet()
        {
            SnippetName = Localizable.Commands.AtlLookUpTable;
            SnippetCommand = GetAtlLookupInstance(AtlSourceType.Table);
        }
    }
}
