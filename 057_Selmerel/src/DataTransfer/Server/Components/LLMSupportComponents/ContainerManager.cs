/*
 * Picks the container ID for the current user context. A stored ID is reused only when its text
 * before the first '-' equals the user's name; otherwise a new "<name>-<guid>" is made, using
 * "admin" when the name is blank.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.Server.Components.LLMSupportComponents;

public static class ContainerManager
{
    public static string GenerateContainerID()
    {
        var context = JaldaLinContext.Client.UserContext;

        if (string.IsNullOrWhiteSpace(context.ContainerID))
        {
            return $"{GetDefaultOrUserName(context)}-{Guid.NewGuid()}";
        }

        var name = ExtractContainerName(context.ContainerID);

        return name != context.Name ? $"{GetDefaultOrUserName(context)}-{Guid.NewGuid()}" : context.ContainerID;
    }

    private static string GetDefaultOrUserName(UserContext context)
    {
        return !string.IsNullOrWhiteSpace(context.Name) ? context.Name : "admin";
    }

    /// <summary>
    /// Takes only the text before the first '-'. For example, "alice-&lt;guid&gt;" gives "alice",
    /// but a name such as "a-b" gives "a". That never matches, so a new ID is generated on each
    /// call.
    /// </summary>
    private static string ExtractContainerName(string containerID) => containerID.Split('-')[0];
}
