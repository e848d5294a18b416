/*
 * Names the folders of a project; the first six carry display labels via EnumDescription, while
 * ServerSchedules and SqlQueryFolder carry no label.
 */
using Selmerel.Core;

namespace Selmerel.Core;

    public enum DwaFolders
    {
        [EnumDescription("Data Models")] ProjectFolderDataModel,
        [EnumDescription("Parameters")] ProjectFolderParameters,
        [EnumDescription("Dataflows")] ProjectFolderDataflows,
        [EnumDescription("Workflows")] ProjectFolderWorkflows,
        [EnumDescription("Schedules")] ProjectFolderSchedules,
        [EnumDescription("Staging Area")] ProjectFolderStagingArea,
        ServerSchedules,
        SqlQueryFolder
    }
