/*
 * Tracks the progress of an operation: callers set the byte counts, StartTime and State, and the
 * computed properties turn these into a size label, a duration and a time-left estimate, returning
 * TimeSpan.MinValue when a figure is not yet available.
 */
using System;

namespace Selmerel.Core.Files
{
    public class FSProgressInfo
    {
        public string Operation { get; set; }
        public long TotalBytes { get; set; }
        public long BytesCopied { get; set; }

        /// <summary>
        /// Divides by 1024 per step and stops at the first unit below 1024; for example, 5,242,880
        /// bytes is 5120 KB, which becomes 5 MB and is shown as 5.00MB.
        /// </summary>
        public string BytesCopiedLiteral
        {
            get
            {
                var s = BytesCopied / 1024d;
                if (s < 1024)
                {
                    return $"{s:F}KB";
                }

                var m = s / 1024d;
                if (m < 1024)
                {
                    return $"{m:F}MB";
                }

                var g = m / 1024d;
                return $"{g:f}GB";
            }
        }

        public double PercentComplete { get; set; }

        public TimeSpan Duration
        {
            get
            {
                if (State != CopyState.Completed)
                {
                    return TimeSpan.MinValue;
                }

                return CompletionTime - StartTime;
            }
        }

        public DateTime StartTime { get; set; }
        public DateTime CompletionTime { get; set; }

        public TimeSpan EstimatedTimeLeft
        {
            //Need: Total, Copied, StartTime
            get
            {
                // MinValue is returned here because a zero count or a non-running state gives no
                // usable rate.
                if (TotalBytes == 0 || BytesCopied == 0 || State != CopyState.Running)
                {
                    return TimeSpan.MinValue;
                }
                else
                {
                    var time = DateTime.Now - StartTime;
                    var milliseconds = time.TotalMilliseconds;
                    // The rate is in bytes per millisecond: 500 bytes copied in 1000 ms gives 0.5,
                    // so with 2000 total bytes the 1500 remaining give 3000 ms left.
                    var rate = BytesCopied / milliseconds;

                    var remaining = TotalBytes - BytesCopied;

                    var estimate = remaining / rate;

                    var timeLeft = TimeSpan.FromMilliseconds(estimate);
                    // Reading this property also moves CompletionTime to the projected finish.
                    CompletionTime = DateTime.Now + timeLeft;

                    return timeLeft;
                }
            }
        }

        public CopyState State { get; set; }

        public FSProgressInfo()
        {
        }

        public ErrorInfo ErrorInfo { get; set; }
    }
}
