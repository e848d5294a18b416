/*
 * Times a run, records labelled checkpoints and reports a transfer rate. Start creates a fresh
 * stopwatch and must come before OnStage, which stores the milliseconds since Start under the
 * given key. Stages is not cleared between runs.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace JaldaLin
{
    public class DataStopWatch<T>
    {
        public class Stage
        {
            public T Key;
            public long ElapsedMilliseconds;
        }

        private Stopwatch _stopWatch;

        public readonly List<Stage> Stages;

        public DataStopWatch()
        {
            Stages = new List<Stage>();
        }

        public void Start()
        {
            _stopWatch = new Stopwatch();
            _stopWatch.Start();
        }

        public void Stop()
        {
            _stopWatch.Stop();
            _stopWatch = null;
        }

        public void OnStage(T key)
        {
            var stage = new Stage { Key = key, ElapsedMilliseconds = _stopWatch.ElapsedMilliseconds };

            Stages.Add(stage);
        }

        long GetElapsedMilliseconds()
        {
            var stage = Stages.LastOrDefault();

            // Uses the last recorded stage if there is one, otherwise the live stopwatch.
            return stage?.ElapsedMilliseconds ?? _stopWatch.ElapsedMilliseconds;
        }

        double GetElapsedSeconds()
        {
            return 0.001 * GetElapsedMilliseconds();
        }

        double GetSpeed(int offset)
        {
            var seconds = GetElapsedSeconds();

            return offset / seconds;
        }

        /// <summary>
        /// Divides offset, a byte count, by the elapsed seconds. For example, 2048 bytes at a last
        /// stage of 500 ms gives "4,096.00 bytes/second" with the current culture's separators.
        /// With zero elapsed time the double division yields infinity, or NaN when offset is 0.
        /// </summary>
        public string GetFormattedSpeed(int offset)
        {
            double speed = GetSpeed(offset);

            return string.Format("{0:N2} bytes/second", speed);
        }
    }
}
