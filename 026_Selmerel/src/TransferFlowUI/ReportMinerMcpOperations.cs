/*
 * Exposes report-mining operations as MCP tools that act on the ReportMiner document currently
 * selected in the IDE. Each public tool forwards its arguments to one of three services built in
 * the constructor. Each call goes through Execute, so the result or exception message comes back
 * in an McpToolResponse. The internal helpers find the active document window, its layout viewer
 * and its report. They also walk the region tree to describe regions or list their paths, and
 * build validation errors that carry the available region paths. The services are handed this
 * instance when they are built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.TransferControls;
using Selmerel.TransferControls.TextReport;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI;

/// <summary>
/// MCP operations for Report Miner functionality.
/// </summary>
public class ReportMinerMcpOperations : McpServiceBase, IReportMinerMcpOperations
{
    public override string Category => "ReportMiner";
    public override string ServiceName => "RegionOperations";
    public Guid ClientId { get; set; }

    private readonly ReportModelService _reportModelService;
    private readonly FieldService _fieldService;
    private readonly RegionService _regionService;




    /// <summary>
    /// The three services are created once per instance and all receive this object; the field
    /// service also gets its own FieldPositionService, and the region service is handed the field
    /// service again on each region creation call.
    /// </summary>
    public ReportMinerMcpOperations()
    {
        _reportModelService = new ReportModelService(this);
        _fieldService = new FieldService(this, new FieldPositionService());
        _regionService = new RegionService(this);
    }

    #region Report Model Tools
    /// <summary>
    /// Every tool runs its work synchronously on the calling thread and returns an already
    /// completed task, so callers awaiting it never actually yield.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> CreateOrOpenReportModel(string path = null, bool create = false)
        => Task.FromResult(Execute(() => _reportModelService.CreateOrOpenReportModel(path, create)));

    [McpTool(true, true)]
    public Task<McpToolResponse> GetDocumentText(int? numberOfLines = null)
        => Task.FromResult(Execute(() => _reportModelService.GetDocumentText(numberOfLines)));

    [McpTool(true, true)]
    public Task<McpToolResponse> GetSelectedText()
        => Task.FromResult(Execute(() => _reportModelService.GetSelectedText()));

    [McpTool(true, true)]
    public Task<McpToolResponse> SaveReportModel(string reportModelPath = null)
        => Task.FromResult(Execute(() => _reportModelService.SaveReportModel(reportModelPath)));


    [McpTool(true, true)]
    public Task<McpToolResponse> PreviewData()
        => Task.FromResult(Execute(() => _reportModelService.PreviewData()));


    [McpTool(true, true)]
    public Task<McpToolResponse> GetReportModelInfo()
        => Task.FromResult(Execute(() => _reportModelService.GetCurrentReportModelState()));

    [McpTool(true, true)]
    public Task<McpToolResponse> EditReportOptions(ReportOptionsDescriptor options)
        => Task.FromResult(Execute(() => _reportModelService.EditReportOptions(options)));

    [McpTool(true, true)]
    public Task<McpToolResponse> RunAutoGenerateLayout()
        => Task.FromResult(Execute(() => _reportModelService.RunAutoGenerateLayout()));

    [McpTool(true, true)]
    public Task<McpToolResponse> ExportReportModel(string filePath, string exportFormat)
        => Task.FromResult(Execute(() => _reportModelService.ExportReportModel(filePath, exportFormat)));



    #endregion

    #region Region Tools
    /// <summary>
    /// Key-value regions are added as non-collections (false) with a single start line and a line
    /// count covering the inclusive range; for example start 5 and end 8 give 8 - 5 + 1 = 4 lines.
    /// The descriptor is read inside the lambda, so a null descriptor surfaces as an exception
    /// message in a failure response.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> CreateKeyValueRegion(CreateKeyValueRegionDescriptor keyValueRegionDescriptor, ReportFieldCreateDescriptor[] fields)
        => Task.FromResult(Execute(() =>
            _regionService.AddRegion(
                keyValueRegionDescriptor.Name,
                keyValueRegionDescriptor.ParentObjectPath,
                false,
                new[] {keyValueRegionDescriptor.StartLineNumber},
                keyValueRegionDescriptor.EndLineNumber - keyValueRegionDescriptor.StartLineNumber + 1, 
                _fieldService,
                fields)));
    
    /// <summary>
    /// When CreateAutomatically is set only RowLineNumbers is used, and Name, ParentObjectPath,
    /// RowLineCount and fields are ignored; otherwise the region is added as a collection (true)
    /// with the given row start lines and per-row line count.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> CreateTabularRegion(CreateTabularRegionDescriptor tabularRegionDescriptor, ReportFieldCreateDescriptor[] fields)
        => Task.FromResult(Execute(() => tabularRegionDescriptor.CreateAutomatically 
            ? _regionService.AutoCreateTable(tabularRegionDescriptor.RowLineNumbers) 
            : _regionService.AddRegion(
                tabularRegionDescriptor.Name, 
                tabularRegionDescriptor.ParentObjectPath, 
                true, 
                tabularRegionDescriptor.RowLineNumbers,
                tabularRegionDescriptor.RowLineCount,
                _fieldService,
                fields)));
    
    [McpTool(true, true)]
    public Task<McpToolResponse> RemoveRegion(string[] regionPaths)
        => Task.FromResult(Execute(() => _regionService.RemoveRegion(regionPaths)));

    [McpTool(true, true)]
    public Task<McpToolResponse> EditRegion(string regionObjectPath, RegionEditOperationDescriptor editOperation)
        => Task.FromResult(Execute(() => _regionService.EditRegion(regionObjectPath, editOperation)));

    [McpTool(true, true)]
    public Task<McpToolResponse> UpdateRegionPattern(string regionObjectPath,
        int[] positiveStartLines, int[] negativeStartLines = null, int patternIndex = 0, string patternText = null)
        => Task.FromResult(Execute(() => _regionService.UpdateRegionPattern(regionObjectPath, positiveStartLines, negativeStartLines, patternIndex, patternText)));
    
    [McpTool(true, true)]
    public Task<McpToolResponse> GetRegionInfos(string objectPath = null)
        => Task.FromResult(Execute(() => _regionService.GetRegionInfos(objectPath)));

    [McpTool(true, true)]
    public Task<McpToolResponse> GetRegionText(string regionObjectPath, int startIndex = 1, int instanceCount = 1)
        => Task.FromResult(Execute(() => _regionService.GetRegionContent(regionObjectPath, startIndex, instanceCount)));

    #endregion

    #region Field Tools

    [McpTool(true, true)]
    public Task<McpToolResponse> CreateFields(ReportFieldCreateDescriptor[] fields, string regionObjectPath)
        => Task.FromResult(Execute(() => _fieldService.CreateFields(fields, regionObjectPath)));

    [McpTool(true, true)]
    public Task<McpToolResponse> EditField(string fieldName, string regionObjectPath, FieldEditOperationDescriptor editOperation)
        => Task.FromResult(Execute(() => _fieldService.EditField(fieldName, regionObjectPath, editOperation)));

    [McpTool(true, true)]
    public Task<McpToolResponse> RemoveField(string[] fieldNames, string regionObjectPath)
        => Task.FromResult(Execute(() => _fieldService.RemoveField(fieldNames, regionObjectPath)));
    
    [McpTool(true, true)]
    public Task<McpToolResponse> GetFieldInfos(string regionObjectPath, string fieldName = null)
        => Task.FromResult(Execute(() => _fieldService.GetFieldInfos(regionObjectPath, fieldName)));
    #endregion

    /// <summary>
    /// Any exception thrown by the action, including the InvalidOperationExceptions raised by the
    /// helpers below when no ReportMiner document is open, is caught and only its Message is
    /// returned with Success false; the exception type and stack trace are dropped. On success the
    /// action's return value, even null, becomes Result.
    /// </summary>
    private McpToolResponse Execute(Func<object> action)
    {
        try
        {
            var result = action();
            return new McpToolResponse { Success = true, Result = result };
        }
        catch (Exception e)
        {
            return new McpToolResponse { Success = false, ErrorMessage = e.Message };
        }
    }

    /// <summary>
    /// Linear scan of this layout's own fields with case-sensitive string equality; nested regions
    /// are not searched, the first match wins when names repeat, and null is returned when nothing
    /// matches.
    /// </summary>
    internal ReportLayoutField FindField(ReportLayout current, string name)
    {
        foreach (ReportLayoutField field in current.Fields)
        {
            if (field.Name == name)
            {
                return field;
            }
        }

        return null;
    }

    /// <summary>
    /// Builds a descriptor tree mirroring the layout: referenced layouts become
    /// NestedKeyValueRegions and children become NestedTabularRegions, each filled by recursion.
    /// Path is computed relative to the current report's root layout, and when no path is found
    /// both Path and ParentPath are null. Each pattern is cast to LinePattern, so any other pattern
    /// type throws InvalidCastException.
    /// </summary>
    internal ReportRegionDescriptor GetAllRegionsRecursive(ReportLayout current)
    {
        var path = Selmerel.Core.ObjectPath.GetPathForObject(GetCurrentReport().ReportLayout, current);
        var region = new ReportRegionDescriptor
        {
            Name = current.Name,
            RegionEndType = current.EndType,
            LineCount = current.LineCount,
            IsCollection = current.IsCollection(),
            Path = path?.ToString(),
            ParentPath = path?.GetParentPath()?.ToString(),
            Fields = current.Fields.Cast<ReportLayoutField>().Select(field => new ReportFieldDescriptor
            {
                Name = field.Name,
                DataType = field.DataType,
                PositionType = field.PositionType,
                PrecedingString = field.PrecedingString,
                Length = field.Length,
                Height = field.LineCount,
                StartLine = field.StartLine,
                StartColumn = field.StartColumn,
            }).ToArray(),
            Patterns = current.Patterns.Select(pattern => ((LinePattern)pattern).PatternText).ToArray(),
            NestedKeyValueRegions = new ReportRegionDescriptor[current.Referenced.Count],
            NestedTabularRegions = new ReportRegionDescriptor[current.Children.Count]
        };
        // The nested arrays were sized to the same counts above, so slot i holds the descriptor of
        // the i-th referenced or child layout in order.
        for (int i = 0; i < current.Referenced.Count; i++)
        {
            region.NestedKeyValueRegions[i] = GetAllRegionsRecursive((ReportLayout)current.Referenced[i]);
        }
        
        for (int i = 0; i < current.Children.Count; i++)
        {
            region.NestedTabularRegions[i] = GetAllRegionsRecursive((ReportLayout)current.Children[i]);
        }

        return region;
    }

    /// <summary>
    /// Collects paths depth-first: the layout's own path, then every path under its children, then
    /// every path under its referenced layouts. The root layout and layouts without a resolvable
    /// path are left out, but their descendants are still visited.
    /// </summary>
    internal string[] GetAllRegionPathsRecursive(ReportLayout current)
    {
        var paths = new List<string>();
        var path = Selmerel.Core.ObjectPath.GetPathForObject(GetCurrentReport().ReportLayout, current);
        if (path != null && current != GetCurrentReport().ReportLayout)
        {
            paths.Add(path.ToString());
        }

        foreach (ReportLayout child in current.Children)
        {
            paths.AddRange(GetAllRegionPathsRecursive(child));
        }

        foreach (ReportLayout referenced in current.Referenced)
        {
            paths.AddRange(GetAllRegionPathsRecursive(referenced));
        }
        
        return paths.ToArray();
    }

    internal DocumentWindowReportMiningWPF GetCurrentDocumentWindow()
    {
        // Only the IDE's selected document is checked; if it is null or another document type the
        // pattern fails and this throws, so callers never receive null.
        if (IdeManager.Instance.SelectedDocument is not DocumentWindowReportMiningWPF document)
        {
            throw new InvalidOperationException("No ReportMiner document is currently open.");
        }
        
        return document;

    }

    internal ReportLayoutViewerWPF GetUdLayoutViewer()
    {
        // Throws both when udLayoutViewer is null and when it is not a ReportLayoutViewerWPF.
        if (GetCurrentDocumentWindow()?.udLayoutViewer is not ReportLayoutViewerWPF viewer)
        {
            throw new InvalidOperationException("UdLayoutViewer is not available.");
        }
        return viewer;
    }

    internal UdDocument GetCurrentReport()
    {
        var document = GetCurrentDocumentWindow();
        // A window without a loaded TextReport makes every report-dependent helper fail here with
        // a message instead of a null dereference later.
        if (document.TextReport == null)
        {
            throw new InvalidOperationException("Report is not available.");
        }
        return document.TextReport;
    }

    /// <summary>
    /// Only the first range from GetLayoutRanges is used, so a region matched several times yields
    /// the lines of its first instance only. Lines come from viewer.Lines whose LineIndex lies
    /// between the range's start and end lines inclusive; a range from 10 to 12 gives three lines.
    /// A null or empty range set throws.
    /// </summary>
    internal ReportLine[] GetRegionLines(ReportLayoutViewerWPF viewer, UdDocument report, ReportLayout region)
    {
        var layoutRanges = report.GetLayoutRanges(region, viewer.ReportViewer.Lines, true);
        if (layoutRanges == null || !layoutRanges.Any())
        {
            throw new InvalidOperationException($"No content found for region '{region.Name}'. The region may not match any content in the document.");
        }
        var firstRange = layoutRanges.First();
        
        return viewer?.Lines.Where(line => 
                line.LineIndex >= firstRange.Start.Line &&
                line.LineIndex <= firstRange.End.Line)
            .ToArray();
    }

    /// <summary>
    /// The check is only on the text: the path must be non-blank and start with "Record"
    /// (case-sensitive), and whether the region exists is not tested here. GetCurrentReport runs
    /// first, so with no open report this throws before the path is looked at. Both error responses
    /// list every current region path.
    /// </summary>
    internal RmAgentServiceResponse ValidateRegionPath(string regionPath)
    {
        var report = GetCurrentReport();
        if (string.IsNullOrWhiteSpace(regionPath))
        {
            return RmAgentServiceResponse.Error("VALIDATION_ERROR", 
                $"Region path is required, please check the available region paths.",
                new { availableRegions = GetAllRegionPathsRecursive(report.ReportLayout) });
        }
        
        if (!regionPath.StartsWith("Record"))
        {
            return RmAgentServiceResponse.Error("INVALID_REGION_PATH",
                $"Region path is Invalid, please check all available region paths.",
                new { availableRegions = GetAllRegionPathsRecursive(report.ReportLayout) });
        }

        return RmAgentServiceResponse.Success();
    }

    /// <summary>
    /// Only builds the REGION_NOT_FOUND response with the current region paths; it performs no
    /// lookup itself.
    /// </summary>
    internal RmAgentServiceResponse RegionNotFound(string regionPath)
    {
        var report = GetCurrentReport();
        return RmAgentServiceResponse.Error("REGION_NOT_FOUND",
            $"Region '{regionPath}' not found, please check the available region paths.",
            new { availableRegions = GetAllRegionPathsRecursive(report.ReportLayout) });
    }

    /// <summary>
    /// Accepts one or more ASCII letters, digits or underscores and nothing else; "Total_1" passes
    /// while "Total-1" or "Total 1" fails. Blank names are reported as required before the pattern
    /// is tried. The Regex object is built anew on every call.
    /// </summary>
    internal RmAgentServiceResponse ValidateName(string name, string nameType)
    {
        var regex = new Regex(@"^[a-zA-Z0-9_]+$", RegexOptions.Compiled);
        
        if (string.IsNullOrWhiteSpace(name))
            return RmAgentServiceResponse.Error("VALIDATION_ERROR", $"{nameType} is required.");

        if (!regex.IsMatch(name))
            return RmAgentServiceResponse.Error("VALIDATION_ERROR", $"{nameType} must contain only alphanumeric characters and underscores.");

        return RmAgentServiceResponse.Success();
    }

}
