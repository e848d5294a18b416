/*
 * Adds, removes, edits and re-patterns regions in the current report layout, and reads back region
 * details and the text each region instance matches. Each operation fetches the current report and
 * layout viewer from the shared _operations object on every call. Most public entry points
 * validate their input, stop at the first failing step, and catch exceptions into an
 * RmAgentServiceResponse whose error code is the exception type name. AddRegion runs, in order:
 * parameter validation, parent resolution, a duplicate-name check, pattern derivation, region
 * creation, insertion, field creation through the supplied FieldService, and a read-back of region
 * info and content. Line numbers that callers pass in are one-based.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Selmerel.TransferControls.TextReport;
using System.Text;

namespace Selmerel.TransferFlowUI;

public class RegionService
{
  /// <summary>
  /// Gives access to the current report, the layout viewer, name and path validation, and the
  /// shared not-found response. Nothing from it is cached here, so each call sees whatever report
  /// is current at that moment.
  /// </summary>
  private readonly ReportMinerMcpOperations _operations;

  public RegionService(
    ReportMinerMcpOperations operations)
  {
    _operations = operations;
  }

  /// <summary>
  /// Each validation step returns its own failure response unchanged, so the caller sees the first
  /// error. expectedStartLines serves twice: as one-based sample lines for pattern generation, and
  /// through its length as the number of instances to read back. The field creation result is
  /// embedded in the success payload rather than checked.
  /// </summary>
  public RmAgentServiceResponse AddRegion(
    string regionName,
    string parentPath,
    bool isCollection,
    int[] expectedStartLines,
    int lineCount,
    FieldService _fieldService,
    ReportFieldCreateDescriptor[] fields)
  {
    try
    {
      var viewer = _operations.GetUdLayoutViewer();
      var report = _operations.GetCurrentReport();
      var validationResult = ValidateCreateRegionParams(regionName, lineCount);
      if (!validationResult.IsSuccess)
        return validationResult;
      var parentResult = DetermineParentRegion(report, parentPath, isCollection);
      if (!parentResult.IsSuccess)
        return parentResult;
      // The cast holds because DetermineParentRegion puts the chosen layout in Data whenever it
      // succeeds.
      var parent = (ReportLayout)parentResult.Data;
      var uniqueNameResult = ValidateUniqueRegionWithInParent(regionName, parent, isCollection);
      if (!uniqueNameResult.IsSuccess)
        return uniqueNameResult;
      // Throws if no pattern can be built from the sample lines; the catch below turns that into
      // an error response naming the region.
      var pattern = GetPatternText(report, [.. viewer.Lines], expectedStartLines);
      var region = CreateNewRegion(viewer, report, regionName, pattern, lineCount);
      report.AddRegion(parent, region, !isCollection);
      var successMessage = $"Region '{region.Name}' added successfully to parent '{parent.Name}'.";
      // The path is computed after insertion, from the root layout down to the new region. If it
      // comes back null, GetRegionInfos falls back to the root layout and GetRegionContent returns
      // not-found.
      var regionPath = ObjectPath.GetPathForObject(report.ReportLayout, region)?.ToString();
      var fieldCreationResult = _fieldService.CreateFields(fields, regionPath);

      // With three expected start lines, for example, the content of instances 1 to 3 is
      // requested; fewer are returned if the pattern matches fewer.
      return RmAgentServiceResponse.Success(successMessage,
        new
        {
          message = successMessage,
          fieldCreationResult,
          regionInfo = GetRegionInfos(regionPath),
          regionContents = GetRegionContent(regionPath, 1, expectedStartLines.Length)
        });
    }
    catch (Exception ex)
    {
      return RmAgentServiceResponse.Error(ex.GetType()?.Name,
        $"Failed to add region '{regionName}': {ex.Message}");
    }
  }

  /// <summary>
  /// The name is checked first through the shared validator, so a bad name is reported even when
  /// lineCount is also invalid. A lineCount of 0 or any negative value is rejected.
  /// </summary>
  public RmAgentServiceResponse ValidateCreateRegionParams(
    string regionName,
    int lineCount)
  {
    var nameValidation = _operations.ValidateName(regionName, "Region Name");
    if (!nameValidation.IsSuccess)
      return nameValidation;
    if (lineCount < 1)
    {
      return RmAgentServiceResponse.Error("VALIDATION_ERROR",
        "Line count must be > 0.");
    }

    return RmAgentServiceResponse.Success();
  }

  /// <summary>
  /// Collection regions are compared against the parent's Children and non-collection regions
  /// against its Referenced list, so the same name may exist once in each list. The comparison uses
  /// ==, which is ordinal and case-sensitive: "Header" and "header" do not clash.
  /// </summary>
  public RmAgentServiceResponse ValidateUniqueRegionWithInParent(
    string regionName,
    ReportLayout parent,
    bool isCollection)
  {
    var childLayouts = isCollection ? parent.Children : parent.Referenced;

    if (childLayouts.Any(layout => layout.Name == regionName))
    {
      var layoutType = isCollection ? "Tabular" : "Non-Tabular";
      return RmAgentServiceResponse.Error("DUPLICATE_REGION",
        $"A {layoutType} region named '{regionName}' already exists. " +
        $"If you intended to update it, please edit the existing region. " +
        $"Otherwise, remove the existing region before adding a new one.");
    }

    return RmAgentServiceResponse.Success();
  }

  private LinePattern GetPatternText(
    UdDocument report,
    ReportLine[] lines,
    int[] positiveStartLines = null,
    int[] negativeStartLines = null,
    string? patternText = null)
  {
    if (!string.IsNullOrWhiteSpace(patternText))
    {
      return new LinePattern { PatternText = patternText, IsRegEx = true };
    }

    // The one-based line numbers are converted to zero-based indexes into the lines array here.
    var pLines = positiveStartLines?.Where(line => line > 0 && line <= lines.Length)
                                    .Select(line => lines[line - 1])
                                    .ToArray() ?? [];

    var nLines = negativeStartLines?.Where(line => line > 0 && line <= lines.Length)
                                    .Select(line => lines[line - 1])
                                    .ToArray() ?? [];
    patternText = report.CreateRegionPattern(pLines, nLines);

    if (!string.IsNullOrWhiteSpace(patternText))
    {
      return new LinePattern
      {
        PatternText = patternText,
        IsRegEx = false
      };
    }

    // Reached when generation yields blank text, including when every sample line was filtered
    // out.
    throw new Exception("Unable to find a pattern with provided lines");
  }

  /// <summary>
  /// The region is always created as a KeyValue region. Its stored name comes from GetUniqueName on
  /// the current layout's metadata rather than directly from regionName, which is why AddRegion
  /// reports region.Name in its message.
  /// </summary>
  private ReportLayout CreateNewRegion(
    ReportLayoutViewerWPF viewer,
    UdDocument report,
    string regionName,
    LinePattern pattern,
    int lineCount)
  {
    var region = viewer.CreateRegion(RegionType.KeyValue);
    region.Name = report.CurrentLayout.Meta.GetUniqueName(regionName);
    region.Pattern = pattern;
    region.LineCount = lineCount;

    return region;
  }

  /// <summary>
  /// A path that GetLayout cannot resolve falls back to the root layout, as does a path naming the
  /// root itself. The root is then replaced by the data layout when one exists. Without a data
  /// layout, collection regions are refused at the root, while non-collection regions attach to the
  /// root directly.
  /// </summary>
  private RmAgentServiceResponse DetermineParentRegion(
    UdDocument report,
    string parentPath,
    bool isCollection)
  {
    try
    {
      var parent = report.GetLayout(parentPath) ?? report.ReportLayout;

      if (parent == report.ReportLayout)
      {
        if (report.HasDataLayout)
        {
          parent = report.DataLayout;
        }
        else if (isCollection)
        {
          return RmAgentServiceResponse.Error("INVALID_PARENT_LAYOUT",
          "Tabular regions cannot be added directly to the root layout. First create any Key-Value region in the area above this tabular region.");
        }
      }

      return RmAgentServiceResponse.Success(null, parent);
    }
    catch (Exception ex)
    {
      return RmAgentServiceResponse.Error(ex.GetType()?.Name,
        $"Failed to determine parent region: {ex.Message}");
    }
  }

  /// <summary>
  /// Selects the editor lines from the first to the last element of expectedStartLines, in array
  /// order rather than by minimum and maximum, then runs the viewer's auto-create. The reported
  /// path is that of the report's CurrentLayout after the run. An empty array yields start 1 and
  /// end 0, so indexing line -1 throws, and the catch returns an error.
  /// </summary>
  public RmAgentServiceResponse AutoCreateTable(int[] expectedStartLines)
  {
    try
    {
      var viewer = _operations.GetUdLayoutViewer();
      SelectLines(viewer.ReportViewer.Editor,
        expectedStartLines.FirstOrDefault(),
        expectedStartLines.LastOrDefault());
      viewer.RunAutoCreateTable();
      var regionPath = ObjectPath.GetPathForObject(viewer.Report.ReportLayout, viewer.Report.CurrentLayout)
        ?.ToString();
      var response = GetRegionInfos(regionPath);

      return RmAgentServiceResponse.Success(
        "Table auto-creation completed successfully",
        new { response });
    }
    catch (Exception ex)
    {
      return RmAgentServiceResponse.Error(ex.GetType()?.Name, ex.Message);
    }
  }

  public void SelectLines(QuaneniaSoftware.Windows.Controls.SyntaxEditor.SyntaxEditor editor, int startLineOneBased, int endLineOneBased)
  {
    var snapshot = editor.Document.CurrentSnapshot;

    startLineOneBased = Math.Max(1, startLineOneBased);
    endLineOneBased = Math.Min(snapshot.Lines.Count, endLineOneBased);

    var startPos = snapshot.Lines[startLineOneBased - 1].SnapshotRange.StartPosition;
    var endPos = snapshot.Lines[endLineOneBased - 1].SnapshotRange.EndPosition;

    editor.ActiveView.Selection.SelectRange(startPos, endPos);
  }

  /// <summary>
  /// Each path is removed independently, so a failing path does not stop the rest. An empty or null
  /// list returns every available region path to help the caller choose.
  /// </summary>
  public RmAgentServiceResponse RemoveRegion(string[] regionPaths)
  {
    UdDocument report;

    try
    {
      report = _operations.GetCurrentReport();

      if (regionPaths == null || regionPaths.Length == 0)
      {
        return RmAgentServiceResponse.Error("VALIDATION_ERROR",
         "At least one region path is required, please check the available region paths.",
         new { AvailableRegionPaths = _operations.GetAllRegionPathsRecursive(report.ReportLayout) });
      }

      // ToList runs all removals immediately, before the summary counts the results.
      var results = regionPaths.Select(path => TryRemoveRegion(path, report)).ToList();
      var summary = GenerateSummary(regionPaths.Length, results);
      return RmAgentServiceResponse.Success("Region removal completed", summary);
    }
    catch (Exception ex)
    {
      return RmAgentServiceResponse.Error(ex.GetType()?.Name, ex.Message);
    }
  }

  /// <summary>
  /// Steps run in order: path syntax, lookup, refusal of the root layout, then deletion. Any
  /// exception is reported against the specific path so that it fits into the summary.
  /// </summary>
  private RmAgentServiceResponse TryRemoveRegion(string path, UdDocument report)
  {
    try
    {
      var validation = ValidateRegionPath(path);

      if (!validation.IsSuccess)
        return validation;

      var region = report.GetLayout(path);

      if (region == null)
        return _operations.RegionNotFound(path);

      if (region == report.ReportLayout)
      {
        return RmAgentServiceResponse.Error("INVALID_OPERATION",
          "Cannot remove the root layout region. This is the main document region and cannot be deleted.",
          new { AvailableRegionPaths = _operations.GetAllRegionPathsRecursive(report.ReportLayout) });
      }

      report.DeleteRegion(region);

      return RmAgentServiceResponse.Success($"Region '{path}' removed successfully.",
        new { Path = path });
    }
    catch (Exception ex)
    {
      return RmAgentServiceResponse.Error(ex.GetType()?.Name,
        $"Error removing region '{path}': {ex.Message}");
    }
  }

  public RmAgentServiceResponse ValidateRegionPath(string regionPath)
  {
    return _operations.ValidateRegionPath(regionPath);
  }

  /// <summary>
  /// TotalRegions is the number of paths requested. With 3 paths where one is not found, the
  /// summary shows 2 successes and 1 failure, and every individual response is listed.
  /// </summary>
  private object GenerateSummary(int totalRegions, List<RmAgentServiceResponse> results)
  {
    int successCount = results.Count(r => r.IsSuccess);
    int failureCount = results.Count(r => !r.IsSuccess);

    return new
    {
      TotalRegions = totalRegions,
      SuccessCount = successCount,
      FailureCount = failureCount,
      Results = results.ToArray()
    };
  }

  /// <summary>
  /// Checks run in order: path syntax, a missing operation, lookup, then refusal of the root
  /// layout, before dispatching on OperationType. Each branch reads its value with .Value, so a
  /// missing value throws InvalidOperationException, and the catch reports it under that type name.
  /// </summary>
  public RmAgentServiceResponse EditRegion(string regionPath, RegionEditOperationDescriptor editOperation)
  {
    try
    {
      var validation = ValidateRegionPath(regionPath);
      if (!validation.IsSuccess)
        return validation;

      if (editOperation == null)
      {
        return RmAgentServiceResponse.Error("MISSING_OPERATION",
          "Edit operation is required. Please provide the operation details.",
          new { AvailableOperations = Enum.GetNames(typeof(RegionEditOperationType)) });
      }

      var report = _operations.GetCurrentReport();

      var region = report.GetLayout(regionPath);
      if (region == null)
        return _operations.RegionNotFound(regionPath);

      if (region == report.ReportLayout)
      {
        return RmAgentServiceResponse.Error("INVALID_OPERATION",
          "Cannot edit the root layout region. This is the main document region and has limited editing capabilities.");
      }

      // The target becomes the report's current layout before dispatch and stays current
      // afterwards, even when the edit fails.
      report.CurrentLayout = region;

      return editOperation.OperationType switch
      {
        RegionEditOperationType.Rename => RenameRegion(report, region, editOperation.NewName, regionPath),
        RegionEditOperationType.ChangeLineCount => UpdateRegionLineCount(report, region, editOperation.LineCount.Value, regionPath),
        RegionEditOperationType.ChangeEndType => UpdateRegionEndType(report, region, editOperation.EndType.Value, regionPath),
        RegionEditOperationType.ChangeCollectionType => UpdateRegionCollectionType(report, region, editOperation.IsCollection.Value, regionPath),
        _ => RmAgentServiceResponse.Error("UNSUPPORTED_OPERATION",
            $"Unsupported operation type: {editOperation.OperationType}",
            new { AvailableOperations = Enum.GetNames(typeof(RegionEditOperationType)) })
      };
    }
    catch (Exception ex)
    {
      return RmAgentServiceResponse.Error(ex.GetType()?.Name, ex.Message);
    }
  }

  /// <summary>
  /// A blank new name is rejected before anything changes. The ObjectPath is built from the
  /// region's path within the root layout together with its current name and handed to RenameItem.
  /// OldPath in the result is the caller's path as given.
  /// </summary>
  private RmAgentServiceResponse RenameRegion(UdDocument report, ReportLayout region, string newName, string regionPath)
  {
    try
    {
      if (string.IsNullOrWhiteSpace(newName))
      {
        return RmAgentServiceResponse.Error("MISSING_NEW_NAME",
          "New name is required for rename operation.");
      }

      ObjectPath path = new ObjectPath(ObjectPath.GetPathForObject(report.ReportLayout, region), region.Name);
      report.RenameItem(path, newName);
      return RmAgentServiceResponse.Success(
        $"Region '{regionPath}' renamed to '{newName}' successfully.",
        new { OldPath = regionPath, NewName = newName });
    }
    catch (Exception ex)
    {
      return RmAgentServiceResponse.Error(ex.GetType()?.Name,
        $"Failed to rename region '{regionPath}': {ex.Message}");
    }
  }

  /// <summary>
  /// The region is cloned before it is mutated, so EditRegion receives both the edited region and
  /// its prior state.
  /// </summary>
  private RmAgentServiceResponse UpdateRegionLineCount(UdDocument report, ReportLayout region, int newLineCount, string regionPath)
  {
    try
    {
      var oldLayout = region.CloneWithXmlSerialization(false);
      region.LineCount = newLineCount;
      report.EditRegion(region, oldLayout, false);

      return RmAgentServiceResponse.Success(
        $"Region '{regionPath}' line count updated to {newLineCount} successfully.",
        new { RegionPath = regionPath, NewLineCount = newLineCount });
    }
    catch (Exception ex)
    {
      return RmAgentServiceResponse.Error(ex.GetType()?.Name,
        $"Failed to update region '{regionPath}' line count: {ex.Message}");
    }
  }

  /// <summary>
  /// Follows the same clone, mutate, EditRegion sequence as the line-count edit, applied to
  /// EndType.
  /// </summary>
  private RmAgentServiceResponse UpdateRegionEndType(UdDocument report, ReportLayout region, RegionEndType newEndType, string regionPath)
  {
    try
    {
      var oldLayout = region.CloneWithXmlSerialization(false);
      region.EndType = newEndType;
      report.EditRegion(region, oldLayout, false);

      return RmAgentServiceResponse.Success(
        $"Region '{regionPath}' end type updated to {newEndType} successfully.",
        new { RegionPath = regionPath, NewEndType = newEndType });
    }
    catch (Exception ex)
    {
      return RmAgentServiceResponse.Error(ex.GetType()?.Name,
        $"Failed to update region '{regionPath}' end type: {ex.Message}");
    }
  }

  /// <summary>
  /// Goes through the region's key properties instead of mutating the region. The path passed to
  /// ChangeRegionKeyProperties is computed between the Meta objects, not between the layout
  /// objects.
  /// </summary>
  private RmAgentServiceResponse UpdateRegionCollectionType(UdDocument report, ReportLayout region, bool isCollection, string regionPath)
  {
    try
    {
      var properties = region.GetKeyProperties();
      properties.IsCollection = isCollection;
      var regionPath1 = ObjectPath.GetPathForObject(report.ReportLayout.Meta, region.Meta);
      report.ChangeRegionKeyProperties(properties, regionPath1.ToString());

      return RmAgentServiceResponse.Success(
        $"Region '{regionPath}' collection type updated to {(isCollection ? "Collection" : "Non-Collection")} successfully.",
        new { RegionPath = regionPath, IsCollection = isCollection });
    }
    catch (Exception ex)
    {
      return RmAgentServiceResponse.Error(ex.GetType()?.Name,
        $"Failed to update region '{regionPath}' collection type: {ex.Message}");
    }
  }

  /// <summary>
  /// patternIndex chooses which of the region's pattern lines is replaced: 1 replaces the second
  /// one. Both the pattern text list and the matching Patterns entry's IsRegEx flag are updated
  /// before ChangePattern applies the change. An index out of range throws, and the catch turns it
  /// into an error.
  /// </summary>
  public RmAgentServiceResponse UpdateRegionPattern(
    string regionPath,
    int[] positiveStartLines,
    int[] negativeStartLines = null,
    int patternIndex = 0,
    string? patternText = null)
  {
    try
    {
      var validate = ValidateRegionPath(regionPath);

      if (!validate.IsSuccess)
        return validate;

      var report = _operations.GetCurrentReport();

      var region = report.GetLayout(regionPath);

      if (region == null)
        return _operations.RegionNotFound(regionPath);

      var viewer = _operations.GetUdLayoutViewer();
      var pattern = GetPatternText(report, viewer?.Lines?.ToArray(), positiveStartLines, negativeStartLines, patternText);
      var properties = region.GetKeyProperties();
      // The pattern lines are read out, one entry is replaced, and the list is written back with
      // SetPatternLines.
      var lines = properties.GetPatternLines();
      lines[patternIndex] = pattern.PatternText;
      properties.Patterns[patternIndex].IsRegEx = pattern.IsRegEx;
      properties.SetPatternLines(lines);
      report.ChangePattern(properties, UdActionType.ChangePattern);

      return RmAgentServiceResponse.Success($"Region '{regionPath}' pattern updated successfully.", new
      {
        path = regionPath,
        patternIndex
      });
    }
    catch (Exception ex)
    {
      return RmAgentServiceResponse.Error(ex.GetType()?.Name, ex.Message);
    }
  }

  /// <summary>
  /// A blank or null path means the root layout. The payload is the recursive region information
  /// starting at the resolved layout.
  /// </summary>
  public RmAgentServiceResponse GetRegionInfos(string path)
  {
    try
    {
      var report = _operations.GetCurrentReport();
      var layout = string.IsNullOrWhiteSpace(path) ? report.ReportLayout : report.GetLayout(path);

      if (layout is null)
        return _operations.RegionNotFound(path);

      return RmAgentServiceResponse.Success(
        $"Retrieved region information for '{layout.Name}'",
        _operations.GetAllRegionsRecursive(layout)
      );
    }
    catch (Exception ex)
    {
      return RmAgentServiceResponse.Error(ex.GetType()?.Name, ex.Message);
    }
  }

  /// <summary>
  /// The reported count is the region's total field count after auto-creation, which includes any
  /// fields it already had.
  /// </summary>
  public RmAgentServiceResponse AutoCreateFields(string regionPath)
  {
    try
    {
      var validation = ValidateRegionPath(regionPath);
      if (!validation.IsSuccess)
        return validation;

      var viewer = _operations.GetUdLayoutViewer();
      var report = _operations.GetCurrentReport();
      var layout = report.GetLayout(regionPath);

      if (layout == null)
        return _operations.RegionNotFound(regionPath);

      report.AutoCreateFields(viewer.Lines, layout, false);

      return RmAgentServiceResponse.Success(
        $"Auto-created {layout.Fields.Count} fields for region '{layout.Name}'",
        new { RegionName = layout.Name, FieldCount = layout.Fields.Count }
      );
    }
    catch (Exception ex)
    {
      return RmAgentServiceResponse.Error(ex.GetType()?.Name, ex.Message);
    }
  }

  /// <summary>
  /// startingInstanceIndex is one-based. A null numberOfInstancesToRetrieve means every instance
  /// from the start index onward. A blank path and the root path both return not-found, because the
  /// root has no instance ranges here.
  /// </summary>
  public RmAgentServiceResponse GetRegionContent(string regionPath, int startingInstanceIndex = 1, int? numberOfInstancesToRetrieve = 1)
  {
    try
    {
      var viewer = _operations.GetUdLayoutViewer();
      var report = _operations.GetCurrentReport();
      var layout = string.IsNullOrWhiteSpace(regionPath) ? report.ReportLayout : report.GetLayout(regionPath);
      if (layout == null || layout == report.ReportLayout)
      {
        return _operations.RegionNotFound(regionPath);
      }

      // Get all layout ranges for this region
      var ranges = report.GetLayoutRanges(layout, viewer.ReportViewer.Lines, true)?.ToList();
      if (ranges == null || !ranges.Any())
      {
        return RmAgentServiceResponse.Error("NO_INSTANCE_FOUND", $"No instances found for this region pattern, Please update your region pattern to capture region instance(s).");
      }

      // Convert to 0-based index
      int startIndex = startingInstanceIndex - 1;
      // Index 0 becomes -1 and is rejected. With 5 ranges, a start of 2 and a count of 10, min(10,
      // 5 - 1) gives 4 instances, at indexes 1 to 4.
      if (startIndex < 0 || startIndex >= ranges.Count)
      {
        return RmAgentServiceResponse.Error("INSTANCE_INDEX_NOT_FOUND", $"Starting instance {startingInstanceIndex} not found, Please provide correct instance index. Only {ranges.Count} instances available.");
      }

      // Determine how many instances to get
      int instancesToGet = Math.Min(numberOfInstancesToRetrieve ?? ranges.Count, ranges.Count - startIndex);
      List<string> result = new List<string>();

      // Get content for the specified instances
      for (int i = 0; i < instancesToGet; i++)
      {
        int currentIndex = startIndex + i;
        var range = ranges[currentIndex];
        var content = new StringBuilder();

        // Range lines are inclusive at both ends, and the loop stops early if a range reaches past
        // the viewer's lines.
        for (int lineIndex = range.Start.Line; lineIndex <= range.End.Line && lineIndex < viewer.Lines.Length; lineIndex++)
        {
          string lineContent = viewer.Lines[lineIndex].Text;
          content.AppendLine(lineContent);
        }

        // Only trailing line breaks are trimmed; the breaks between lines inside an instance are
        // kept.
        result.Add(content.ToString().TrimEnd('\r', '\n'));
      }

      return RmAgentServiceResponse.Success($"Retrieved content for region '{layout.Name}'", result);
    }
    catch (Exception ex)
    {
      return RmAgentServiceResponse.Error(ex.GetType()?.Name, ex.Message);
    }
  }
}
