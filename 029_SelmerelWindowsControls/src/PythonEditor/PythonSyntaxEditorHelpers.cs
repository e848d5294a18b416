/*
 * Extension methods that write Python text into a PythonSyntaxEditor and lock parts of it. Locking
 * goes through the ReadOnlyRegionTagger stored in the document properties. When no tagger is
 * stored there, the text is still written but nothing is locked. AddReadOnlyMethod and
 * MakeReadOnly lock header lines and the last line, which leaves the lines between them editable.
 */
using Selmerel.TransferFlowUI.TextReport.Fixed_Length;
using Selmerel.Transfer.AiAgent;
using System;
using Environment = System.Environment;

namespace Selmerel.WindowsControls.PythonEditor;

public static  class PythonSyntaxEditorHelpers
{
    public static void AddReadOnlyMethod(this PythonSyntaxEditor editor, IHasPythonCode itemData)
    {
        int lineCount = editor.EditorText == string.Empty ? 0 : editor.Editor.Document.CurrentSnapshot.Lines.Count;
        editor.EditorText += itemData.ReturnVariable;
        editor.EditorText += "\t" + itemData.PythonCode + Environment.NewLine;
        // The added text ends without a newline, so the return line becomes the document's last
        // line and the line before it ends the code.
        editor.EditorText += "\treturn " + itemData.ReturnVariable;
        if (editor.Editor.Document.Properties.TryGetValue<ReadOnlyRegionTagger>(typeof(ReadOnlyRegionTagger), out var regionTagger))
        {
            // Locks the first added line together with its terminator. IncludeFirstEdge also
            // blocks typing at its start.
            var line = editor.Editor.Document.CurrentSnapshot.Lines[lineCount++];
            var snapshotRange = new QuaneniaSoftware.Text.TextSnapshotRange(line.Snapshot, line.TextRangeIncludingLineTerminator);
            regionTagger.Add(snapshotRange, new QuaneniaSoftware.Text.Tagging.Implementation.ReadOnlyRegionTag { IncludeFirstEdge = true });

            line = editor.Editor.Document.CurrentSnapshot.Lines[^2];
            // A one-character range starting where the line before the return line ends, which
            // covers its line break so the return line cannot be joined to the code.
            snapshotRange = new QuaneniaSoftware.Text.TextSnapshotRange(line.Snapshot, line.SnapshotRange.EndOffset, line.SnapshotRange.EndOffset + 1);
            regionTagger.Add(snapshotRange, new QuaneniaSoftware.Text.Tagging.Implementation.ReadOnlyRegionTag { IncludeLastEdge = true });

            // The return line is locked at both edges, so nothing can be typed before or after it.
            regionTagger.Add(editor.Editor.Document.CurrentSnapshot.Lines[^1].SnapshotRange, new QuaneniaSoftware.Text.Tagging.Implementation.ReadOnlyRegionTag { IncludeFirstEdge = true, IncludeLastEdge = true });
        }
    }

    public static void AddMethod(this PythonSyntaxEditor editor, PythonMethodSignature signature)
    {
        editor.EditorText += signature.GetSignature();
        editor.EditorText += "\t" + signature.Code + Environment.NewLine;
    }

    public static void AddReadOnlyText(this PythonSyntaxEditor editor, string text)
    {
        // Replaces the whole text rather than appending. The trailing space and newline leave an
        // empty line after it.
        editor.EditorText = text + " \n";
    }

    public static void MakeReadOnly(this PythonSyntaxEditor editor)
    {
        // Queued on the dispatcher, so it runs after the current work. It locks the first two
        // lines shown in the view, which are not always the document's first two, and the
        // document's last line.
        editor.Dispatcher.BeginInvoke(
            () =>
            {

                if (editor.Editor.Document.Properties.TryGetValue<ReadOnlyRegionTagger>(typeof(ReadOnlyRegionTagger), out var regionTagger))
                {
                    var rangeForLine1 = editor.Editor.ActiveView.VisibleViewLines[0].SnapshotRangeIncludingLineTerminator;
                    var rangeForLine2 = editor.Editor.ActiveView.VisibleViewLines[1].SnapshotRangeIncludingLineTerminator;
                    regionTagger.Add(rangeForLine1, new QuaneniaSoftware.Text.Tagging.Implementation.ReadOnlyRegionTag { IncludeFirstEdge = true });
                    regionTagger.Add(rangeForLine2, new QuaneniaSoftware.Text.Tagging.Implementation.ReadOnlyRegionTag { IncludeFirstEdge = true });

                    regionTagger.Add(editor.Editor.Document.CurrentSnapshot.Lines[^1].SnapshotRange, new QuaneniaSoftware.Text.Tagging.Implementation.ReadOnlyRegionTag { IncludeFirstEdge = true, IncludeLastEdge = true });
                }
            });
    }
}
