/*
 * Turns a document loaded by GemBox into plain text. Each paragraph that the recursive element
 * search yields is written to the target file as its run texts joined together, followed by a line
 * break. The GemBox license and a handler for the free usage limit are set up once, shared by all
 * instances, before the first load.
 */
using GemBox.Document;
using Selmerel.Core;

namespace Selmerel.Transfer;

internal class DocxRtfToTextConverter : IReportFileConverter
{
    private static readonly object _lock = new();
    private static bool _licenseHandlerRegistered = false;

    public void Convert(string sourceFile, string targetFile, TraceWriter traceWriter = null, IFileContext context = null)
    {
        EnsureLicenseConfigured();

        DocumentModel document;
        // The source stream is closed as soon as Load returns, and the target writer is opened
        // only afterwards, so a failed load leaves the target file untouched.
        using (var sourceStream = CPFileStream.CreateRead(sourceFile, context, null))
        {
            document = DocumentModel.Load(sourceStream);
        }

        using var writer = new StreamWriter(targetFile);

        foreach (var element in document.GetChildElements(true, [ElementType.Paragraph, ElementType.Table]))
        {
            ProcessElement(writer, element);
        }
    }

    private static void EnsureLicenseConfigured()
    {
        // This check skips the lock once setup is done. The second check, under the lock, stops a
        // thread that was waiting from setting the license and adding the handler a second time.
        if (_licenseHandlerRegistered)
        {
            return;
        }

        lock (_lock)
        {
            if (_licenseHandlerRegistered)
            {
                return;
            }

            ComponentInfo.SetLicense(
                "YOUR-GEMBOX-DOCUMENT-LICENSE-KEY");

            ComponentInfo.FreeLimitReached += (sender, e) =>
            {
                e.FreeLimitReachedAction = FreeLimitReachedAction.ContinueAsTrial;
            };

            _licenseHandlerRegistered = true;
        }
    }

    private static void ProcessElement(StreamWriter writer, GemBox.Document.Element element)
    {
        if (element.ElementType == ElementType.Paragraph)
        {
            ProcessParagraph(writer, element);
        }
        else if (element.ElementType == ElementType.Table)
        {
            ProcessTable(writer, element);
        }
    }

    private static void ProcessTable(StreamWriter writer, GemBox.Document.Element element)
    {

    }

    private static void ProcessParagraph(StreamWriter writer, GemBox.Document.Element element)
    {
        foreach (var run in element.GetChildElements(true, [ElementType.Run]).OfType<Run>())
        {
            writer.Write(run.Text);
        }

        writer.WriteLine();
    }
}
