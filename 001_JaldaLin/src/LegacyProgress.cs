/*
 * Progress counters shared by LegacyUpdater and its listeners. Reset also clears the totals and
 * magic count, while OnStart only restarts a run: Status becomes PROGRESS_START and transmitted
 * bytes, chunk index and retries go to zero. GetProgressValue is the transmitted share of the
 * total, 0 when the total is 0.
 */
namespace JaldaLin {

    public class LegacyProgress
    {
        public int MagicIndex;

        public int BytesTransmitted;
        public int BytesTotal;

        public int ChunkIndex;
        public int ChunkCount;

        public int Status;
        public int RetryCount;

        public void Reset()
        {
            MagicIndex = 0;
            BytesTotal = 0;
            ChunkCount = 0;
            OnStart();
        }

        public void OnStart()
        {
            Status = LegacyUpdater.PROGRESS_START;
            BytesTransmitted = 0;
            ChunkIndex = 0;
            RetryCount = 0;
        }

        public float GetProgressValue()
        {
            if (BytesTotal != 0)
            {
                return BytesTransmitted / (float)BytesTotal;
            }
            else
            {
                return 0f;
            }
        }

        public string GetProgressInfo()
        {
            // Integer division: 1500 of 4096 bytes shows as 1 KB / 4 KB.
            int kbT = BytesTransmitted / 1024;
            int kb = BytesTotal / 1024;
            var s = $"{kbT} KB / {kb} KB";
            return s;
        }

        public string GetDevInfo()
        {
            var s = $"DEV: retry count: {RetryCount}, status: {Status}, chunk {ChunkIndex} of {ChunkCount}";
            return s;
        }
    }
}
