/*
 * Settings for a file-system flow item: the task type, source and destination paths, whether
 * existing destinations are overwritten, and whether finding no source files counts as an error.
 */
using Selmerel.Core;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer;

public interface IFlowItemDataFileSystem : IFlowItemData
{
    #region Properties

    FileTaskType FileTaskType { get; set; }

    FilePath SourcePath { get; set; }

    FilePath DestinationPath { get; set; }

    bool OverwriteDestination { get; set; }
    
    bool ErrorIfNoSourceFilesFound { get; set; } 

    #endregion
}
