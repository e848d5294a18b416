using Selmerel.Core.AI.MCP;
namespace Selmerel.DataContracts;

/// <summary>
/// Report tools act on the currently opened report, so CreateOrOpenReportModel must run before the
/// region, field and preview calls.
/// </summary>
public interface IReportMinerMcpOperations : Selmerel.DataContracts.AI.MCP.IMcpClientService
{
    /// <summary>
    /// Creates a report if path doesn't exist in the context, otherwise opens it in ReportMiner.
    /// </summary>
    /// <param name="path">Optional full path of report.</param>
    /// <param name="create">Create a new report irrespective of the file existing or not.</param> 
    /// <returns><c>McpToolResponse</c>.</returns>
    Task<McpToolResponse> CreateOrOpenReportModel(string? path = null, bool create = false);

    /// <summary>
    /// Gets the text from the document with a specified number of lines if specified, otherwise gets all the text.
    /// </summary>
    /// <param name="numberOfLines">The number of lines to get.</param>
    /// <returns><c>McpToolResponse</c>.</returns>
    Task<McpToolResponse> GetDocumentText(int? numberOfLines = null);

    /// <summary>
    /// Gets the text which is selected from text preview.
    /// </summary>
    /// <returns><c>McpToolResponse</c>.</returns>
    Task<McpToolResponse> GetSelectedText();

    /// <summary>
    /// Saves the report either with new path if specified in param or the default one.
    /// </summary>
    /// <param name="reportModelPath">The report to save with new or default path.</param>
    /// <returns><c>McpToolResponse</c>.</returns>
    Task<McpToolResponse> SaveReportModel(string? reportModelPath = null);

    /// <summary>
    /// Previews the data for currently opened report.
    /// </summary>
    /// <returns><c>McpToolResponse</c>.</returns>
    Task<McpToolResponse> PreviewData();

    /// <summary>
    /// Gets details about the currently opened report.
    /// </summary>
    /// <returns><c>McpToolResponse</c>.</returns>
    Task<McpToolResponse> GetReportModelInfo();

    /// <summary>
    /// Edit the report options of the opened report.
    /// </summary>
    /// <param name="options">The report options to update.</param>
    /// <returns><c>McpToolResponse</c>.</returns>
    Task<McpToolResponse> EditReportOptions(ReportOptionsDescriptor options);

    /// <summary>
    /// Runs the Automap to automatically create regions in the report.
    /// </summary>
    /// <returns><c>McpToolResponse</c>.</returns>
    Task<McpToolResponse> RunAutoGenerateLayout();

    /// <summary>
    /// Exports the opened report model to the specified file.
    /// </summary>
    /// <param name="filePath">Full name of file to save to.</param>
    /// <param name="exportFormat">Format to export.</param>
    /// <returns><c>McpToolResponse</c>.</returns>
    Task<McpToolResponse> ExportReportModel(string filePath, string exportFormat);

    /// <summary>
    /// Creates a key value type region.   
    /// </summary>
    /// <param name="keyValueRegionDescriptor">the key value region descriptor</param>
    /// <param name="fields">the fields</param>
    /// <returns><c>McpToolResponse</c>.</returns>
    Task<McpToolResponse> CreateKeyValueRegion(CreateKeyValueRegionDescriptor keyValueRegionDescriptor,
        ReportFieldCreateDescriptor[] fields);

    /// <summary>
    /// Creates a tabular type column region
    /// </summary>
    /// <param name="tabularRegionDescriptor">The tabular region descriptor</param>
    /// <param name="fields">the fields</param>
    /// <returns><c>McpToolResponse</c>.</returns>
    Task<McpToolResponse> CreateTabularRegion(CreateTabularRegionDescriptor tabularRegionDescriptor,
        ReportFieldCreateDescriptor[] fields);

    /// <summary>
    /// Removes the regions specified by their paths
    /// </summary>
    /// <param name="regionPaths">the object paths of regions to remove</param>
    /// <returns><c>McpToolResponse</c>.</returns>
    Task<McpToolResponse> RemoveRegion(string[] regionPaths);

    /// <summary>
    /// Edit a region identified by objectpath according to the edit operation type
    /// </summary>
    /// <param name="regionObjectPath">the object path of the region to edit</param>
    /// <param name="editOperation">the edit operation descriptor</param>
    /// <returns><c>McpToolResponse</c>.</returns>
    Task<McpToolResponse> EditRegion(string regionObjectPath, RegionEditOperationDescriptor editOperation);

    /// <summary>
    /// Adds the pattern to the region. Positive patterns starts with the ability to backtrack, negative patterns forces a hard cut on occurrence
    /// </summary>
    /// <param name="regionObjectPath">the object path of region</param>
    /// <param name="positiveStartLines">the positive start lines</param>
    /// <param name="negativeStartLines">the negative start lines</param>
    /// <param name="patternIndex">pattern index of old pattern to update.  If patternIndex = 0 then add a new pattern to the region</param>
    /// <param name="patternText">the pattern text</param>
    /// <returns><c>McpToolResponse</c>.</returns>
    Task<McpToolResponse> UpdateRegionPattern(string regionObjectPath, int[] positiveStartLines,
        int[]? negativeStartLines = null, int patternIndex = 0, string? patternText = null);

    /// <summary>
    /// Get info about regions. If objectPath specified get infos about regions directly under objectpath. If objectpath is null then get all regions recursively
    /// </summary>
    /// <param name="objectPath">the object path</param>
    /// <returns><c>McpToolResponse</c>.</returns>
    Task<McpToolResponse> GetRegionInfos(string? objectPath = null);

    /// <summary>
    /// Get specified instances of a region from a object path
    /// </summary>
    /// <param name="regionObjectPath">the object path of the region</param>
    /// <param name="startIndex">start index of region instances</param>
    /// <param name="instanceCount">how many region instances to retrieve.  If -1 then retrieve all remaining instances after startIndex</param>
    /// <returns><c>McpToolResponse</c>.</returns>
    Task<McpToolResponse> GetRegionText(string regionObjectPath, int startIndex = 1, int instanceCount = 1);

    /// <summary>
    /// Create fields under a region
    /// </summary>
    /// <param name="fields">the fields to create</param>
    /// <param name="regionObjectPath">the parent object path</param>
    /// <returns><c>McpToolResponse</c>.</returns>
    Task<McpToolResponse> CreateFields(ReportFieldCreateDescriptor[] fields, string regionObjectPath);

    /// <summary>
    /// Edit a field according to edit operation type
    /// </summary>
    /// <param name="fieldName">field name</param>
    /// <param name="regionObjectPath">parent region objectpath</param>
    /// <param name="editOperation">the edit operation descriptor</param>
    /// <returns><c>McpToolResponse</c>.</returns>
    Task<McpToolResponse> EditField(string fieldName, string regionObjectPath,
        FieldEditOperationDescriptor editOperation);

    /// <summary>
    /// Remove fields
    /// </summary>
    /// <param name="fieldNames">the fields to remove</param>
    /// <param name="regionObjectPath">parent region object path</param>
    /// <returns><c>McpToolResponse</c>.</returns>
    Task<McpToolResponse> RemoveField(string[] fieldNames, string regionObjectPath);

    /// <summary>
    /// Get info about fields under a region. If fieldName is not null then get a if field exist infos about that field otherwise get infos about all fields under the region
    /// </summary>
    /// <param name="regionObjectPath">parent region objectPath</param>
    /// <param name="fieldName">field name</param>
    /// <returns><c>McpToolResponse</c>.</returns>
    Task<McpToolResponse> GetFieldInfos(string regionObjectPath, string? fieldName = null);
}
