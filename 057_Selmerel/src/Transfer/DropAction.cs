using System;

namespace Selmerel.Transfer;

[Serializable]
public enum DropAction
{
    /// <summary>
    /// Explicit values with None as 0.
    /// </summary>
    None = 0,
    InsertBefore = 1,
    InsertAfter = 2,
    AddInbound = 3,
    JoinWithSource = 4,
    LeftPort = 5,
    LinkToDestinationAction = 6,
    Replace = 7,
    RightPort = 8
}
