/*
 * Tells whether a broadcast state counts as in progress: Start, DataUpload, Broadcasted and
 * Broadcast do, and any other state, including Idle and Rebooting, does not.
 */
namespace JaldaLin
{
    public static class FirmwareBroadcastStateExtensions
    {
        public static bool IsProgress(this FirmwareBroadcastState state)
        {
            if (state == FirmwareBroadcastState.Start ||
               state == FirmwareBroadcastState.DataUpload ||
               state == FirmwareBroadcastState.Broadcasted ||
               state == FirmwareBroadcastState.Broadcast)
            {
                return true;
            }

            return false;
        }
    }
}
