/*
 * Holds fixed lists of document and tool window descriptors and renders them as a plain-text
 * summary grouped under two headings.
 */
using System.Text;
using Selmerel.IDE.BaseWPF.Descriptors;

namespace Selmerel.IDE;

public class WindowDescriptorCollection
{
    public IReadOnlyList<DocumentWindowDescriptor> DocumentWindows { get; }
    public IReadOnlyList<ToolWindowDescriptor> ToolWindows { get; }

    public WindowDescriptorCollection(
        IEnumerable<DocumentWindowDescriptor> documentWindows,
        IEnumerable<ToolWindowDescriptor> toolWindows)
    {
        // ToList snapshots the sequences, so later changes to the sources do not show here; null
        // arguments throw.
        DocumentWindows = documentWindows.ToList();
        ToolWindows = toolWindows.ToList();
    }

    public string GetFullDescription()
    {
        var builder = new StringBuilder();

        if (DocumentWindows.Any())
        {
            builder.AppendLine("Open Documents:");

            foreach (var docWindow in DocumentWindows)
            {
                builder.AppendLine($"- {docWindow.GetDescription()}");
            }
        }

        if (ToolWindows.Any())
        {
            // The blank separator appears only after a document section; with both lists empty the
            // result is an empty string.
            if (builder.Length > 0)
            {
                builder.AppendLine();
            }

            builder.AppendLine("Tool Windows:");

            foreach (var toolWindow in ToolWindows)
            {
                builder.AppendLine($"- {toolWindow.GetDescription()}");
            }
        }

        return builder.ToString();
    }
}
