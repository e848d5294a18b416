/*
 * Sends requests to the bridge one at a time. Callers push requests under a lock. A long-running
 * background task repeatedly removes faulted or expired entries and, when none is in flight,
 * builds and sends the head request's raw string. It then waits on an auto-reset event that
 * PushRequest and ProcessResponse set. ProcessResponse marks the in-flight request as done or
 * faulted. Outside developer mode, once a response has been parsed, more than ten seconds online
 * without another parsed response disconnects the bridge on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Networking;


namespace JaldaLin
{
    public class CoreServiceQueue
    {
        private const string TAG = "CoreService/CoreServiceQueue";		
        private readonly CoreService _service;
        private readonly CoreServiceProcessor _processor;

        private readonly List<CoreServiceRequest> _queue;
        private CoreServiceRequest _currentRequest;

        private readonly AutoResetEvent _autoResetEvent;
        /// <summary>
        /// Holds the TickCount of the last parsed response. 0 means none yet, or a reset by
        /// Offline, and keeps the watchdog off.
        /// </summary>
        private int _lastParsedResponseTick;

        private readonly object _locker = new object();

        public CoreServiceQueue(CoreService service)
        {
			Logger.Info(TAG, "", ".ctor");
			
            _service = service;
            _processor = new CoreServiceProcessor(_service);

            _queue = new List<CoreServiceRequest>();
            _autoResetEvent = new AutoResetEvent(false);

            Task.Factory.StartNew(ProcessingThread, TaskCreationOptions.LongRunning);
        }

        public void Reset()
        {
			Logger.Info(TAG, "", "Reset");

            lock (_locker)
            {
				Logger.Info(TAG, "clearing...", "Reset");
				
                _queue.Clear();
                _currentRequest = null;
            }
        }

        public int Count()
        {
            return _queue.Count;
        }

        public void PushRequest(CoreServiceRequest request)
        {
			Logger.Info(TAG, $"request:{request}", "PushRequest");

            lock (_locker)
            {
                // Front requests jump ahead of waiting ones. A request already in flight stays
                // current, since it is tracked separately.
                if (request.SendToFront)
                {
                    _queue.Insert(0, request);
                }
                else
                {
                    _queue.Add(request);
                }
            }

            _autoResetEvent.Set();
        }

        private void ProcessingThread()
        {
            while (true)
            {
                lock (_locker)
                {
                    try
                    {
                        Process();
                    }
                    catch (Exception)
                    {
                        Debugger.Break();
                    }
                }

                // The thread waits only while a request is in flight, for at most its remaining
                // lifetime, with negative values clamped to 0. A push or a response wakes it
                // early.
                int waitTimeout = -1;
                if (_currentRequest != null)
                {
                    waitTimeout = _currentRequest.LifeTime;
                    if (waitTimeout < 0)
                    {
                        waitTimeout = 0;
                    }

                    _autoResetEvent.WaitOne(waitTimeout);
                }
            }
        }

        private void RemoveFaultedRequests()
        {
            // Entries over their transmit limit, faulted without retransmit, or past their
            // lifetime are marked. Every marked entry is then removed, including ones
            // ProcessResponse marked as answered.
            foreach (var r in _queue)
            {
                bool val = r.IsFaultedOrTimeout; 
                if (val)
                {
                    Logger.Info(TAG, $"toDelete:{val}, request:{r}", "RemoveFaultedRequests");
                    
                    r.ToDelete = true;
                }
            }

            _queue.RemoveAll(r => r.ToDelete);

            // Clearing the current request lets the next Process send the new head.
            if (_currentRequest != null && _currentRequest.ToDelete)
            {
                _currentRequest = null;
            }
        }

        public void Offline()
        {
            _lastParsedResponseTick = 0;
        }

        private void Process()
        {
            RemoveFaultedRequests();

            if (!SystemInfo.Current.DeveloperMode)
            {
                if (_service.State == CoreServiceState.Online && _lastParsedResponseTick != 0)
                {
                    // For example, a last parse at tick 50000 and a current tick of 61000 give
                    // 11000, which is over the 10000 limit.
                    var delta = Environment.TickCount - _lastParsedResponseTick;
                    if (delta > 10000)
                    {
                        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread((() =>
                        {
                            BridgeService.Current.Disconnect(false, "queue 10s timeout");
                        }));
                    }
                }
            }

            // Only one request is in flight, and it stays at the head of the queue until it is
            // marked and removed.
            if (_currentRequest != null)
            {
                return;
            }

            bool isConnectedToWLAN = BridgeData.Current.IsConnected;
            if (!isConnectedToWLAN)
            {
                return;
            }
            
            // The head is sent but not dequeued. Its raw string is built on the first send and
            // reused after that.
            _currentRequest = _queue.FirstOrDefault();

            if (_currentRequest != null)
            {
                if (string.IsNullOrEmpty(_currentRequest.RawString))
                {
                    _processor.BuildRequestRawString(_currentRequest);
                }

                _currentRequest.TransmitCount++;

                string s = _currentRequest.RawString;
				
				Logger.Info(TAG, $"rawString:{s}", "Process");

                _service.SendRawString(s);
            }
        }

        public void ProcessResponse(bool parsed, bool faulted)
        {
            lock (_locker)
            {
                if (_currentRequest == null)
                {
                    return;
                }

                // A parsed reply both completes the request and feeds the watchdog. A faulted one
                // is only flagged, and RemoveFaultedRequests decides whether it goes.
                if (parsed)
                {
                    _lastParsedResponseTick = Environment.TickCount;
                    _currentRequest.ToDelete = true;
                }
                else if (faulted)
                {
                    _currentRequest.IsFaulted = true;
                }
            }

            _autoResetEvent.Set();
        }
    }
}
