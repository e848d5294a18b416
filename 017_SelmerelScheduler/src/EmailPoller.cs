using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Base;
using Rebex.Mail;
using System.Net.Sockets;

namespace Selmerel.Scheduler
{
    /// <summary>
    /// Poller for mailbox-drop schedules, created by SchedulePollerFactory.
    /// </summary>
    internal class EmailPoller : DataContracts.BasePoller, IFileArrivalPoller, IDisposable
    {
        /// <summary>
        /// This locker ensures that the Email Poller does not read files if the same schedule has downloaded 
        /// and is in the process of being renamed so that the Poller thinks its one of the unconsumed files.
        /// </summary>
        private static readonly object Locker = new object();
        private IServerComponentHost _host;
        private readonly EmailFilters _emailFilters;
        private readonly EmailConnectInfo _emailConnectInfo;

        public EmailPoller(RunOnEmailDropSchedule schedule, IServerComponentHost host) : base(schedule.DirectoryToWatch)
        {
            _host = host;
            _emailFilters = schedule.EmailFilters;
            _emailConnectInfo = schedule.EmailConnectInfo;
            PollingIntervalInSeconds = schedule.PollingIntervalInSeconds;
        }

        /// <summary>
        /// Lists one "em:\" path per attachment of each mail the filters select.
        /// </summary>
        protected override FileInfoWrapper[] GetFiles()
        {
            lock (Locker)
            {
                var emailPath = new EmailPath { OnRaiseServerEvent = serverEvent => _host.RaiseServerEvent(serverEvent) };
                var result = new List<FileInfoWrapper>();
                foreach (var mail in emailPath.GetList(_emailConnectInfo, _emailFilters))
                {
                    foreach (var filePath in mail.Split(','))
                    {
                        result.Add(new FileInfoWrapper(filePath, DateTime.Now));
                    }
                }
                return result.ToArray();
            }
        }

        /// <summary>
        /// Builds the cache lazily with an empty file list, so the first poll has nothing recorded
        /// as already consumed.
        /// </summary>
        protected override void EnsureCache()
        {
            if (FileCache == null)
                FileCache = new FileCache(new List<FileInfoWrapper>().ToArray());
        }
    }
}
