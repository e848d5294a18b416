/*
 * Runs a repeating timer that, once the multitenant database is set up, writes a service heartbeat
 * and refreshes whether this service is the primary poller. After a successful beat the interval
 * goes back to 5 seconds. After a failed one it doubles, up to one minute. The timer starts in
 * OnStart and is disposed in OnClose.
 */
using System;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.MultitenantLandlordService;
using Selmerel.Oql;
using Selmerel.Transfer;
using Polly;
using Polly.Timeout;

namespace Selmerel.DataTransfer
{
    public class ServiceHeart : ProcessorBase
    {
        private static readonly long HeartBeatInterval = (long)TimeSpan.FromSeconds(5).TotalMilliseconds;
        private static readonly long MaxBackoff = (long)TimeSpan.FromMinutes(1).TotalMilliseconds;

        private readonly SelmerelTimer _timer;

        public delegate void TerminateService();
        public TerminateService OnTerminateService;
        
        /// <summary>
        /// A new persister is made on each access. A missing MultitenantConfig throws inside Beat,
        /// lands in the general catch and counts as a failure.
        /// </summary>
        private static ServiceInfoPersister ServiceInfoPersister => new(JaldaLinContext.MultitenantConfig.TenantDbInfo);
        
        private long _currentInterval = HeartBeatInterval;
        
        public ServiceHeart()
        {
            _timer = new SelmerelTimer(HeartBeatInterval);
            _timer.Elapsed += Beat;
        }

        private void Beat(object sender, EventArgs e)
        {
            // The interval is left unchanged while the database is not set up.
            if (!JaldaLinContext.IsMultiTenantDbSetup)
                return;
            
            var success = false;
            
            try
            {
                ServiceInfoPersister.HeartBeat();
                // This is assigned only when HeartBeat did not throw.
                JaldaLinContext.IsPrimaryPoller = ServiceInfoPersister.IsCurrentServicePrimaryPoller();
                success = true;
            }

            catch(DbProviderException dbEx)
            {
                JaldaLinContext.EventManager.RaiseEvent(new Selmerel.Events.ErrorEvents.HandledExceptionEvent(dbEx));
            }
            catch (Exception exception)
            {
                // Suppressed Exception
                Console.WriteLine(exception);
            }

            // Example: repeated failures go 5000, 10000, 20000, 40000, then stay at 60000 ms.
            _currentInterval = success ? HeartBeatInterval : Math.Min(_currentInterval * 2, MaxBackoff);

            _timer.Interval = _currentInterval;
        }

        private void StopApplication()
        {
            OnTerminateService?.Invoke();
        }

        protected override void OnStart() => _timer.Start();

        protected override void OnClose() => _timer.DisposeTimer();

        protected override void Dispose(bool disposing)
        {
            _timer.Elapsed -= Beat;
            _timer.Dispose();
        }
    }
}
