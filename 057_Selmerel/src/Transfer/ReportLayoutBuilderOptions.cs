/*
 * Carries the inputs for building a report layout: the document, its full lines, a sample prefix
 * of those lines used as the prompt, and settings for the template, number masking and
 * label-relative field placement.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public class ReportLayoutBuilderOptions
{
    public ReportLayoutBuilderOptions(UdDocument document, ReportLine[] lines)
    {
        Document    = document;
        Lines       = lines;
        // The sample is taken in the constructor, before any object initializer runs, so it uses
        // the default count of 100 lines.
        SampleLines = lines.Take(SampleLineCount).ToArray();
    }

    public string     FilePath   { get; init; }
    public UdDocument Document   { get; init; }
    public string     DocumentType { get; init; }
    public ILlmGenerationTemplate Template { get; set; }
    public ReportLine[] Lines { get; set; }
    public ReportLine[] SampleLines { get; set; }
    public string TemplateName { get; set; } = "DocumentExtraction";
    public bool MaskNumbers { get; set; } = true;
    public bool MakeFieldsRelativeToLabels { get; set; } = true;
    public int SampleLineCount { get; set; } = 100;
}
