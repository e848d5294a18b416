/*
 * Requests an automatic layout for the report's sample file from an AI template-detection service,
 * while a background task posts timed progress messages. GetData links a fresh ProgressTokenSource
 * with the options' token source and starts LoadProgress. It then either reads a saved JSON result
 * or calls GetDataFromApi. That call sends the layout's field names, the numbered document lines
 * and the layout JSON, and waits for the reply. The reply is also written to a JSON file named
 * after the sample file, the same path GetDataFromJson reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.CommonAIModels;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferControls.TextReport.AutoLayoutAI;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferFlowUI.TextReport.AutoLayoutAI;

public class LayoutFetcher
{
    private readonly ReportModelCreator _reportModelCreator;

    public LayoutFetcher(ReportModelCreator reportModelCreator)
    {
        _reportModelCreator = reportModelCreator;
    }

    /// <summary>
    /// Cancelling this source also cancels the linked token, which stops both the progress messages
    /// and the wait on the service. It is null before the first GetData call and after one
    /// completes normally.
    /// </summary>
    public CancellationTokenSource ProgressTokenSource { get; set; }

    public async Task<List<AutoLayoutRegionModel>> GetData()
    {
        ProgressTokenSource = new CancellationTokenSource();

        //Get a token source that can be triggered manually or after timeout 
        CancellationTokenSource linkedCts =
            CancellationTokenSource.CreateLinkedTokenSource(ProgressTokenSource.Token,
                _reportModelCreator.Options.TokenSource.Token);

        var progressTask = Task.Run(() => LoadProgress(linkedCts.Token), linkedCts.Token);

        var fetchedLayout = CanUseJson()
            ? GetDataFromJson()
            : await GetDataFromApi(linkedCts.Token);

        // Once data is back, the progress task is stopped if it is still waiting, so no stage
        // message appears after the result. LoadProgress swallows the resulting cancellation.
        if (!progressTask.IsCompleted)
        {
            ProgressTokenSource.Cancel();
        }

        // A null result is reported through ShowError with no details, but it is still returned to
        // the caller.
        if (fetchedLayout == null)
        {
            _reportModelCreator.ShowError(null);
        }

        ProgressTokenSource = null;

        return fetchedLayout;
    }

    private bool CanUseJson()
    {
        return false;
    }

    private async Task LoadProgress(CancellationToken token)
    {
        try
        {
            // Messages go out about 15, 30, 45 and 60 seconds after start, with 2 to 5 as the last
            // argument. A cancel during any delay makes Task.Delay throw, which ends the sequence
            // quietly.
            await Task.Delay(15000, token);
            _reportModelCreator.ProgressManager
                .WriteMessage(Strings.SettingUpAiModelProgressMessage,
                    _reportModelCreator.Report.SampleFilePath.UncPath.GetFileName(), 2);

            await Task.Delay(15000, token);
            _reportModelCreator.ProgressManager
                .WriteMessage(Strings.RunningAiModelProgressMessage,
                    _reportModelCreator.Report.SampleFilePath.UncPath.GetFileName(), 3);

            await Task.Delay(15000, token);
            _reportModelCreator.ProgressManager
                .WriteMessage(Strings.ReceivingAiModelProgressMessage,
                    _reportModelCreator.Report.SampleFilePath.UncPath.GetFileName(), 4);

            await Task.Delay(15000, token);
            _reportModelCreator.ProgressManager
                .WriteMessage(Strings.ProcessingAiModelProgressMessage,
                    _reportModelCreator.Report.SampleFilePath.UncPath.GetFileName(), 5);
        }
        catch (OperationCanceledException)
        {
            // ignored
        }
    }

    private async Task<List<AutoLayoutRegionModel>> GetDataFromApi(CancellationToken cancellationToken = default)
    {
        var fieldNames = string.Empty;
        fieldNames = GetFieldNames(fieldNames, _reportModelCreator.Layout);

        var text = _reportModelCreator.Lines.Aggregate("",
            (current, line) => $"{current}{line.LineIndex}  {line.Text}\n");

        var documentTemplateDetectorContext = new DocumentTemplateDetectorContext
        {
            SourceFileName = _reportModelCreator.Report.SampleFilePath.UncPath.GetFileNameWithoutExtension(),
            UseCache = _reportModelCreator.Orchestrator.Options.UseCache,
            FieldNames = fieldNames,
            DocumentText = text,
            DocumentLayoutJson = LayoutConverterToJson.GetLayoutJson(_reportModelCreator.Layout)
        };

        var request =
            JaldaLinContext.Client.Servers.CurrentAsync.DetectRmTemplateUsingAI(documentTemplateDetectorContext);
        // The request is polled every 500 ms rather than awaited directly, so the token can end
        // the wait. On cancel, Task.Delay or ThrowIfCancellationRequested throws out of this
        // method before the response is read or saved.
        while (!request.IsCompleted)
        {
            await Task.Delay(500, cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();
        }

        var response = await request;
        // The file path is keyed on the sample file name with its extension, while SourceFileName
        // above drops the extension.
        _reportModelCreator.Orchestrator.DirectoryManager
            .SerializeAndSaveObjectToJsonFile(response,
                _reportModelCreator.Orchestrator.DirectoryManager
                    .GetJsonFilePath(_reportModelCreator.Report.SampleFilePath.UncPath.GetFileName()));
        return response;
    }

    /// <summary>
    /// Builds a comma-separated list depth-first: the layout's own fields, then its referenced
    /// layouts, then its children. Example: root fields A and B with one referenced layout holding
    /// C gives "A, B, C".
    /// </summary>
    private string GetFieldNames(
        string fieldNames,
        BaseLayout layout)
    {
        // Add a comma before adding the field names of current layout 
        if (!string.IsNullOrEmpty(fieldNames))
        {
            fieldNames += ", ";
        }

        var fieldNamesCsv = string.Join(", ", layout.Fields.ToArray().Select(item => item.Name));

        if (!string.IsNullOrEmpty(fieldNamesCsv))
        {
            fieldNames = fieldNames + fieldNamesCsv;
        }

        // Iterate through each referenced layout
        foreach (BaseLayout childLayout in layout.Referenced)
        {
            fieldNames = GetFieldNames(fieldNames, childLayout);
        }

        // Iterate through each child layout
        foreach (BaseLayout childLayout in layout.Children)
        {
            fieldNames = GetFieldNames(fieldNames, childLayout);
        }

        return fieldNames;
    }

    private List<AutoLayoutRegionModel> GetDataFromJson()
    {
        // Reads the file that GetDataFromApi saves for the same sample file name.
        var fileName = _reportModelCreator.Report.SampleFilePath.UncPath.GetFileName();
        var filePath = _reportModelCreator.Orchestrator.DirectoryManager.GetJsonFilePath(fileName);
        return JsonReader<List<AutoLayoutRegionModel>>.ParseJson(filePath);
    }
}
