/*
 * Two plain enums: the steps of a firmware broadcast, and how many lights it updated in the end.
 */
namespace JaldaLin
{
    public enum FirmwareBroadcastState
    {
        Idle,
        Start,
        DataUpload,
        Broadcast,
        Broadcasted,
        ReadyForReboot,
        Rebooting,
        Rebooted,
        Completed
    }

    public enum FirmwareBroadcastResultState
    {
        NoResult,
        NoLightsUpdated,
        SomeLightsUpdated,
        AllLightsUpdated
    }
}
