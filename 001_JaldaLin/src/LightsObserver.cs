/*
 * Runs a background loop that requests ack data from lights that still lack info, name or sets, or
 * that are flagged for update, and tracks which requests are answered. Each pass takes items from
 * LightsObserverSource and queues (uuid, ack type) pairs in the inner Queue. It encodes them into
 * one BoxCommand under param 606, then waits on _tcs with a timeout. Incoming acks mark queue
 * entries Success and pass through AckThrottler, which calls back OnAckReceivedResult. Worker's
 * finally block nulls all state, so a later Start begins fresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin;

public class LightsObserver : ILightsObserver, IAckObserver, IAckObserver2
{
    private const string TAG = "Acks/LightsObserver";
    private LightsObserverSource _source;
    private Queue _queue;
    private CancellationTokenSource _cts;
    /// <summary>
    /// Delay completes this with true and OnAckReceivedResult with false. It is recreated on each
    /// pass before the command goes out, so acks for that pass complete the current wait.
    /// </summary>
    private TaskCompletionSource<bool> _tcs;
    private AckThrottler _throttler;
    /// <summary>
    /// Sets the ack wait to 15000 for Initial and 5000 otherwise. Worker resets it to Update each
    /// time it starts.
    /// </summary>
    private LightsObserverMode _mode;
    /// <summary>
    /// Set once Worker has built its state and cleared in finally. Ack callbacks return early while
    /// it is false, because _queue and _source are null then.
    /// </summary>
    private bool _working;
    
    public LightsObserver()
    {
        Logger.Info(TAG);
    }

    void ILightsObserver.SetMode(LightsObserverMode mode)
    {
        Logger.Info(TAG, $"mode:{mode}");
        _mode = mode;
    }

    public void Start()
    {
        Logger.Info(TAG, "!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
        
        // A leftover _cts or _tcs from an earlier run only triggers a debugger break. Execution
        // continues and _cts is replaced.
        if (_cts != null || _tcs != null)
        {
            System.Diagnostics.Debugger.Break();
        }
        
        _cts = new CancellationTokenSource();
        
        // Worker is async void, so Start returns at its first await, and every error is handled
        // inside Worker.
        Worker();
    }

    public void Delay()
    {
        // Completes the current wait with true, which makes Worker pause a further 4000 before its
        // next pass. It does nothing when no wait source exists.
        _tcs?.TrySetResult(true);
    }

    public void Stop()
    {
        Logger.Info(TAG, "!!!!!!!!!!!!!!!!!!!!!!!!!!!");
        
        // Cancellation surfaces in Worker as an exception from Task.Delay or the ack wait, and
        // lands in its catch and finally blocks. The check at the top of the loop also exits.
        _cts?.Cancel();
    }
    
    private async void Worker()
    {
        try
        {
            // State is created here and nulled in finally, so each Start gets a fresh source,
            // queue and throttler.
            _source = new LightsObserverSource();
            _queue = new Queue();
            _throttler = new AckThrottler(this);
            _mode = LightsObserverMode.Update;
            _working = true;

            while (true)
            {
                Logger.Info(TAG, ">>>>>>>>>>> LightsObserver Loop... >>>>>>>>>>>>>>>>>");

                if (_cts.IsCancellationRequested)
                {
                    break;
                }

                // Runs on every pass, even when the ack phase below is skipped.
                DataService.Instance.LightObserver_ProcessLights();
                
                // While CoreService reports HighPriority or the talkbackplus preference is off, no
                // acks are requested and the loop tries again after 5000.
                if (CoreService.Current.HighPriority || !SelmerelPref.talkbackplus)
                {
                    await Task.Delay(5000, _cts.Token);
                    continue;
                }

                // Drops answered entries and New entries older than 5000, so recent unanswered
                // requests still count toward IsFull.
                _queue.Clear();

                var items = _source.FindItems().ToArray();

                // FindItems has already used the old value to resume after that uuid. The field is
                // reset here and set again after the scan.
                _source.LastUuid = 0;
                var inserted = "";
                long nextUuid = 0;
                
                foreach (var item in items)
                {
                    var uuid = item.Uuid;
                    // Lights with a name get up to 1800 retry rounds and others get 16. For
                    // example, a nameless light with Retries 16 is still handled, while one with
                    // 17 is skipped.
                    var maxRetries = item.NameReceived ? 1800 : 16;
                    if (item.Retries <= maxRetries)
                    {
                        item.ToUpdate = true;
                        
                        // Acks are only requested while Retries is at most 18. A named light past
                        // that point keeps having its retry count raised but gets no new request.
                        if (item.Retries <= 18)
                        {
                            if (item.Ack1)
                            {
                                inserted += AddAck(uuid, 1);
                            }
                            if (item.Ack2)
                            {
                                inserted += AddAck(uuid, 2);
                            }
                            if (item.Ack13)
                            {
                                inserted += AddAck(uuid, 13);
                            }
                            if (item.Ack14)
                            {
                                inserted += AddAck(uuid, 14);
                            }
                        }
                    }
                    
                    // Once more than 15 New entries are queued, the uuid of the light just handled
                    // becomes the point where the next pass resumes.
                    if (_queue.IsFull)
                    {
                        nextUuid = uuid;
                        break;
                    }
                }

                // Zero means the scan reached the end of the list, so the next pass starts from
                // the first light, unless a light has uuid 0.
                _source.LastUuid = nextUuid;
                // Hands the retry counts of every item marked ToUpdate to
                // DataService.IncreaseLightsRetries.
                LightsObserverSource.ProcessUpdates2(items);

                if (nextUuid == 0)
                {
                    // Called only after a pass that reached the end of the list.
                    DataService.Instance.SetLightsUpdateNowForOne();
                }

                // wait...
                _tcs = new TaskCompletionSource<bool>();
                
                // send
                if (inserted.Length > 0)
                {
                    Logger.Info(TAG, "SEND ACK:"+inserted);
                    var batch = new BoxCommand()
                    {
                        IsLightsObserverCommand = true,
                        IsNoTargetCommand = true
                    };
                    // The value is the concatenation of the codes built by AddAck for this pass.
                    batch.AddParam(606, inserted);
                    CoreService.Current.SendCommand(batch, true);
                }
                
                // wait for ack
                var timeout = _mode == LightsObserverMode.Initial ? 15000 : 5000;

                // When the wait helper reports true, which Delay produces, the loop pauses another
                // 4000 before the next pass.
                if (await _tcs.Task.WaitForTaskWithTimeout2(timeout, _cts.Token, "lo"))
                {
                    await Task.Delay(4000, _cts.Token);
                } 
            }
        }
        catch (TaskCanceledException e)
        {
            // TaskCanceledException derives from OperationCanceledException, so it has to be
            // caught first. Both mean a stop and are logged only as warnings.
            Logger.Warn(TAG, e);
        }
        catch (OperationCanceledException e)
        {
            Logger.Warn(TAG, e);
        }
        catch (Exception e)
        {
            Logger.Error(TAG, e);
        }
        finally
        {
            // Ack callbacks arriving after this see _working as false and return before touching
            // the nulled fields.
            _working = false;
            _cts = null;
            _tcs = null;
            _queue = null;
            _source = null;
            _throttler = null;
            Logger.Info(TAG, "----------- LightsObserver finally ------------");
        }
    }

    private string AddAck(long uuid, int ack)
    {
        _queue.Add(uuid, ack);
        // Each code is the uuid in hex padded to at least 8 digits plus the ack type in 2 hex
        // digits. For example, uuid 0x1A2B and ack 13 give 00001A2B0D.
        return $"{uuid:X8}{ack:X2}";
    }

    void IAckObserver.OnAckReceived(AckData ack)
    {
        if (!_working)
        {
            return;
        }
             
        // An ack with rssi 127 is ignored, so it never marks a queued request Success.
        if (ack.rssi == 127)
        {
            return;
        }

        // Only acks that match a queued uuid and ack type trigger the throttled check.
        if (!_queue.OnAckReceived(ack))
        {
            return;
        }

        // The call goes through AckThrottler, which was built with 1000, before
        // OnAckReceivedResult runs.
        _throttler.OnAckReceivedResult();
    }

    void IAckObserver2.OnAcksReceived(AckDataList acks)
    {
        if (!_working)
        {
            return;
        }
        
        // True if any ack in the batch matched a queued entry.
        if (!_queue.OnAcksReceived(acks))
        {
            return;
        }

        _throttler.OnAckReceivedResult();
    }
    
    private void OnAckReceivedResult()
    {
        if (!_working)
        {
            return;
        }
        
        // Completes the wait with false only when nothing is queued and a resume uuid exists,
        // meaning lights remain for the next pass.
        if (_queue.IsEmpty && _source.LastUuid > 0)
        {
            _tcs?.TrySetResult(false);
        }
    }

    /// <summary>
    /// Routes throttled sends back to the owning observer's private OnAckReceivedResult.
    /// </summary>
    private class AckThrottler : GenericThrottler
    {
        private readonly LightsObserver _parent;
        
        public AckThrottler(LightsObserver parent) : base(1000)
        {
            _parent = parent;
        }

        public void OnAckReceivedResult()
        {
            QueueSend();
        }

        protected override void OnSend()
        {
            _parent.OnAckReceivedResult();
        }
    }
    
    /// <summary>
    /// Holds requested (uuid, ack type) pairs. Its lock is needed because both the Worker loop and
    /// the ack callbacks change the list.
    /// </summary>
    private class Queue
    {
        private readonly object _locker;
        private readonly List<Item> _items;

        public Queue()
        {
            _locker = new object();
            _items = new List<Item>();
        }

        /// <summary>
        /// Counts only New entries, so 16 or more unanswered requests stop the scan.
        /// </summary>
        public bool IsFull => _items.Count(i => i.State == States.New) > 15;
        public bool IsEmpty => _items.Count == 0;
        
        private void Dump()
        {
            Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
            foreach (var item in _items)
            {
                Logger.Info(TAG, $"item:{item}");
            }
            Logger.Info(TAG, "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
        }
        
        public void Clear()
        {               
            lock (_locker)
            {
                Logger.Info(TAG);
                Dump();
                var ticks = Environment.TickCount;
                // For example, an entry added at tick 1000 that is still New is dropped by a Clear
                // after tick 6000.
                _items.RemoveAll(i => i.State == States.Success || (i.State == States.New && ticks-i.Timestamp > 5000));
                Dump();
            }
        }

        public void Add(long uuid, int ackType)
        {
            lock (_locker)
            {
                // An existing entry keeps its original Timestamp, so requesting the same pair
                // again does not reset its age.
                var item = FindItem(uuid, ackType);
                if (item == null)
                {
                    item = new Item
                    {
                        Timestamp = Environment.TickCount,
                        Uuid = uuid,
                        AckType = ackType,
                        State = States.New
                    };
                }

                _items.Add(item);
            }
        }

        public bool OnAckReceived(AckData ack)
        {
            lock (_locker)
            {
                // FindItem returns the first entry for the pair, so only that entry is marked.
                var item = FindItem(ack.uuid, ack.ackType);
                if (item == null)
                {
                    return false;
                }

                item.State = States.Success;
                return true;
            }
        }

        public bool OnAcksReceived(AckDataList acks)
        {
            lock (_locker)
            {
                // One match is enough to return true, so a single throttled check covers the whole
                // batch.
                var atLeastOne = false;
                foreach (var ack in acks)
                {
                    var item = FindItem(ack.uuid, ack.ackType);
                    if (item != null)
                    {
                        item.State = States.Success;
                        atLeastOne = true;
                    }
                }

                return atLeastOne;
            }
        }

        private Item FindItem(long uuid, int ackType)
        {
            // Called only from methods that already hold _locker.
            var x = _items.FirstOrDefault(i => i.Uuid.Equals(uuid) && i.AckType.Equals(ackType));
            return x;
        }

        private class Item
        {
            /// <summary>
            /// Environment.TickCount when the entry was first created. Clear compares it against
            /// the 5000 age limit.
            /// </summary>
            public int Timestamp;
            public long Uuid;
            public int AckType;
            public States State;

            public override string ToString()
            {
                return $"UUid:{Uuid}, AckType:{AckType}, State:{State}, Age:{Environment.TickCount-Timestamp}";
            }
        }

        private enum States
        {
            New,
            Success
        }
    }
}
