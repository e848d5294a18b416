using Selmerel.Localization;
using Selmerel.Core;
using Selmerel.Parsers.Atl;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Base for the sort snippets. Each subclass picks a sort order through the helper.
    /// </summary>
    public class AtlSortSnippetBase : AtlTransformationSnippet
    {
        public AtlSortSnippetBase()
        {
            SnippetName = Localizable.Commands.AtlSortDataset;
        }

        /// <summary>
        /// A protected method to initialize commands with desired sort order.
        /// </summary>
        /// <param name="sortOrder"><see cref="SortOrder"/></param>
        /// <returns><see cref="AtlSort"/></returns>
        protected AtlSort GetSortCommandInstance(SortOrder sortOrder)
            => new AtlSort
                (new[] { new AtlSortKey(AddColumn(string.Empty), sortOrder) });
    }

    /// <summary>
    /// An AtlSortCommand that sorts in ascending order
    /// </summary>
    public class AtlSortAscSnippet : AtlSortSnippetBase
    {
        public AtlSortAscSnippet()
        {
            SnippetName = Localizable.Commands.AtlSortDatasetAsc;
            SnippetCommand = GetSortCommandInstance(SortOrder.Ascending);
        }
    }

    /// <summary>
    /// An AtlSortCommand that sorts in descending order
    /// </summary>
    public class AtlSortDescSnippet : AtlSortSnippetBase
    {
        public AtlSortDescSnippet()
        {
            SnippetName = Localizable.Commands.AtlSortDatasetDesc;
            SnippetCommand = GetSortCommandInstance(SortOrder.Descending);
        }
    }

    /// <summary>
    ///  An AtlSortCommand that sorts in ascending order and supports distinct records.
    /// </summary>
    public class AtlSortDistinctSnippet : AtlSortSnippetBase
    {
        public AtlSortDistinctSnippet()
        {
            SnippetName = Localizable.Commands.AtlSortDatasetDistinct;
            SnippetCommand = GetSortDistinctInstance();
        }

        /// <summary>
        /// A method to initialize commands that sort in ascending order and support distinct.
        /// </summary>
        /// <returns><see cref="AtlSort"/></returns>
        private AtlSort GetSortDistinctInstance()
        {
            // Distinct is set after the command is built because it is a property of the sort
            // itself, not of the key.
            var result = GetSortCommandInstance(SortOrder.Ascending);
            result.IsDistinct = true;
            return result;
        }
    }
}
