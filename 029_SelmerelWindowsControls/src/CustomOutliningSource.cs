/*
 * Adds one outlining node for each command in a parsed script whose text spans more than one line.
 * The node starts at the command's first line feed and ends one character before the command's
 * end. A null script yields no nodes.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Outlining.Implementation;
using Selmerel.Parsers.Atl;

namespace Selmerel.WindowsControls;

/// <summary>
/// The custom type of outlining source based on brackets.
/// </summary>
public class CustomOutliningSource : RangeOutliningSourceBase
{
    /// <summary>
    /// Static, so all instances share it; it is reassigned for each command before use.
    /// </summary>
    private static OutliningNodeDefinition commandDefinition;

    /// <summary>
    /// Initializes a new instance of the <see cref="CustomOutliningSource"/> class.
    /// </summary>
    /// <param name="snapshot">The snapshot to process.</param>
    public CustomOutliningSource(ITextSnapshot snapshot, AtlScript script) : base(snapshot)
    {
        if (script is not null)
        {
            foreach (var command in script.Commands)
            {
                commandDefinition = new OutliningNodeDefinition(command.CommandName);

                // Carriage returns are removed before the command is cut out, so the command's
                // offsets are treated as positions in text with line feeds only.
                var text = snapshot.Text.Replace(oldValue: "\r", newValue: "").Substring(startIndex: command.TextRange.StartOffset,
                    length: command.TextRange.EndOffset - command.TextRange.StartOffset);
                var firstOffset = text.IndexOf(value: "\n");
                if (text.Contains("\n"))
                {
                    // Example: a command at offsets 10 to 22 with text "READ x\n  y\n" has its
                    // first line feed at index 6, which gives a node from 16 to 21.
                    AddNode(
                        new TextRange(
                            startOffset: command.TextRange.StartOffset + firstOffset,
                            endOffset: command.TextRange.EndOffset - 1),
                        commandDefinition);
                }
            }
        }
    }
}
