/*
 * Exposes the IDE's mapping-document window as MCP tools. Most tools take the currently selected
 * document window, return an error response if it is not a DocumentWindowMapping, and otherwise
 * pass their arguments to that window and wrap its result. The tools therefore need a mapping
 * document to be open and selected; CreateAndConfigureMappingDocument is the one that opens such a
 * document. GenerateDbCopyWorkflow works from the selected document's paths: it creates a diagram
 * file next to the mapping file, adds a DatabaseCopy action, writes that action's state as JSON
 * and registers the file with the open project.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Text.Json;
using DataModelDesigner.Interfaces;
using Selmerel.ServerManager.VectorDb;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.Core;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.IDE;
using Selmerel.Transfer.Actions;
using DataModelDesigner.Interfaces;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.Core.AI.MCP;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.DataTransfer.AIFeatures.MCPs.Datamodel;
using Selmerel.Transfer;
using Selmerel.Transfer.Actions;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI.AI.MCP.FlowDiagram.Flow;
using DataModelDesigner.Interfaces;

namespace Selmerel.TransferFlowUI.AI.MCP.DataModel;

public class McpDataModelMapping : AiClientContext, IMcpDataModelMapping, IMcpClientService
{
    private readonly IVectorDbService _vectorDbService = new VectorDbService();
    public override string ServiceName => "DataModelMapping";
    public override string Category => "DataModel";

    [McpToolAttribute(Manual:true)]
    public async Task<McpToolResponse> CreateAndConfigureMappingDocument(
        string documentName,
        string useCase,
        string sourceModelPath,
        string targetModelPath,
        string sourceSystemKey = null)
    {
        var mappingDocument = new DataModelMappingDocument();
        mappingDocument.Name = documentName;
        // Enum.TryParse is case-sensitive in this overload, so "Migration" sets the use case while
        // "migration", null or an unknown name leaves UseCase at the value the new document
        // already holds.
        if (Enum.TryParse(useCase, out MappingUseCase result))
        {
            mappingDocument.UseCase = result;
        }

        mappingDocument.SourceDataModelPath = sourceModelPath;
        mappingDocument.TargetDataModelPath = targetModelPath;
        mappingDocument.SourceSystemKey = sourceSystemKey;
        
        // The later refresh depends on this call leaving the new window as SelectedDocument; if
        // the selected document is of another kind, no refresh runs.
        IdeManager.Instance.CreateNewFileDocument("DocumentWindowMapping", mappingDocument);

        // After document is created, refresh mappings
        if (IdeManager.Instance.SelectedDocument is DocumentWindowMapping doc)
        {
            // Passes true here, whereas the RefreshMappings tool passes false; the result of this
            // call is ignored.
            doc.RefreshMappings(true);            
        }

        // Success is reported even when the refresh above was skipped.
        return BuildSuccessResponse("Successfully created, configured and opened the Mapping Document");
    }

    [McpToolAttribute(Manual:true)]
    public async Task<McpToolResponse> GetEntityMappingGroups(string entityName = null)
    {
        var mappingDoc = IdeManager.Instance.SelectedDocument as DocumentWindowMapping;
        if (mappingDoc == null)
        {
            return BuildErrorResponse("No active mapping document found");
        }

        // entityName is passed through as given, including null; the returned groups become the
        // response payload without change.
        var mappingGroups = mappingDoc.GetEntityMappingGroups(entityName);
        return BuildSuccessResponse(mappingGroups);
    }

    [McpToolAttribute(Manual:true)]
    public async Task<McpToolResponse> UpdateEntityMappingGroups(EntityMappingGroupArray[] mappingGroups)
    {
        var mappingDoc = IdeManager.Instance.SelectedDocument as DocumentWindowMapping;
        if (mappingDoc == null)
        {
            return BuildErrorResponse("No active mapping document found");
        }

        // Each incoming EntityMappingGroupArray is turned into an EntityMappingGroup by a cast,
        // and the window receives the whole set at once; there is no try/catch, so an exception
        // from the cast or the window reaches the caller.
        var mappingGroupsCollection = new ObservableCollection<EntityMappingGroup>(
            mappingGroups.Select(g => (EntityMappingGroup)g));
        
        mappingDoc.UpdateEntityMappingGroups(mappingGroupsCollection);
        return BuildSuccessResponse("Successfully updated entity mapping groups");
    }

    [McpToolAttribute(Manual:true)]
    public async Task<McpToolResponse> UpdateEntityMappingGroup(EntityMappingGroupArray mappingGroup)
    {
        // Wraps the single group in a one-element array so it goes through the same document check
        // and conversion as the batch tool.
        return await UpdateEntityMappingGroups(new[] { mappingGroup });
    }

    [McpToolAttribute(Manual:true)]
    public async Task<McpToolResponse> UpdateConfig(
        string useCase = null,
        string sourcePath = null,
        string sourceSystemKey = null,
        string targetModelPath = null)
    {
        var mappingDoc = IdeManager.Instance.SelectedDocument as DocumentWindowMapping;
        if (mappingDoc == null)
        {
            return BuildErrorResponse("No active mapping document found");
        }

        // All four settings are optional and are forwarded as given, nulls included; how nulls are
        // treated is up to the window.
        mappingDoc.UpdateConfig(useCase, sourcePath, sourceSystemKey, targetModelPath);
        return BuildSuccessResponse("Successfully updated mapping document configuration");
    }

    [McpToolAttribute(Manual:true)]
    public async Task<McpToolResponse> UpdateFieldMappingExpression(
        string targetEntity,
        string targetField,
        string[] sourceColumns,
        string expression)
    {
        var mappingDoc = IdeManager.Instance.SelectedDocument as DocumentWindowMapping;
        if (mappingDoc == null)
        {
            return BuildErrorResponse("No active mapping document found");
        }

        // A false result is always reported as "entity or field not found", because the window
        // returns only a flag and gives no reason.
        var success = mappingDoc.UpdateFieldMappingExpression(targetEntity, targetField, sourceColumns, expression);
        return success
            ? BuildSuccessResponse($"Successfully updated expression mapping for field '{targetField}' in entity '{targetEntity}'")
            : BuildErrorResponse($"Failed to update mapping for field '{targetField}' in entity '{targetEntity}'. Entity or field not found.");
    }
    
    [McpToolAttribute(Manual:true)]
    public async Task<McpToolResponse> UpdateFieldMappingLookup(
        string targetEntity,
        string targetField,
        MapLookupArray lookup)
    {
        var mappingDoc = IdeManager.Instance.SelectedDocument as DocumentWindowMapping;
        if (mappingDoc == null)
        {
            return BuildErrorResponse("No active mapping document found");
        }

        // Same pattern as the expression tool, but the mapping is set from a lookup description.
        var success = mappingDoc.UpdateFieldMappingLookup(targetEntity, targetField, lookup);
        return success
            ? BuildSuccessResponse($"Successfully updated lookup mapping for field '{targetField}' in entity '{targetEntity}'")
            : BuildErrorResponse($"Failed to update mapping for field '{targetField}' in entity '{targetEntity}'. Entity or field not found.");
    }

    [McpToolAttribute(Manual:true)]
    public async Task<McpToolResponse> RefreshMappings()
    {
        var mappingDoc = IdeManager.Instance.SelectedDocument as DocumentWindowMapping;
        if (mappingDoc == null)
        {
            return BuildErrorResponse("No active mapping document found");
        }

        // Passes false, unlike the true used when a document is created or when mappings are
        // generated.
        var success = mappingDoc.RefreshMappings(false);
        return success
            ? BuildSuccessResponse("Successfully refreshed mappings")
            : BuildErrorResponse("Failed to refresh mappings");
    }
    
    [McpToolAttribute(Manual:true)]
    public async Task<McpToolResponse> RefreshEntityMappings(string targetEntityName)
    {
        var mappingDoc = IdeManager.Instance.SelectedDocument as DocumentWindowMapping;

        if (mappingDoc == null)
        {
            return BuildErrorResponse("No active mapping document found");
        }

        // The document check runs first, so with no open document and an empty name the caller
        // sees the document error.
        if(string.IsNullOrEmpty(targetEntityName))
        {
            return BuildErrorResponse("Target entity name is required");
        }

        var success = mappingDoc.RefreshEntityMappings(targetEntityName);

        return success
            ? BuildSuccessResponse("Successfully refreshed mappings for entity '" + targetEntityName + "'")
            : BuildErrorResponse("Failed to refresh mappings for entity '" + targetEntityName + "'");      
    }

    [McpToolAttribute(Manual:true)]
    public async Task<McpToolResponse> GenerateAndUpdateDataModelMappings(string sourceModelPath, string targetModelPath, EntityMap[] entityMappings = null, bool filterByEntityMappings = false)
    {
        try
        {
            // Get current mapping document
            var mappingDoc = IdeManager.Instance.SelectedDocument as DocumentWindowMapping;
            if (mappingDoc == null)
            {
                return BuildErrorResponse("No active mapping document found. Please create or open a mapping document first.");
            }
            
            // The document is refreshed before generation; the groups built below then go to the
            // window in one UpdateEntityMappingGroups call.
            mappingDoc.RefreshMappings(true);

            var modelMappings = new ModelMappings();

            // Generate mapping groups from data model paths
            var mappingGroups = modelMappings.GenerateMappingGroupsInternal(
                sourceModelPath, 
                targetModelPath, 
                entityMappings, 
                filterByEntityMappings);

            // Convert to ObservableCollection and update
            var mappingGroupsCollection = new ObservableCollection<EntityMappingGroup>(mappingGroups);
            mappingDoc.UpdateEntityMappingGroups(mappingGroupsCollection);

            // The count reported is the number of groups generated, e.g. "Successfully generated
            // and updated 4 entity mapping groups".
            return BuildSuccessResponse($"Successfully generated and updated {mappingGroups.Count} entity mapping groups");
        }
        catch (Exception ex)
        {
            // Any exception from the refresh, the generator or the update is turned into an error
            // response carrying only its message.
            return BuildErrorResponse($"Failed to generate and update mappings: {ex.Message}");
        }
    }

    [McpToolAttribute(Manual:true)]
    public async Task<McpToolResponse> VerifyMappings()
    {
        try
        {
            // Get current mapping document
            var mappingDoc = IdeManager.Instance.SelectedDocument as DocumentWindowMapping;
            if (mappingDoc == null)
            {
                return BuildErrorResponse("No active mapping document found");
            }

            // VerifyObject is the data object behind the window; the verification needs a
            // DataModelMappingDocument.
            var documentObject = mappingDoc.VerifyObject as DataModelMappingDocument;
            if (documentObject == null)
            {
                return BuildErrorResponse("No mapping document data found");
            }

            // Get verification output control
            var verifyOutput = IdeManager.Instance.GetDockableWindowInnerControl("VerifyOutput") as VerificationMessagesControlWPF;
            // Verify fills the control's VerificationMessagesList, which the next statement reads.
            verifyOutput?.Verify(documentObject, "Mapping Document Verification");

            // Extract verification messages
            var verificationMessages = verifyOutput.VerificationMessagesList.Select(vm => new VerificationMessage
            {
                Name = vm.Name,
                Message = vm.Message,
                MessageType = vm.MessageType
            }).ToList();


            // Both outcomes are success responses, and only counts per type are returned, not the
            // message texts. For example, two errors, one warning and no information messages
            // produce "Found 2 errors, 1 warnings, 0 info messages."
            return verificationMessages == null || !verificationMessages.Any()
                ? BuildSuccessResponse("Verification completed - no issues found")
                : BuildSuccessResponse($"Verification completed. Found {verificationMessages.Count(m => m.MessageType == Core.MessageType.Error)} errors, {verificationMessages.Count(m => m.MessageType == Core.MessageType.Warning)} warnings, {verificationMessages.Count(m => m.MessageType == Core.MessageType.Information)} info messages.");
        }
        catch (Exception ex)
        {
            return BuildErrorResponse($"Failed to verify mappings: {ex.Message}");
        }
    }

    #region Workflow Generation

    /// <summary>
    /// Generates a DbCopy workflow from the active mapping document.
    /// The workflow is created in the same directory as the mapping document, named after the given workflow name
    /// or, when none is given or the file already exists, with a sequential numbered filename.
    /// </summary>
    [McpToolAttribute(Manual: true)]
    public async Task<McpToolResponse> GenerateDbCopyWorkflow(string workflowName = null)
    {
        try
        {
            var mappingDoc = IdeManager.Instance.SelectedDocument as DocumentWindowMapping;
            if (mappingDoc == null)
                return BuildErrorResponse("No active mapping document found. Please open a mapping document first.");

            var mappingDocument = mappingDoc.VerifyObject as DataModelMappingDocument;
            if (mappingDocument == null)
                return BuildErrorResponse("No mapping document data found.");

            if (string.IsNullOrEmpty(mappingDocument.SourceDataModelPath))
                return BuildErrorResponse("Source data model path is required.");

            if (string.IsNullOrEmpty(mappingDocument.TargetDataModelPath))
                return BuildErrorResponse("Target data model path is required.");

            // The document's Name is used as its file path, so an empty name means the document
            // has not been saved.
            var dmapFilePath = mappingDocument.Name;
            if (string.IsNullOrEmpty(dmapFilePath))
                return BuildErrorResponse("Please save the mapping document first.");

            // The workflow file is placed in the same directory as the mapping file.
            var directory = FilePath.GetDirectoryName(dmapFilePath, true);
            string workflowFileName;
            string workflowFilePath;
            if (string.IsNullOrWhiteSpace(workflowName))
            {
                // Any use case other than Migration gets the "Dimensional_Modelling" prefix.
                var useCaseName = mappingDocument.UseCase == MappingUseCase.Migration ? "Migration" : "Dimensional_Modelling";
                // Produces names such as DatabaseCopy_Migration_001 with the diagram extension,
                // taking the first number that is free in the directory.
                workflowFileName = GetSequentialFileName(directory, "DatabaseCopy_" + useCaseName, FileType.Diagram);
                workflowFilePath = FilePath.Combine(directory, workflowFileName);
            }
            else
            {
                var extension = FileType.Diagram.GetExtention();
                var baseName = workflowName.Trim();
                // Directory separators are among the invalid file-name characters, so a name
                // cannot point outside the mapping file's directory.
                if (baseName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
                    return BuildErrorResponse("Workflow name must be a plain file name without folder parts.");
                // A name that already ends with the diagram extension (compared without regard to
                // case) is trimmed, so the extension is not added twice.
                if (baseName.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
                    baseName = baseName.Substring(0, baseName.Length - extension.Length);

                var requestedPath = FilePath.Combine(directory, baseName + extension);
                // If the requested file already exists, numbering is used instead of overwriting:
                // with "Load" taken, the result is Load_001, then Load_002, and so on.
                if (FilePath.FileExists(requestedPath, null))
                {
                    workflowFileName = GetSequentialFileName(directory, baseName, FileType.Diagram);
                    workflowFilePath = FilePath.Combine(directory, workflowFileName);
                }
                else
                {
                    workflowFileName = baseName + extension;
                    workflowFilePath = requestedPath;
                }
            }

            // Each of the flow operations below identifies the workflow by its file path, so all
            // of them must use workflowFilePath.
            var flowOps = new FlowMcpActionOperations();

            // Create the flow
            var createResult = await flowOps.CreateNewFlow(workflowFilePath);
            if (!createResult.Success)
                return BuildErrorResponse("Failed to create workflow.");

            // Create DatabaseCopy action
            var actionRequest = new CreateActionRequest
            {
                ActionName = "DatabaseCopy",
                ActionTemplateName = "DatabaseCopy"
            };

            // The action is named "DatabaseCopy"; the state request below uses the same name so
            // that the state reaches this action.
            var addResult = await flowOps.AddActionsToFlow(new[] { actionRequest }, workflowFilePath);
            if (!addResult.Success)
                return BuildErrorResponse("Failed to add DatabaseCopy action.");
            
            // The serialized property names of this anonymous object become the JSON keys of the
            // action state. Server, database and object fields are left empty. With the Migration
            // use case, target tables are dropped and recreated and OperationType takes
            // SourceSystemKey, or "" when that key is null; with any other use case both are off
            // and empty.
            var action = new
            {
                SourceServer = "",
                DmfFile = dmapFilePath,
                SourceDataModel = mappingDocument.SourceDataModelPath,
                SourceDatabase = "",
                SourceObject = "",
                TargetObject = "",
                TargetDatabase = "",
                TargetDataModel = mappingDocument.TargetDataModelPath,
                DropCreateTargetTables = mappingDocument.UseCase == MappingUseCase.Migration,
                OperationType = mappingDocument.UseCase == MappingUseCase.Migration 
                    ? mappingDocument.SourceSystemKey ?? "" : "",
                CleanAndPrepOption = false
            };
            
            var actionState = new ActionStateRequest()
            {
                ActionName = "DatabaseCopy",
                SerializedState = JsonSerializer.Serialize(action)
            };
            // The state is applied only after the action has been added to the flow.
            await flowOps.SetMultipleActionStates(new[] { actionState },  workflowFilePath);

            // Register the workflow file with the current project.
            var projectPath = IdeManager.Instance.ProjectController?.CurrentProjectPath;
            // Registration with the project is skipped when no project path is available; the
            // workflow file has been created either way.
            if (!string.IsNullOrEmpty(projectPath))
            {
                var workflowDir = FilePath.GetDirectoryName(workflowFilePath, true);
                var projectDir = FilePath.GetDirectoryName(projectPath, true);
                // When the workflow sits in the project's own directory no link folder is passed;
                // otherwise a relative path between the two directories is given.
                var linkFolder = projectDir != workflowDir
                    ? FilePath.GetRelativePath(workflowDir, projectDir)
                    : null;
                IdeManager.Instance.ProjectController.AddExisting("", linkFolder, [workflowFilePath], true, true);
            }

            // On success the caller receives the full path and the file name, so it can open or
            // refer to the new workflow.
            return BuildSuccessResponse(new
            {
                WorkflowPath = workflowFilePath,
                WorkflowFileName = workflowFileName,
                Message = $"Workflow created successfully: {workflowFilePath}",
            });
        }
        catch (Exception ex)
        {
            // An exception thrown at any step after validation, including one from flow creation,
            // becomes an error response with only its message.
            return BuildErrorResponse($"Failed to generate workflow: {ex.Message}");
        }
    }

    /// <summary>
    /// Returns the file name only, not a full path, so callers combine it with directory
    /// themselves.
    /// </summary>
    private string GetSequentialFileName(string directory, string baseName, FileType fileType)
    {
        var extension = fileType.GetExtention();
        var counter = 1;

        string fileName;
        do
        {
            // D3 pads the counter to at least three digits: 1 gives "_001", 42 gives "_042", and
            // 1000 gives "_1000".
            fileName = $"{baseName}_{counter:D3}{extension}";
            counter++;
        } while (FilePath.FileExists(FilePath.Combine(directory, fileName), null));

        return fileName;
    }

    #endregion
}
