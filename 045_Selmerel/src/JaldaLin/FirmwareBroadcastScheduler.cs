using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace JaldaLin
{
    /// <summary>
    /// The queue of firmware broadcasts. While the core runs (Activate) and the scheduler is not
    /// stopped, the runner hands the first unfinished task to FirmwareBroadcaster, one after the
    /// other; finished tasks keep their result in the queue until deleted.
    /// </summary>
    public class FirmwareBroadcastScheduler
    {
        private const string TAG = "FirmwareBroadcastScheduler/FirmwareBroadcastScheduler";
        private static FirmwareBroadcastScheduler _current;
        private bool _active;
        private bool _running;

        public static FirmwareBroadcastScheduler Current => _current ??= new FirmwareBroadcastScheduler();

        public ObservableCollection<FirmwareBroadcastTask> Queue { get; } = new ObservableCollection<FirmwareBroadcastTask>();

        /// <summary>
        /// Batch mode keeps the scheduler stopped until it is started by hand.
        /// </summary>
        public bool Stopped { get; private set; } = SelmerelPref.update_mode == FirmwareUpdateMode.Batch;

        /// <summary>
        /// A broadcast left unfinished is queued first again, then the runner starts.
        /// </summary>
        public Task Activate()
        {
            Logger.Info(TAG, "");
            _active = true;

            var safe = FirmwareBroadcastSafe.RestoreNotFinished();
            if (safe != null)
            {
                var key = new ProductKey(safe.ProdId, safe.HwRev);
                if (!Queue.Any(t => t.Result == null && t.Key.Equals(key) && t.Version.Equals(safe.TaskVersion)))
                {
                    Queue.Insert(0, new FirmwareBroadcastTask(key, safe.TaskVersion, true, false, safe.InstallImmediately));
                }
            }

            Runner();
            return Task.CompletedTask;
        }

        public void Deactivate()
        {
            Logger.Info(TAG, "");
            _active = false;
        }

        public void Start()
        {
            Logger.Info(TAG, "");
            Stopped = false;
            Runner();
        }

        public void Stop()
        {
            Logger.Info(TAG, "");
            Stopped = true;
            FirmwareBroadcaster.Current.Stop();
        }

        /// <summary>
        /// With overwrite, unfinished tasks of the same product are dropped first.
        /// </summary>
        public void ScheduleNewTask(ProductKey key, FirmwareVersion version, bool overwrite, bool batchModeAutoReboot, bool installImmediately)
        {
            Logger.Info(TAG, $"key:{key}, version:{version}, overwrite:{overwrite}");

            if (overwrite)
            {
                foreach (var task in Queue.Where(t => t.Result == null && t.Key.Equals(key)).ToList())
                {
                    Queue.Remove(task);
                }
            }

            Queue.Add(new FirmwareBroadcastTask(key, version, overwrite, batchModeAutoReboot, installImmediately));
            Runner();
        }

        public void DeleteAll()
        {
            Logger.Info(TAG, "");
            FirmwareBroadcaster.Current.Stop();
            Queue.Clear();
        }

        public void DeleteFinished()
        {
            Logger.Info(TAG, "");
            foreach (var task in Queue.Where(t => t.Result != null).ToList())
            {
                Queue.Remove(task);
            }
        }

        /// <summary>
        /// Runs the queue once; a second call while it runs does nothing.
        /// </summary>
        public async void Runner()
        {
            if (_running)
                return;

            _running = true;
            try
            {
                while (_active && !Stopped)
                {
                    var task = Queue.FirstOrDefault(t => t.Result == null);
                    if (task == null)
                        break;

                    await FirmwareBroadcaster.Current.Run(task);

                    // The broadcaster declined the task (busy or not active): try again later.
                    if (task.Result == null)
                        break;
                }
            }
            catch (System.Exception e)
            {
                Logger.Error(TAG, e);
            }
            finally
            {
                _running = false;
            }
        }
    }
}
