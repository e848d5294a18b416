/*
 * Carries one name-change item through to confirmation: Start sends the change command and returns
 * a task, and a one-shot timer then checks once a second whether the light reports the requested
 * state. Each failed check resends two follow-up commands and rearms the timer. The task completes
 * true on a match, false after 30 failed checks or on an exception, and is cancelled by Cancel. On
 * success, a Set target tied to this light is renamed to match.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace JaldaLin
{
    public class LightChangeNameWorker
    {
        const string TAG = "LightChangeName/LightChangeNameWorker";

        /// <summary>
        /// Item being confirmed; cleared by OnFinished, after which a late tick throws inside its
        /// try block and ends without effect because _tcs is already null.
        /// </summary>
        private LightChangeNameItem? _item;
        private readonly System.Threading.Timer _timer;
        /// <summary>
        /// Failed checks since Start; reaching 30 ends with failure, about 30 seconds after the
        /// command at one check per second.
        /// </summary>
        private int _count;
        private TaskCompletionSource<bool>? _tcs;

        public LightChangeNameWorker()
        {
            Logger.Info(TAG);
            _timer = new System.Threading.Timer(this.TimerHandler, null, -1, -1);
            _tcs = null;
        }

        public Task<bool> Start(LightChangeNameItem item)
        {
            Logger.Info(TAG, $"item:{item}");
            _item = item;
            // inform light
            var lightUuid = _item.Light.Uuid;
            var name = _item.Name;
            var masterPin = _item.MasterPin;
            var locked = _item.Locked;
            var fixture = _item.IsFixtureNumber;
            // The item's fixture flag is passed as the helper's temporary-name argument.
            LightNameHelper.SendChangeLightNameCommand(lightUuid, name, masterPin, locked, fixture);

            _count = 0;
            // The first check runs 1000 ms after the command is sent.
            this.StartTimer();

            _tcs = new TaskCompletionSource<bool>();
            return _tcs.Task;
        }

        public void Cancel()
        {
            Logger.Info(TAG);
            StopTimer();

            // TrySetCanceled does nothing if the task has already finished; OnFinished also clears
            // _tcs.
            _tcs?.TrySetCanceled();
        }

        void StartTimer()
        {
            Logger.Info(TAG);
            SystemThreadingTimerExtensions.Change(_timer, 1000, -1);
        }

        void StopTimer()
        {
            Logger.Info(TAG);
            _timer.Stop();
        }

        void TimerHandler(object state)
        {
            Logger.Info(TAG, $"_item:{_item != null}");

            // Collects progress markers at each step and passes them along with any caught
            // exception, showing how far the tick got.
            var sb = new StringBuilder();

            try
            {
                sb.Append("a1");
                var light = _item.Light;
                var name = _item.Name;
                var masterPin = _item.MasterPin;
                var locked = _item.Locked;
                var fixtureNumber = _item.IsFixtureNumber;
                Logger.Info(TAG, $"name:"+name);

                // evaluate success
                var success = false;
                sb.Append("a2");
                // An empty fixture number means removal, which is done once the light no longer
                // has a temporary name.
                if (fixtureNumber && string.IsNullOrEmpty(name))
                {
                    sb.Append("a3");
                    success = !light.IsTemporaryName;
                }
                else if (fixtureNumber)
                {
                    // A new fixture number is done when the light reports a temporary name equal
                    // to it.
                    sb.Append("a4");
                    success = light.IsTemporaryName.Equals(fixtureNumber) && light.Name.Equals(name);
                }
                else
                {
                    // For a regular name, both the lock state and the name must match; a
                    // temporary-name light's name is its MainName.
                    sb.Append("a5");
                    var lightName = light.IsTemporaryName ? light.MainName : light.Name;
                    success = light.NameIsLocked.Equals(locked) && lightName.Equals(name);
                }
                sb.Append("a6");

                if (success)
                {
                    sb.Append("a7");
                    this.OnFinished(true);
                    return;
                }

                _count++;
                sb.Append("a8");
                // Example: with no match, failed checks 1 through 29 each resend, and the 30th
                // ends with false.
                if (_count == 30)
                {
                    this.OnFinished(false);
                    return;
                }

                // resend
                sb.Append("a9");
                // Two commands for the light, parameter 603 with the values "02" and "11", sent as
                // one batch before waiting again.
                var commands = new List<BoxCommand>();
                var target = TargetFactory.Create(light.Uuid);
                sb.Append("b1");
                var command = new BoxCommand();
                command.AddTarget(target);
                command.AddParam(603, $"{0x02:X2}");
                commands.Add(command);
                sb.Append("b2");
                command = new BoxCommand();
                command.AddTarget(target);
                command.AddParam(603, $"{0x11:X2}");
                commands.Add(command);
                sb.Append("b3");
                CoreService.Current.SendCommandsBatch(commands);
                sb.Append("b4");
                // start waiting for confirmation
                this.StartTimer();
            }
            catch (Exception e)
            {
                // Any exception ends the run with failure after the markers are reported.
                Tiamat.ShitHappens(e, sb.ToString());
                this.OnFinished(false);
            }
        }

        /// <summary>
        /// The Set target is renamed before the task completes, so it is already updated when the
        /// awaiting code resumes.
        /// </summary>
        void OnFinished(bool success)
        {
            Logger.Info(TAG, $"success:{success}");

            if (success)
            {
                SyncSoloSetName(_item.Light);
            }
            _timer?.Stop();
            _tcs?.TrySetResult(success);
            _tcs = null;
            _item = null;
        }

        private void SyncSoloSetName(ILight light)
        {
            // Looks for a Set target with the same product id that is bound to this light's uuid;
            // if there is none, nothing changes.
            var soloSet = DataService.Instance.FindTarget(t =>
            {
                return (t.Type == TargetTypes.Set) &&
                       (t.ProdId == light.ProdId) &&
                       (t.LightUuid == light.Uuid);
            });

            if (soloSet == null)
            {
                return;
            }

            // Copies the light's Name, which the change popup shows as the fixture number when the
            // light has a temporary name.
            soloSet.Name = light.Name;

            DataService.Instance.UpdateTarget(soloSet, DataService.TargetUpdateType.Full);
        }
    }
}
