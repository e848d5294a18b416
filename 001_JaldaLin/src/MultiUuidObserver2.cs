/*
 * Sends a set of commands, each aimed at a single light, and tracks each one until its ack
 * arrives, it is reported failed or it times out. Progress and the final failure count go to
 * MultiUuidSenderAsync. Start registers with AckReceiver and builds the Queue, then loops every
 * 1000. When nothing is in flight it sends up to 10 New commands, then publishes progress and
 * marks in-flight items older than 15000 as Failed. The loop ends once every item is Success or
 * Failed. The finally block unregisters and calls OnFinished, after which GetRetryCommands yields
 * the commands that did not succeed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin;

public class MultiUuidObserver2 : IMultiUuidObserver, IAckObserver, IAckObserver2
{
    private readonly MultiUuidSenderAsync _sender;
    private CancellationTokenSource _cts;
    private Queue _queue;

    public MultiUuidObserver2(MultiUuidSenderAsync sender)
    {
        _sender = sender;
    }

    private Queue CreateQueue(IEnumerable<BoxCommand> commands)
    {
        try
        {
            var q = new Queue();
            foreach (var c in commands)
            {
                var target = c.TargetList?.FirstOrDefault();
                // Every command must target a single light (Uuid target); otherwise the whole queue is
                // refused and CreateQueue returns null.
                if (target == null || target.Type != TargetTypes.Uuid)
                {
                    throw new Exception();
                }
            
                // Each accepted command's first target gets IsSpecialUuid set before anything is
                // sent.
                target.IsSpecialUuid = true;
                
                // Param 603 is parsed as hex into the ack type the reply must carry, so "0D" gives
                // 13. Malformed input throws and lands in the catch below, refusing the whole
                // queue.
                var ackType = int.Parse(c.Params[603], NumberStyles.HexNumber);
            
                var item = new Queue.Item
                {
                    Uuid = target.LightUuid,
                    AckType = ackType,
                    Command = c,
                    State = Queue.Item.States.New
                };
                q.Add(item);
            }

            return q;
        }
        catch (Exception)
        {
            System.Diagnostics.Debugger.Break();
            return null;
        }
    }
    
    public async void Start(IEnumerable<BoxCommand> commands)
    {
        // Added before the try, and the finally block removes it on every exit from the try.
        AckReceiver.Current.AddObserver(this);
        
        var cancelled = false;
        
        try
        {
            // A leftover _cts only triggers a debugger break, and it is then replaced.
            if (_cts != null)
            {
                System.Diagnostics.Debugger.Break();
            }
                
            _cts = new CancellationTokenSource();
            _queue = CreateQueue(commands);
            if (_queue == null)
            {
                // Returning here still runs finally, so OnFinished is called even though nothing
                // was sent.
                return;
            }
                
            while (true)
            {
                // New commands go out only when nothing is Transmitting, so at most 10 are in
                // flight. For example, 25 commands go out as 10, 10 and 5, each batch after the
                // previous one settles.
                if (!_queue.IsTransmitting())
                {
                    var items = _queue.GetTransmitCommands().ToArray();
                    if (items.Length > 0)
                    {
                        CoreService.Current.SendCommandsBatch(items);
                    }

                }

                var completed = _queue.GetCompleted();
                var total = _queue.GetTotal();
                // Failed items already count as completed here, and 0 is passed for the failed
                // argument.
                _sender.OnProgress(completed, 0, total);
                if (_queue.IsFinished())
                {
                    await Task.Delay(1000, _cts.Token);
                    break;
                }

                await Task.Delay(1000, _cts.Token);
                    
                // Clear only fails in-flight items older than 15000. It never removes items.
                _queue.Clear();
            }
        }
        catch (TaskCanceledException)
        {
            // Stop cancels a pending Task.Delay, which throws TaskCanceledException.
            cancelled = true;
        }
        catch (Exception)
        {
            System.Diagnostics.Debugger.Break();
        }

        finally
        {
            AckReceiver.Current.RemoveObserver(this);
            _cts = null;
            // A cancel or a refused queue reports -1 so the caller does not treat it as failed lights to retry.
            var failed = cancelled || _queue == null ? -1 : _queue.GetFailed(); 
            // GetFailed counts every item not in Success, so items left New or Transmitting by an
            // unexpected exception also count.
            _sender.OnFinished(failed);
        }
    }

    public void Stop()
    {
        _cts?.Cancel();
    }

    public IEnumerable<BoxCommand> GetRetryCommands()
    {
        // Meant for use after Start has finished. _queue is not cleared in finally, so the items
        // of the last run are still available.
        return _queue.GetRetryCommands();
    }

    void IAckObserver.OnAckReceived(AckData ack)
    {
        _queue.OnAckReceived(ack);
    }

    void IAckObserver2.OnAcksReceived(AckDataList acks)
    {
        // Each ack in a batch is applied exactly as a single ack would be.
        foreach (var ack in acks)
        {
            _queue.OnAckReceived(ack);
        }
    }

    private class Queue
    {
        private readonly List<Item> _items;

        public Queue()
        {
            _items = new List<Item>();
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine("{{{{{");
            for(int i=0;i< _items.Count;i++)
            {
                sb.AppendLine($"{i}) {_items[i]}");
            }
            sb.AppendLine("}}}}}");
            return sb.ToString();
        }
        
        public void Add(Item item)
        {
            _items.Add(item);
        }

        /// <summary>
        /// The query is lazy: states are read when the result is enumerated, not when the method is
        /// called.
        /// </summary>
        public IEnumerable<BoxCommand> GetRetryCommands()
        {
            return _items
                .Where(i => i.State != Item.States.Success)
                .Select(i => i.Command);
        }

        public IEnumerable<BoxCommand> GetTransmitCommands()
        {
            // ToArray fixes the selection before the states change. Without it, the lazy Where
            // would run again after the items became Transmitting and find none.
            var items = _items
                .Where(i => i.State == Item.States.New)
                .Take(10)
                .ToArray();
            
            foreach (var item in items)
            {
                item.State = Item.States.Transmitting;
                item.Timestamp = Environment.TickCount;
            }
            
            return items.Select(i => i.Command);
        }

        public void Clear()
        {
            // ToList snapshots the Transmitting items before any of them change state.
            var list = _items.Where(i => i.State == Item.States.Transmitting).ToList();
            foreach (var item in list)
            {
                // For example, an item sent at tick 1000 becomes Failed at the first Clear after
                // tick 16000.
                if (Environment.TickCount - item.Timestamp > 15000)
                {
                    item.State = Item.States.Failed;
                }
            }
        }

        public int GetTotal()
        {
            return _items.Count;
        }

        public int GetCompleted()
        {
            return _items.Count(i => i.State == Item.States.Success || i.State == Item.States.Failed);
        }

        public int GetFailed()
        {
            return _items.Count(i => i.State != Item.States.Success);
        }

        public bool IsTransmitting()
        {
            return _items.Any(i => i.State == Item.States.Transmitting);
        }
        
        public bool IsFinished()
        {
            return _items.All(i => i.State == Item.States.Success || i.State == Item.States.Failed);
        }

        public void OnAckReceived(AckData data) 
        {
            // Only acks flagged isSpecial are considered.
            if (!data.isSpecial)
            {
                return;
            }
            
            // rssi 127 fails every item for that uuid whatever its ack type, while other acks
            // succeed only the item with the matching ack type. A later ack can still change an
            // item that is already Failed or Success.
            var isFailed = data.rssi == 127;
            foreach (var item in _items)
            {
                if (item.Uuid == data.uuid)
                {
                    if (isFailed)
                    {
                        item.State = Item.States.Failed;
                    }
                    else if (item.AckType == data.ackType)
                    {
                        item.State = Item.States.Success;
                    }
                }
            }
        }
        
        public class Item
        {
            public BoxCommand Command;
            public int Timestamp;
            public long Uuid;
            public int AckType;
            public States State;

            public override string ToString()
            {
                return $"Timestamp:{Timestamp}, Uuid:{Uuid}, AckType:{AckType}, State:{State}";
            }
            
            public enum States
            {
                New,
                Transmitting,
                Failed,
                Success
            }
        }
    }
}
