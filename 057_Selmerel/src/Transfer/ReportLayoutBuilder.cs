/*
 * Builds a ReportLayout by asking a language-model template to describe the sample document as
 * JSON, then converting that JSON with JsonToLayoutConverter. Each attempt runs in a fixed order:
 * template call, conversion, removal of single-child pass-through regions, removal of out-of-range
 * fields and emptied regions, and finally type and size inference from the lines. Failed attempts
 * are retried up to three times in total, and cancellation ends the build with null. Progress
 * messages are raised at each stage through the base reporter.
 */
using System.Text.Json;
using Selmerel.Core;
using A = Selmerel.Core.Common;

namespace Selmerel.Transfer;

public class ReportLayoutBuilder : AsyncTaskProgressReporter
{
    private const string DefaultTemplateName = "DocumentExtraction";
    /// <summary>
    /// Number of retries after the first attempt, so up to MaxRetryCount + 1 attempts are made.
    /// </summary>
    private const int MaxRetryCount = 2;
    private ReportLayoutBuilderOptions Options { get; }
    private string DocumentType => Options.DocumentType;
    private ILlmGenerationTemplate Template { get; set; }

    private ReportLine[] Lines => Options.Lines;
    private string DocumentText { get; set; }

    public ReportLayoutBuilder(ReportLayoutBuilderOptions options)
    {
        Options  = options;
        // An explicit template wins. Otherwise one is loaded by TemplateName, falling back to the
        // default name.
        Template = options.Template ?? LlmGenerationTemplate.Load(options.TemplateName ?? DefaultTemplateName);

        // The prompt text is the sample lines without page breaks, joined by newlines.
        DocumentText = Options.SampleLines
            .Where(item => item.IsPageBreak == false)
            .Select(item => item.Text)
            .ToDelimitedString(Environment.NewLine);
    }

    public ReportLayout Build()
    {
        int retryCount = 0;

        while (retryCount <= MaxRetryCount)
        {
            try
            {
                // The counter is incremented before the work, so it equals the number of the
                // current attempt. The third failure exceeds MaxRetryCount and throws.
                retryCount++;

                string attemptInfo = retryCount > 1
                    ? $" (Attempt {retryCount} of {MaxRetryCount + 1})"
                    : "";

                RaiseProgressEvent($"Analyzing document structure using AI{attemptInfo}.\n" +
                                   $" This may take a few moments...");

                // Blocks until the template call finishes.
                string json = GetJsonSchemaFromLlm();

                if (CancelRequested)
                    return null!;

                RaiseProgressEvent($"Document analysis complete.\n Building Report Layout{attemptInfo}...");
                var reportLayout = new JsonToLayoutConverter(Options) 
                                .BuildReportLayout(json, Lines);

                // Redundant regions are collapsed before sanitizing, so fields removed in
                // sanitizing can leave regions empty but never collapsed.
                RemoveRedundantRegions(reportLayout);

                SanitizeLayoutPositions(reportLayout);

                // Inferring types, based on sample data.
                Options.Document.SetFieldDataTypesAndSizes(reportLayout, Options.Lines, true);

                RaiseProgressEvent("Report Layout built successfully.");
                
                return reportLayout;
            }
            catch (AggregateException ex) when (ex.InnerExceptions.Any(e =>
                                                    e is TaskCanceledException ||
                                                    e is CPException && e.Message.Contains("Cancellation")))
            {
                // Cancellation wrapped by the blocking wait in GetJsonSchemaFromLlm arrives as an
                // AggregateException. It returns null instead of retrying.
                return null;
            }
            catch (Exception ex) when (ex.Message.Contains("Cancellation"))
            {
                return null;
            }
            catch (JsonException jsonEx)
            {
                // Invalid JSON is retried until the attempts are used up, then rethrown with the
                // last error attached.
                if (retryCount > MaxRetryCount)
                {
                    throw new Exception($"Failed to build layout after {MaxRetryCount + 1} attempts.\nLast error: {jsonEx.Message}", jsonEx);
                }

                RaiseProgressEvent($"Retrying due to invalid JSON format (Attempt {retryCount} of {MaxRetryCount + 1})...");
            }
            catch (Exception ex)
            {
                if (retryCount > MaxRetryCount)
                {
                    throw new Exception($"Failed to build layout after {MaxRetryCount + 1} attempts.\n" +
                                        $" Last error: {ex.Message}", ex);
                }
                RaiseProgressEvent($"Retrying due to error:\n {ex.Message} (Attempt {retryCount} of {MaxRetryCount + 1})...");
            }
        }

        return null;
    }

    /// <summary>
    /// Ensures that the layout does not contain fields with invalid positions.
    /// </summary>
    private void SanitizeLayoutPositions(ReportLayout layout)
    {
        // Fields on a negative line or column, or on a line beyond Lines, are dropped.
        layout.Fields.RemoveAll(f => (f as ReportLayoutField)?.StartLine < 0
                                   || (f as ReportLayoutField)?.StartColumn < 0
                                   || (f as ReportLayoutField)?.StartLine >= Lines!.Length);

        // The list is copied so children can be removed while looping.
        foreach (ReportLayout child in layout.Children.Cast<ReportLayout>().ToList())
        {
            SanitizeLayoutPositions(child);

            if (child.Fields.Count == 0 && child.Children.Count == 0 && child.Referenced.Count == 0)
            {
                layout.Children.Remove(child);
            }
        }

        foreach (ReportLayout child in layout.Referenced.Cast<ReportLayout>().ToList())
        {
            SanitizeLayoutPositions(child);

            if (child.Fields.Count == 0 && child.Children.Count == 0 && child.Referenced.Count == 0)
            {
                layout.Referenced.Remove(child);
            }
        }
    }

    /// <summary>
    /// Call this after you have successfully built your ReportLayout (i.e. the recursive function that reads the layout).
    /// </summary>
    private void RemoveRedundantRegions(ReportLayout layout)
    {
        RemoveEmptyRegions(layout.Referenced, layout, false);
        RemoveEmptyRegions(layout.Children, layout, true);
    }

    private void RemoveEmptyRegions(BaseLayoutList layoutList, ReportLayout parent, bool children)
    {
        // The loop runs backwards so RemoveAt does not shift entries that are still to be visited.
        // Children are collapsed first, bottom-up.
        for (int i = layoutList.Count - 1; i >= 0; i--)
        {
            var child = (ReportLayout)layoutList[i];
            RemoveRedundantRegions(child);

            // A region with no fields and exactly one nested layout is removed, and that nested
            // layout moves up to the parent.
            if (child.Fields.Count == 0 && child.Children.Count + child.Referenced.Count == 1)
            {
                layoutList.RemoveAt(i);


                if (children)
                {
                    parent.Children.AddRange(child.Referenced);
                }
                else
                {
                    parent.Referenced.AddRange(child.Referenced);
                }
                // A removed region's children always join the parent's Children, whichever list
                // the region came from.
                parent.Children.AddRange(child.Children);
            }
        }
    }

    private string GetJsonSchemaFromLlm()
    {
        var runner = new TemplateRunner(Template);

        var @params = new NameValue[]
        {
            new("DocumentText", DocumentText),
            new("DocumentType", DocumentType)
        };

        // Blocks on the task, so failures surface wrapped in an AggregateException. The result is
        // returned as the JSON text.
        var chatResponse = Task.Run(()=> runner.RunTemplate(@params, Token.Token, true)).Result;

        return chatResponse;
    }
}
