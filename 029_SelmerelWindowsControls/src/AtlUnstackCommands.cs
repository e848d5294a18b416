/*
 * Builds snippets for two forms of unstack, sequence and pivot. Each constructor creates the
 * command, then adds one placeholder column to each of its Keys, Columns and Output lists. Only
 * after that does it assign the command to SnippetCommand.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// A code shortcut to writing <c>AtlUnstack</c>
    /// </summary>
    public class AtlUnstackBaseSnippet : AtlTransformationSnippet
    {
        /// <summary>
        /// Initializes new instance of <see cref="AtlUnstackBaseSnippet"/>.
        /// </summary>
        public AtlUnstackBaseSnippet()
        {
            SnippetName = Localizable.Commands.AtlUnstackDataset;
        }
    }

    public class AtlUnstackSequenceSnippet : AtlUnstackBaseSnippet
    {
        public AtlUnstackSequenceSnippet()
        {
            SnippetName = Localizable.Commands.AtlUnstackSequenceDataset;
            // The sequence form takes a constant placeholder with the text "Integer" as its
            // constructor argument.
            var unstack = new AtlUnstackSequence(AddConstant("Integer"));
            unstack.Keys.Nodes.Add(AddColumn("ColumnNameAsKey"));
            unstack.Columns.Nodes.Add(AddColumn("InputColumnName"));
            unstack.Output.Nodes.Add(AddColumn("OutputColumnName"));
            SnippetCommand = unstack;
        }
    }

    public class AtlUnstackPivotSnippet : AtlUnstackBaseSnippet
    {
        public AtlUnstackPivotSnippet()
        {
            SnippetName = Localizable.Commands.AtlUnstackPivotDataset;
            // The pivot form needs a placeholder for the column to pivot on and a list holding one
            // constant for the driver values.
            var unstack = new AtlUnstackPivot(AddColumn("PivotColumn"), new[] { new AtlConstant(AddConstant(Localizable.Strings.DriverValues)) });
            unstack.Keys.Nodes.Add(AddColumn("ColumnNameAsKey"));
            unstack.Columns.Nodes.Add(AddColumn("InputColumnName"));
            unstack.Output.Nodes.Add(AddColumn("OutputColumnName"));
            SnippetCommand = unstack;
        }
    }
}
