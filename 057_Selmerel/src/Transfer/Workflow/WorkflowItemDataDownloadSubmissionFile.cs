/*
 * Describes a built-in workflow item that downloads a submission file, holding connection
 * settings, a target file path and a submission id, plus the inbound and outbound shapes used for
 * mapping. ApplyInboundMapValues copies mapped values onto the item's properties by finding
 * property names inside each mapped path, and CreateTaskProcessor hands the item to a
 * DownloadSubmissionFileProcessor. After the task runs, CreateOutput reads the destination path
 * from file monitoring info into the outbound object.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using NJsonSchema;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;




namespace Selmerel.Transfer.Workflow;

[FlowTemplateName("DownloadSubmissionFile")]
public class WorkflowItemDataDownloadSubmissionFile : WorkflowItemDataBuiltIn,IFlowItemDataDownloadSubmissionFile, IWorkflowTaskWithInboundMap
{
    public WorkflowItemDataDownloadSubmissionFile()
    {
        InboundType = typeof(WorkflowItemDataDownloadSubmissionFileInbound);
        OutboundType = typeof(WorkflowItemDataDownloadSubmissionFileOutbound);
    }

    public string DisplayText => this.ToString();

    [Required]
    [Parameterize(parameterOrder: 16)]
    public string ApiUrl { get; set; }
    [Required]
    [Parameterize(parameterOrder: 18)]
    public string UserName { get; set; }
    [Required]
    [Parameterize(parameterOrder: 20)]
    public string Password { get; set; }
    
    [Required]
    [Parameterize(parameterOrder: 22)]
    public string FilePath { get; set; }
    
    [Required]
    [Parameterize(parameterOrder: 24)]
    public int? SubmissionId { get; set; }
    
    /// <summary>
    /// Paths are matched by substring rather than exact name, and the first matching branch wins:
    /// SubmissionId is tested against the last node name, the rest against the whole path text in
    /// the order ApiUrl, UserName, Password, FilePath. Paths that match none are ignored.
    /// </summary>
    public override void ApplyInboundMapValues(object mappedValue, ObjectPathDictionary<object> inboundMappedValues, IFlowRuntimeContext context = null)
    {

        foreach (var path in inboundMappedValues.Keys)
        {
            if (path.LastNode.Name.Contains(nameof(SubmissionId)))
            {
                // The value must be a boxed int; anything else, including null, makes .Value throw
                // InvalidOperationException. For 42 the string round trip yields 42 again.
                var submissionId = (inboundMappedValues[path] as int?)!.Value.ToString();
                SubmissionId = Convert.ToInt32(submissionId);
                continue;
            }
            if (path.ToString().Contains(nameof(ApiUrl)))
            {
                // The string properties use as, so a non-string value sets the property to null
                // instead of throwing.
                var apiUrl = inboundMappedValues[path] as string;
                ApiUrl = apiUrl;
                continue;
            }
            if (path.ToString().Contains(nameof(UserName)))
            {
                var userName = inboundMappedValues[path] as string;
                UserName = userName;
                continue;
            }
            if (path.ToString().Contains(nameof(Password)))
            {
                var password = inboundMappedValues[path] as string;
                Password = password;
                continue;
            }
            if (path.ToString().Contains(nameof(FilePath)))
            {
                var filePath = inboundMappedValues[path] as string;
                FilePath = filePath;
                continue;
            }
        }
    }

    /// <summary>
    /// Used by DisplayText: SubmissionId 42 and FilePath out/a.xml give "42;out/a.xml", and a null
    /// id gives ";out/a.xml".
    /// </summary>
    public override string ToString()
    {
        return $"{SubmissionId};{FilePath}";
    }

    public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
    {
        return new DownloadSubmissionFileProcessor(context, this);
    }

    public override object CreateOutput(ITaskMonitoringInfo info)
    {
        return new WorkflowItemDataDownloadSubmissionFileOutbound(info);
    }
}

/// <summary>
/// Mirrors the five mapped settings; unlike the item, SubmissionId here is a non-nullable int.
/// </summary>
public class WorkflowItemDataDownloadSubmissionFileInbound
{
    public string ApiUrl { get; set; }
    public string UserName { get; set; }
    public string Password { get; set; }
    public string FilePath { get; set; }
    public int SubmissionId { get; set; }
}

public class WorkflowItemDataDownloadSubmissionFileOutbound : WorkflowOutboundBase
{
    public WorkflowItemDataDownloadSubmissionFileOutbound()
    {
    }

    public WorkflowItemDataDownloadSubmissionFileOutbound(ITaskMonitoringInfo info) : base(info)
    {
        // Only FileTaskMonitoringInfo carries a destination path; with any other info
        // ProcessedLocalPath stays null.
        if (info is FileTaskMonitoringInfo downloadSubmissionFileInformation)
        {
            ProcessedLocalPath = downloadSubmissionFileInformation.DestinationPath;
        }
    }

    public string ProcessedLocalPath { get; set; }
}
