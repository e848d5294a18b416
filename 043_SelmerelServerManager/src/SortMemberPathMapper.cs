using System.Collections.Generic;

namespace Selmerel.ServerManager;

//Data was originally sent to data grid with PascalCase notation for its sorting
//Later, Data was sent with camelCase notation showing errors on grids.
//This measure temporarily fixes the issue
public static class SortMemberPathMapper
{
    /// <summary>
    /// Keys are grid sort member paths; values are the property names used for sorting. Both
    /// casings of some names appear, so each spelling needs its own entry.
    /// </summary>
    private static readonly Dictionary<string, string> _sortMemberPathMapping = new()
    {
        { "JobId", "Id" },
        { "ScheduleItemId", "ScheduledTaskId" },
        { "scheduledJob", "ScheduledTaskId" },
        { "parent", "ParentId" },
        { "UserInfo.FullUserName", "UserId" }
    };

    /// <summary>
    /// Unmapped paths, including ones differing only in case, come back unchanged; a null path
    /// throws from the dictionary lookup.
    /// </summary>
    public static string GetMappedProperty(string sortMemberPath)
    {
        return _sortMemberPathMapping.TryGetValue(sortMemberPath, out var value) ? value : sortMemberPath;
    }
}
