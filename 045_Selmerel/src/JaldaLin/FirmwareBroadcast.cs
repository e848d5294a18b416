/*
 * Tracks one firmware broadcast for display and summarises its outcome. FirmwareBroadcast receives
 * state changes through OnState and percentages through OnBroadcastProgress. Each call stores the
 * value through SetProperty and then rebuilds the Info text from TaskVersion, State and localized
 * captions, so TaskVersion must be set before either is called. OnState also drives a
 * DataStopWatch that is created on Start and stopped on Idle, recording each stage in between.
 * FirmwareBroadcastResult compares per-version light counts taken before and after the broadcast
 * to classify the result and count the updated lights.
 */
using System.Collections.Generic;
using System.Linq;

namespace JaldaLin
{
    public class FirmwareBroadcast : ViewModelBase
    {
        public uint BroadcastId = 0;
        public int RestoredChunkIndex;
        public bool InstallImmediately = false;

        public ProductKey Key { get; set; }
        public FirmwareVersion Version { get; set; }
        public FirmwareVersion TaskVersion { get; set; }

        private double _broadcastProgress = 0;
        public double BroadcastProgress { get { return _broadcastProgress; } private set { SetProperty(ref _broadcastProgress, value); } }

        private double _uploadProgress = 0;
        public double UploadProgress { get { return _uploadProgress; } private set { SetProperty(ref _uploadProgress, value); } }

        private FirmwareBroadcastState _state = FirmwareBroadcastState.Idle;
        public FirmwareBroadcastState State { get { return _state; } private set { SetProperty(ref _state, value); } }

        public bool BatchModeAutoReboot { get; set; }

        public DataStopWatch<FirmwareBroadcastState> Watch { get; set; }

        private string _info;
        public string Info { get { return _info; } set { SetProperty(ref _info, value); } }

        public void OnState(FirmwareBroadcastState state)
        {
            State = state;
            Refresh();

            // Start replaces any previous watch, so timing begins fresh for each broadcast; any
            // later state reuses the current watch and records its stage there.
            if (state == FirmwareBroadcastState.Start)
            {
                Watch = new DataStopWatch<FirmwareBroadcastState>();
                Watch.Start();
            }
            Watch.OnStage(state);
            // Idle stops timing only after its own stage has been recorded by OnStage above.
            if (state == FirmwareBroadcastState.Idle)
            {
                Watch.Stop();
            }
        }

        public void OnBroadcastProgress(int broadcastProgress, int uploadProgress = -1)
        {
            // A reported 100 is held at 99, so BroadcastProgress tops out at 0.99 while
            // broadcasting; e.g. 45 becomes 0.45.
            broadcastProgress = broadcastProgress == 100 ? 99 : broadcastProgress;
            BroadcastProgress = broadcastProgress / 100f;
            // When the caller omits uploadProgress, the default -1 is stored as -0.01.
            UploadProgress = uploadProgress / 100f;
            Refresh();
        }

        /// <summary>
        /// Builds Info line by line. The firmware line always comes first, then at most one status
        /// line and at most one localized detail line chosen by State, and a debug line only in
        /// developer mode.
        /// </summary>
        private void Refresh()
        {
            var list = new List<string>();

            var firmware = TaskVersion.VersionStringUser;
            list.Add("Firmware: " + firmware);

            if (State == FirmwareBroadcastState.Broadcasted)
            {
                list.Add("Waiting for broadcast");
            }
            else if (State == FirmwareBroadcastState.Rebooting)
            {
                list.Add("Rebooting");
            }
            else if (State == FirmwareBroadcastState.DataUpload || State == FirmwareBroadcastState.Broadcast)
            {
                list.Add(Localization.Current.lights_update_uploading);
            }

            if (State == FirmwareBroadcastState.DataUpload)
            {
                list.Add(Localization.Current.todo_update_firmware_upload);
            }
            else if (State == FirmwareBroadcastState.Broadcast)
            {
                list.Add(Localization.Current.todo_update_firmware_broadcast);
            }

            if (SystemInfo.Current.DeveloperMode)
            {
                list.Add(string.Format("State:{0}, AutoReboot:{1}", State, BatchModeAutoReboot));
            }

            Info = string.Join(System.Environment.NewLine, list);
        }
    }

    public class FirmwareBroadcastResult
    {
        public string Info;

        public ProductInfoStatistics LightsBefore;
        public ProductInfoStatistics LightsAfter;

        public DataStopWatch<FirmwareBroadcastState> Watch;
        public string ErrorMessage;

        /// <summary>
        /// Entries pair a version (Key) with a light count. If both sides have the same number of
        /// entries and no after-entry is missing from before, the result is NoLightsUpdated; Except
        /// compares key and count together. For example, before {5:3} and after {5:3} gives
        /// NoLightsUpdated. Otherwise, if every after-entry is keyed by version, the result is
        /// AllLightsUpdated.
        /// </summary>
        public FirmwareBroadcastResultState GetResultState(int version)
        {
            if (LightsBefore.Count == LightsAfter.Count &&
                LightsAfter.Except(LightsBefore).Any() == false)
            {
                return FirmwareBroadcastResultState.NoLightsUpdated;
            }
            else if (LightsAfter.All(kvp => kvp.Key == version))
            {
                return FirmwareBroadcastResultState.AllLightsUpdated;
            }
            else
            {
                return FirmwareBroadcastResultState.SomeLightsUpdated;
            }
        }

        /// <summary>
        /// Returns the absolute change in the count for version; e.g. before {7:2} and after {7:5}
        /// gives 3. If version was absent before, the whole after count is returned; if it is
        /// absent after, 0 is returned.
        /// </summary>
        public int GetUpdatedLightsCount(int version)
        {
            int valueAfterBroadcast;
            if (LightsBefore.ContainsKey(version) && LightsAfter.TryGetValue(version, out valueAfterBroadcast))
            {
                return System.Math.Abs(valueAfterBroadcast - LightsBefore[version]);
            }
            else if (LightsAfter.TryGetValue(version, out valueAfterBroadcast))
            {
                return valueAfterBroadcast;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Only counts taken before the broadcast are summed, so lights first seen afterwards are
        /// not included.
        /// </summary>
        public int GetTotalCount()
        {
            return LightsBefore.Values.Sum();
        }
    }
}
