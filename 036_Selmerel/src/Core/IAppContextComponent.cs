namespace Selmerel.Core;

public interface IAppContextComponent
{
    /// <summary>
    /// Sends comms event to server to keep it running active and aware of user activity.
    /// </summary>
    void Pulse();
}
