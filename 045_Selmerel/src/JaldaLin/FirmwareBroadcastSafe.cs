/*
 * Persists a running firmware broadcast in SelmerelPref fields so that an unfinished one can be
 * picked up again later. OnBroadcastStarted writes the product key, both version numbers, the
 * broadcast id and the install flag, and resets the chunk marker to -1. OnChunkProgress then
 * overwrites only the chunk, and Clear writes zero, false and -1 back. RestoreNotFinished reads
 * those fields and returns an instance only when all identifying values are set; otherwise it
 * returns null.
 */
namespace JaldaLin
{
    /// <summary>
    /// Contains information for not finished broadcast.
    /// </summary>
    public class FirmwareBroadcastSafe
    {
        private const string TAG = "FirmwareBroadcastScheduler/FirmwareBroadcastSafe";

        public uint BroadcastId = 0;
        public int ProdId = 0;
        public int HwRev = 0;
        public FirmwareVersion Version = null;
        public FirmwareVersion TaskVersion = null;
        public int Chunk = 0;
        public bool InstallImmediately = false;

        public static FirmwareBroadcastSafe RestoreNotFinished()
        {
            Logger.Info(TAG, "", "RestoreNotFinished");

            // OnBroadcastStarted stores the id as an int, and it is cast back to uint here, so the
            // pair of casts gives back the same bits.
            uint broadcastId = (uint)SelmerelPref.firmware_broadcast_id;
            int prodId = SelmerelPref.firmware_broadcast_prodid;
            int hwRev = SelmerelPref.firmware_broadcast_hwrev;
            var version = FirmwareVersion.CreateFromVersionNumber(SelmerelPref.firmware_broadcast_version);
            var taskVersion = FirmwareVersion.CreateFromVersionNumber(SelmerelPref.firmware_broadcast_task_version);
            var chunk = SelmerelPref.firmware_broadcast_chunk;
            var installImmediately = SelmerelPref.firmware_broadcast_install_immediately;

            // After Clear the id, product id and hardware revision are all 0, so a cleared record
            // returns null here. Chunk is not checked and may be -1 when no chunk was reported
            // yet.
            if (prodId == 0 ||
                hwRev == 0 ||
                version == null ||
                taskVersion == null ||
                broadcastId == 0)
            {
                Logger.Info(TAG, "return null", "RestoreNotFinished");
                return null;
            }

            var safe = new FirmwareBroadcastSafe()
            {
                BroadcastId = broadcastId,
                ProdId = prodId,
                HwRev = hwRev,
                Version = version,
                TaskVersion = taskVersion,
                Chunk = chunk,
                InstallImmediately = installImmediately
            };
            Logger.Info(TAG, string.Format("safe:{0}", safe), "RestoreNotFinished");
            return safe;
        }

        public override string ToString()
        {
            return string.Format("BroadcastId:{0}, ProdId:{1}, HwRev:{2}, Version:{3}, TaskVersion:{4}, Chunk:{5}, InstallImmediately:{6}", BroadcastId, ProdId, HwRev, Version, TaskVersion, Chunk, InstallImmediately);
        }

        /// <summary>
        /// Call this once when a broadcast begins. Resetting the chunk marker to -1 keeps a chunk
        /// left from an earlier broadcast from being restored under the new id.
        /// </summary>
        public static void OnBroadcastStarted(ProductKey key, FirmwareVersion version, FirmwareVersion taskVersion, uint broadcastId, bool installImmediately)
        {
            Logger.Info(TAG, "", "OnBroadcastStarted");

            SelmerelPref.firmware_broadcast_prodid = key.ProdId;
            SelmerelPref.firmware_broadcast_hwrev = key.HwRev;
            SelmerelPref.firmware_broadcast_version = version.VersionNumber;
            SelmerelPref.firmware_broadcast_task_version = taskVersion.VersionNumber;
            SelmerelPref.firmware_broadcast_id = (int)broadcastId;
            SelmerelPref.firmware_broadcast_chunk = -1;
            SelmerelPref.firmware_broadcast_install_immediately = installImmediately;
        }

        public static void Clear()
        {
            Logger.Info(TAG, "", "Clear");

            SelmerelPref.firmware_broadcast_prodid = 0;
            SelmerelPref.firmware_broadcast_hwrev = 0;
            SelmerelPref.firmware_broadcast_id = 0;
            SelmerelPref.firmware_broadcast_version = 0;
            SelmerelPref.firmware_broadcast_task_version = 0;
            SelmerelPref.firmware_broadcast_chunk = -1;
            SelmerelPref.firmware_broadcast_install_immediately = false;
        }

        /// <summary>
        /// Only the chunk changes, so this relies on OnBroadcastStarted having stored the rest of
        /// the record first.
        /// </summary>
        public static void OnChunkProgress(int chunk)
        {
            Logger.Info(TAG, string.Format("chunk:{0}", chunk), "OnChunkProgress");
            SelmerelPref.firmware_broadcast_chunk = chunk;
        }
    }
}
