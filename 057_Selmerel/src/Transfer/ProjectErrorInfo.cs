/*
 * Holds one problem tied to a project item: its path, message text and severity. All three are set
 * once in the constructor and cannot change afterwards.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public class ProjectErrorInfo
{
    public ProjectErrorInfo(string itemPath, string message, MessageType messageType)
    {
        ItemPath = itemPath;
        Message = message;
        MessageType = messageType;
    }

    public string ItemPath
    {
        get;
    }

    public string Message
    {
        get;
    }

    public MessageType MessageType
    {
        get;
    }
}
