/*
 * Keeps the beat interval for tap sync in milliseconds and raises Changed when it moves. The
 * interval comes either from user taps (manual) or from an interval reported by the bridge (auto),
 * and all state is static. LauncherTileTappedHandler averages the gaps between taps, and a
 * one-shot timer wipes the tap sequence about four seconds after the last tap. Interval10ms packs
 * the interval for sending and GetBPM formats it for display.
 */
using System;
using System.Threading;

namespace JaldaLin
{
    public class TapSyncHelper
    {
        private const int BPM_DEFAULT = 63;
        private const int BPM_MAX = 300;
        private const int BPM_MIN = 15;
        public const int INTERVAL_DEFAULT = 95;
        private const int INTERVAL_MIN = 20;
        private const int INTERVAL_MAX = 400;
        public const int DEFAULT_VALUE = 950;
        private static readonly int INTERVAL_THRESHOLD = 30;

        public static bool NoAutoBpm { get; set; }

        public static int TapSyncInterval { get; set; }


        public static void SetManualBeat(bool manualBeat)
        {
            if (_manualBeat == manualBeat)
            {
                return;
            }

            _manualBeat = manualBeat;

            OnChanged();
        }

        /// <summary>
        /// NoAutoBpm forces manual mode regardless of taps.
        /// </summary>
        public static bool IsManualBeat => NoAutoBpm || _manualBeat;

        private static int _bluetoothBridgeDetectedInterval;

        /// <summary>
        /// Ignored in manual mode, so a value reported then is not stored. Changed fires only when
        /// the stored value differs.
        /// </summary>
        public static void SetBridgeDetectedInterval(int interval)
        {
            if (IsManualBeat || _bluetoothBridgeDetectedInterval == interval)
            {
                return;
            }

            _bluetoothBridgeDetectedInterval = interval;

            OnChanged();
        }

        public static void SetBridgeDetectedIntervalFromString(string value)
        {
            // The interval is the third token after splitting on backslash, '+', space and tab, so
            // "a+b 480" sets 480. Fewer tokens or a non-number leave the value unchanged.
            var splitted = value.Split(new[] { '\\', '+', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

            if (splitted.Length < 3)
            {
                return;
            }

            if (!int.TryParse(splitted[2], out int interval))
            {
                return;
            }

            SetBridgeDetectedInterval(interval);
        }

        public static int Interval10ms
        {
            get
            {
                // Converts milliseconds to 10 ms units with a 0.1% increase and rounds, so 500 ms
                // gives 50. In auto mode bit 15 is set, so 50 becomes 0x8032.
                int interval = (int)Math.Round((TapSyncInterval / 10.0) * 1.001);

                if (!IsManualBeat)
                {
                    interval |= 0x8000;
                }

                return interval;
            }
        }

        static int IntervalToBPM(int interval)
        {
            var minute = 60000;
            return minute / interval;
        }

        public static string GetBPM()
        {
            // 60000 / 500 gives "120 BPM". A zero interval shows "---", and auto mode wraps the
            // text as "AUTO (120 BPM)".
            int interval = IsManualBeat ? TapSyncInterval : _bluetoothBridgeDetectedInterval;

            string displayString = interval > 0 ? $"{IntervalToBPM(interval)} BPM" : "---";

            if (!IsManualBeat)
            {
                displayString = "AUTO (" + displayString + ")";
            }

            return displayString;
        }

        private static Timer _timer;

        private static int _tapCount;
        private static int _lastTapTime;
        private static int _tapIntervalSum;

        /// <summary>
        /// Returns false for the first tap of a sequence, which only records the time. Example:
        /// taps 500 ms apart give an average of 500; a following tap 300 ms later gives 433, which
        /// is more than 30 off, so the average restarts at 300. Each counted tap switches to manual
        /// mode and raises Changed.
        /// </summary>
        public static bool LauncherTileTappedHandler()
        {
            StartTimer();

            int time = Environment.TickCount;

            _tapCount++;

            var ret = _tapCount > 1;

            if (ret) // first drum roll gets timing wrong
            {
                int difference = Math.Max(Math.Min(time - _lastTapTime, 4000), 200); // clamp diff between 0.2s and 4 sec

                _tapIntervalSum += difference;
                var average = _tapIntervalSum / (_tapCount - 1); // if more than 2 this is correct average 

                if (Math.Abs(average - difference) > INTERVAL_THRESHOLD) // detect phase difference
                {
                    _tapCount = 2; // restart tap count and avg
                    _tapIntervalSum = difference;
                    average = difference;
                }

                TapSyncInterval = average;
                _manualBeat = true;
                OnChanged();
            }

            _lastTapTime = time;

            return ret;
        }

        private static void StartTimer()
        {
            if (_timer == null)
            {
                _timer = new Timer(StopObserving);
            }

            // Restarts the 4010 ms one-shot on every tap, so a pause just longer than the 4000 ms
            // gap cap ends the sequence.
            _timer.Change(4010, -1);
        }

        /// <summary>
        /// Runs on a thread-pool thread when the timer fires.
        /// </summary>
        static void StopObserving(object state)
        {
            _tapCount = 0;
            _lastTapTime = 0;
            _tapIntervalSum = 0;
        }

        static bool _manualBeat;

        public static event Action Changed;

        private static void OnChanged()
        {
            Changed?.Invoke();
        }
    }
}
