/*
 * Builds snippets for the column-move commands. Each derived constructor replaces the generic move
 * name set by AtlMoveBaseSnippet and wraps one specific move in an AtlMoveColumn. The specific
 * moves are to an index, to the start or end, left, right, or before or after another column, and
 * each gets a placeholder column. Moves that take a number declare it as a snippet token through a
 * sealed override of AddCodeSnippetDeclarationsExplicit.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.WindowsControls
{
    public class AtlMoveBaseSnippet : AtlTransformationSnippet
    {
        public AtlMoveBaseSnippet()
        {
            SnippetName = Localizable.Commands.AtlMove;
        }
    }

    public class AtlMoveToSpecifiedIndexSnippet : AtlMoveBaseSnippet
    {
        public AtlMoveToSpecifiedIndexSnippet()
        {
            SnippetName = Localizable.Commands.AtlMoveToIndex;
            // Unlike the other moves, this placeholder column is named "ColumnName". No index is
            // set on the command itself; the constructor adds the Index1 declaration token
            // instead.
            var command = new AtlMoveToSpecifiedIndex() { Column = AddColumn("ColumnName") };
            SnippetCommand = new AtlMoveColumn(command);
            // The override is sealed, so calling it from the constructor runs this class's version
            // and no subclass can change it.
            AddCodeSnippetDeclarationsExplicit();
        }

        /// <inheritdoc/>
        public sealed override void AddCodeSnippetDeclarationsExplicit()
        {
            AddSnippetDeclarationToken(Localizable.Strings.Index1);
        }
    }

    public class AtlMoveToStartSnippet : AtlMoveBaseSnippet
    {
        public AtlMoveToStartSnippet()
        {
            SnippetName = Localizable.Commands.AtlMoveToStart;
            var command = new AtlMoveToStart { Column = AddColumn(string.Empty) };
            SnippetCommand = new AtlMoveColumn(command);
        }
    }

    public class AtlMoveToEndSnippet : AtlMoveBaseSnippet
    {
        public AtlMoveToEndSnippet()
        {
            SnippetName = Localizable.Commands.AtlMoveToEnd;
            var command = new AtlMoveToEnd { Column = AddColumn(string.Empty) };
            SnippetCommand = new AtlMoveColumn(command);
        }
    }

    public class AtlMoveToLeftSnippet : AtlMoveBaseSnippet
    {
        public AtlMoveToLeftSnippet()
        {
            SnippetName = Localizable.Commands.AtlMoveToLeft;
            var command = new AtlMoveToLeft() { Column = AddColumn(string.Empty) };
            SnippetCommand = new AtlMoveColumn(command);
            // Adds the Displacement token; no offset is set on the AtlMoveToLeft command itself.
            AddCodeSnippetDeclarationsExplicit();
        }

        /// <inheritdoc/>
        public sealed override void AddCodeSnippetDeclarationsExplicit()
        {
            AddSnippetDeclarationToken(Localizable.Strings.Displacement);
        }
    }

    public class AtlMoveToRightSnippet : AtlMoveBaseSnippet
    {
        public AtlMoveToRightSnippet()
        {
            SnippetName = Localizable.Commands.AtlMoveToRight;
            var command = new AtlMoveToRight { Column = AddColumn(string.Empty) };
            SnippetCommand = new AtlMoveColumn(command);
        }

        /// <inheritdoc/>
        public sealed override void AddCodeSnippetDeclarationsExplicit()
        {
            AddSnippetDeclarationToken(Localizable.Strings.Displacement);
        }
    }

    public class AtlMoveBeforeSnippet : AtlMoveBaseSnippet
    {
        public AtlMoveBeforeSnippet()
        {
            SnippetName = Localizable.Commands.AtlMoveBefore;
            // Two placeholder columns are added in order: first the column being moved, then the
            // anchor column named "BeforeColumnName".
            var command = new AtlMoveBeforeColumn
            {
                Column = AddColumn(string.Empty),
                DestinationColumn = AddColumn("BeforeColumnName"),
            };
            SnippetCommand = new AtlMoveColumn(command);
        }
    }

    public class AtlMoveAfterSnippet : AtlMoveBaseSnippet
    {
        public AtlMoveAfterSnippet()
        {
            SnippetName = Localizable.Commands.AtlMoveAfter;
            // Same shape as the before move: the moved column first, then the anchor column named
            // "AfterColumnName".
            var command = new AtlMoveAfterColumn
            {
                Column = AddColumn(string.Empty),
                DestinationColumn = AddColumn("AfterColumnName"),
            };
            SnippetCommand = new AtlMoveColumn(command);
        }
    }
}
