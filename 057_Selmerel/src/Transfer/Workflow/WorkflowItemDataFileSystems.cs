/*
 * Configures a built-in file-system workflow item whose FileTaskType selects a file or directory
 * operation applied to a source path and, for most types, a destination path. Verify requires the
 * paths that the chosen type uses, static helpers answer which paths a type takes and whether they
 * are directories, and inbound mapping fills the paths and the overwrite flag at run time. The
 * same settings can be read and written as a FileActionState through a JSON schema and
 * GetState/SetState. CreateTaskProcessor and CreateOutput connect the item to
 * FileSystemActionsProcessor and to the outbound result built from file monitoring info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using NJsonSchema;
using Newtonsoft.Json;

namespace Selmerel.Transfer.Workflow;

[FlowTemplateName("FileSystemAction")]
public class WorkflowItemDataFile : WorkflowItemDataBuiltIn, IFlowItemDataFileSystem, ISupportMcpTool
{
    /// <summary>
    /// Element names accepted by ApplyInboundMapValues, matching WorkflowItemDataFileInbound's
    /// three properties.
    /// </summary>
    private const string STR_SourcePath = "SourcePath";
    private const string STR_DestinationPath = "DestinationPath";
    private const string STR_OverwriteDestination = "OverwriteDestination";

    
    /// <summary>
    /// Both paths start as empty FilePath objects, so Verify, GetState and mapping can dereference
    /// them; SetState replaces them only with non-blank values.
    /// </summary>
    [Parameterize(parameterOrder: 23, ValueType = ParameterValueType.FilePath, SupportsInterpolation = true)]
    public FilePath SourcePath { get; set; } = new();

    [Parameterize(parameterOrder: 26, ValueType = ParameterValueType.TargetFile, SupportsInterpolation = true)]
    public FilePath DestinationPath { get; set; } = new();

    public WorkflowItemDataFile()
    {
        OutboundType = typeof(WorkflowItemDataFileOutbound);
        InboundType = typeof(WorkflowItemDataFileInbound);
    }

    public FileTaskType FileTaskType { get; set; }

    /// <summary>
    /// Specifies whether existing file should be overwritten.
    /// </summary>
    [Parameterize(parameterOrder: 29)]
    public bool OverwriteDestination { get; set; } = false;

    public bool ErrorIfNoSourceFilesFound { get; set; } = false;

    /// <summary>
    /// Adds SourcePath and DestinationPath to the paths reported by the base class.
    /// </summary>
    public override IEnumerable<FilePath> FilePaths
    {
        get
        {
            return base.FilePaths.Concat(new[]
            {
                SourcePath, 
                DestinationPath
            });
        }
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);

        // Rename and delete check only the source path, and the two directory delete types
        // likewise check only the source; types not listed get only the base checks.
        switch (FileTaskType)
        {
            case FileTaskType.FileCopy:
            case FileTaskType.FileMove:
                VerifyRequiredFilePathProperty("Source file path", SourcePath, verifier, true, false);
                VerifyRequiredFilePathProperty("Destination path", DestinationPath, verifier, true, true);
                break;

            case FileTaskType.FileRename:
            case FileTaskType.FileDelete:
                VerifyRequiredFilePathProperty("File path", SourcePath, verifier, true, false);
                break;

            case FileTaskType.DirectoryMove:
                VerifyRequiredFilePathProperty("Directory path", SourcePath, verifier, true, true);
                VerifyRequiredFilePathProperty("Destination path", DestinationPath, verifier, true, true);
                break;

            case FileTaskType.DirectoryDelete:
            case FileTaskType.DirectoryContentDelete:
                VerifyRequiredFilePathProperty("Directory path", SourcePath, verifier, true, true);
                break;
        }
    }

    public override void ApplyInboundMapValues(object mappedValue, ObjectPathDictionary<object> inboundMappedValues,
        IFlowRuntimeContext context = null)
    {
        // Unknown element names throw TransferException and stop the loop; the paths use as
        // string, so a non-string value passes null to SetPath.
        foreach (var entry in inboundMappedValues.Keys)
        {
            switch (entry.MetaElement.Name)
            {
                case STR_SourcePath:
                    SourcePath.SetPath(inboundMappedValues[entry] as string, true);
                    break;
                case STR_DestinationPath:
                    DestinationPath.SetPath(inboundMappedValues[entry] as string, true);
                    break;
                case STR_OverwriteDestination:
                    // Null maps to false; any other non-bool value throws InvalidCastException.
                    OverwriteDestination = inboundMappedValues[entry] != null ? (bool)inboundMappedValues[entry] : false;
                    break;
                default:
                    throw new TransferException(
                        string.Format(Localizable.Messages.InvalidMappedPathP0.Text, entry), Name);
            }
        }
    }

    public override object CreateOutput(ITaskMonitoringInfo info)
    {
        return (new WorkflowItemDataFileOutbound(info));
    }

    /// <summary>
    /// RequiresDestination and DestinationAllowed give the same answer for every type: false only
    /// for DirectoryDelete and FileDelete, so FileRename and DirectoryContentDelete both count as
    /// taking a destination.
    /// </summary>
    public static bool RequiresDestination(FileTaskType type)
    {
        return (type != FileTaskType.DirectoryDelete && type != FileTaskType.FileDelete);
    }

    /// <summary>
    /// True for DirectoryMove, DirectoryDelete and DirectoryContentDelete; every other type gives
    /// false.
    /// </summary>
    public static bool SourceIsDirectory(FileTaskType type)
    {
        switch (type)
        {
            case FileTaskType.DirectoryMove:
            case FileTaskType.DirectoryDelete:
            case FileTaskType.DirectoryContentDelete:
                return true;

            default:
                return false;
        }
    }

    /// <summary>
    /// Only the two move types have a directory destination; FileCopy and FileRename give false.
    /// </summary>
    public static bool DestinationIsDirectory(FileTaskType type)
    {
        switch (type)
        {
            case FileTaskType.DirectoryMove:
            case FileTaskType.FileMove:
                return true;
        }

        return false;
    }

    public static bool DestinationAllowed(FileTaskType type)
    {
        return !(type == FileTaskType.DirectoryDelete || type == FileTaskType.FileDelete);
    }

    public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
    {
        return new FileSystemActionsProcessor(context, this);
    }

    /// <summary>
    /// Gets the JSON schema for the action.
    /// </summary>
    /// <returns><see cref="FileActionState"/> schema.</returns>
    public virtual string GetSchemaForAction()
    {
        var jsonSchema = JsonSchema.FromType<FileActionState>();
        return jsonSchema.ToJson();
    }

    /// <summary>
    /// Gets the current state of the action.
    /// </summary>
    /// <returns>Current state of the action.</returns>
    public virtual object GetState()
    {
        // The task type is returned as its enum name and the paths as UNC paths, the same forms
        // SetState accepts.
        return new FileActionState
        {
            FileTaskType = this.FileTaskType.ToString(),
            SourcePath = SourcePath.UncPath,
            DestinationPath = DestinationPath.UncPath,
            OverwriteDestination = OverwriteDestination,
            ErrorIfNoSourceFilesFound = ErrorIfNoSourceFilesFound
        };
    }

    /// <summary>
    /// Sets the specified state to the action.
    /// </summary>
    /// <param name="state">JSON string representing the state.</param>
    /// <returns>The state that was applied to the action.</returns>
    public virtual McpSetStateResponse SetState(string state)
    {
        try
        {
            // Any JSON property not in FileActionState throws, and the catch reports it as a
            // Schema failure.
            var settings = new JsonSerializerSettings
            {
                MissingMemberHandling = MissingMemberHandling.Error
            };

            FileActionState stateRecord = null;
            if (!string.IsNullOrWhiteSpace(state))
            {
                stateRecord = JsonConvert.DeserializeObject<FileActionState>(state, settings);
            }

            // Blank input or a JSON null leaves the item untouched and fails with a
            // ValidationError.
            if (stateRecord == null)
            {
                return McpSetStateResponse.CreateFailure(
                    new { Error = "ValidationError", Message = "SetState failed: The provided state does not follow the required schema.", Details = "State object is null or could not be deserialized" },
                    McpStateErrorType.Schema);
            }

            var previousState = GetState();
            var settingWarnings = new List<string>();

            if (!string.IsNullOrWhiteSpace(stateRecord.FileTaskType))
            {
                // This Enum.TryParse overload is case-sensitive and also accepts numeric strings;
                // an unparseable name leaves FileTaskType unchanged and adds a warning listing the
                // valid names.
                if (Enum.TryParse(typeof(FileTaskType), stateRecord.FileTaskType, out var fileTaskTypeObj))
                {
                    this.FileTaskType = (FileTaskType)fileTaskTypeObj;
                }
                else
                {
                    var possibleFileTaskTypes = string.Join(", ", Enum.GetNames(typeof(FileTaskType)));
                    settingWarnings.Add($"Invalid FileTaskType '{stateRecord.FileTaskType}'. Possible values are: {possibleFileTaskTypes}");
                }
            }

            // Blank paths keep the current values, but the two booleans are always overwritten, so
            // omitting them from the JSON sets both to false.
            if (!string.IsNullOrWhiteSpace(stateRecord.SourcePath))
            {
                SourcePath = new FilePath(stateRecord.SourcePath, true);
            }

            if (!string.IsNullOrWhiteSpace(stateRecord.DestinationPath))
            {
                DestinationPath = new FilePath(stateRecord.DestinationPath, true);
            }

            OverwriteDestination = stateRecord.OverwriteDestination;
            ErrorIfNoSourceFilesFound = stateRecord.ErrorIfNoSourceFilesFound;

            // Warnings do not roll anything back: with
            // {"FileTaskType":"Bogus","SourcePath":"in/a.txt"} the source path is set, the type is
            // kept, and the response is a Properties failure reporting 1 validation error.
            if (settingWarnings.Any())
            {
                return McpSetStateResponse.CreateFailure(new
                {
                    Error = "ValidationError",
                    Message = $"SetState completed with {settingWarnings.Count} validation errors",
                    Details = settingWarnings.ToArray()
                }, McpStateErrorType.Properties);
            }

            return McpSetStateResponse.CreateSuccess(null);
        }
        catch (Exception ex)
        {
            // Any exception thrown while applying the state, including deserialization errors, is
            // reported as a Schema failure with the full exception text.
            return McpSetStateResponse.CreateFailure(
                new
                {
                    Error = "DeserializationError",
                    Message = $"SetState failed: The provided state does not follow the required schema. {ex.Message}",
                    Details = ex.ToString()
                },
                McpStateErrorType.Schema);
        }
    }
}

/// <summary>
/// Shape of the values mapped into the item at run time.
/// </summary>
public class WorkflowItemDataFileInbound
{
    public string SourcePath { get; set; }
    public string DestinationPath { get; set; }
    public bool OverwriteDestination { get; set; }
}

public class WorkflowItemDataFileOutbound : WorkflowOutboundBase
{
    public WorkflowItemDataFileOutbound()
    {
    }

    public WorkflowItemDataFileOutbound(ITaskMonitoringInfo info) : base(info)
    {
        // Processed paths come only from FileTaskMonitoringInfo; any other info leaves both null.
        if (info is FileTaskMonitoringInfo fileInformation)
        {
            ProcessedSourcePath = fileInformation.SourcePath;
            ProcessedDestinationPath = fileInformation.DestinationPath;
        }
    }

    public string ProcessedSourcePath { get; set; }
    public string ProcessedDestinationPath { get; set; }
}

/// <summary>
/// FileTaskType is a string, so an unknown name still deserializes and reaches SetState's warning
/// path instead of failing as a schema error.
/// </summary>
public class FileActionState
{
    public string FileTaskType { get; set; }
    public string SourcePath { get; set; }
    public string DestinationPath { get; set; }
    public bool OverwriteDestination { get; set; }
    public bool ErrorIfNoSourceFilesFound { get; set; }
}
