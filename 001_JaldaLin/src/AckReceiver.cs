/*
 * Polls the connected box for acknowledgement records and passes them to the lights state and to
 * registered ack observers. Start launches Worker, which creates the observer set, a cancellation
 * source and a lights observer, then loops. Each round reads acks either as plain 501 responses
 * through GetAcks or as a compressed 525 payload through GetAcksCompressed and DecompressAcks. It
 * then hands them to DataService and the observers, and waits for an interval set by the talkback
 * preference, read failures and FastMode. Stop cancels the shared source, and Worker's finally
 * tears down the state that run created.
 */
using System.Diagnostics;
using System.Text;

namespace JaldaLin;

public class AckReceiver : IAckReceiver
{
    const string TAG = "Acks/AckReceiver";

    static IAckReceiver _current;
    public static IAckReceiver Current
    {
        get => _current ?? (_current = new AckReceiver());
    }

    CancellationTokenSource _cts;
    /// <summary>
    /// Exists only while a Worker runs: Worker creates it and its finally clears it, so AddObserver
    /// before Start or after the loop ends stores nothing.
    /// </summary>
    HashSet<IAckObserver> _observers;
    int _fastQueryCounter;
    /// <summary>
    /// Once a compressed read fails, Worker and JustReadAcks use GetAcks until a new Worker run
    /// resets this flag.
    /// </summary>
    bool _compressedFailed;
    ILightsObserver _lightsObserver;

    AckReceiver()
    {
        Logger.Info(TAG, "");
    }

    public void AddObserver(IAckObserver observer)
    {
        Logger.Info(TAG, "");

        if (_observers == null)
        {
            Debugger.Break();
            return;
        }

        if (observer == null) { return; }
        if (_observers.Contains(observer)) { return; }
        _observers.Add(observer);
    }

    void IAckReceiver.RemoveObserver(IAckObserver observer)
    {
        Logger.Info(TAG, "");
        _observers?.Remove(observer);
    }

    void IAckReceiver.Start()
    {
        Logger.Info(TAG, "");
        // Worker isn't awaited, but it runs synchronously up to its first Task.Delay, so the
        // observer set, token source and lights observer exist when Start returns.
        Worker();
    }

    void IAckReceiver.Stop()
    {
        Logger.Info(TAG, "");
        _cts?.Cancel();
    }

    void IAckReceiver.FastMode()
    {
        Logger.Info(TAG, "");
        _fastQueryCounter = 10;
    }

    async Task IAckReceiver.JustReadAcks()
    {
        Logger.Info(TAG, "");

        // A one-off read that chooses the path the same way a Worker round does, with the current
        // _cts; the acks it reads go neither to DataService nor to observers.
        if (_lightsObserver is not IBridgeLightObserver || _compressedFailed)
        {
            await GetAcks(_cts);
        }
        else
        {
            DataService.Instance.LightObserver_ProcessLights();
            await GetAcksCompressed(_cts);
        }
    }

    async Task Worker()
    {
        Logger.Info(TAG, "");

        CancellationTokenSource cts = null;
        ILightsObserver lightsObserver = null;

        try
        {
            // The local copy lets finally tell whether a later Start has replaced _cts with its
            // own source.
            _cts = cts = new();
            _observers = new();
            _compressedFailed = false;
            _fastQueryCounter = 0;
            _lightsObserver = lightsObserver = CreateLightsObserver();
            lightsObserver.Start();

            await Task.Delay(1000, cts.Token);

            while (true)
            {
                Logger.Info(TAG, ">>>>>>>>>>>>AckReceiver loop >>>>>>>>>>>>");

                if (cts.IsCancellationRequested)
                {
                    throw new TaskCanceledException();
                }

                int delay = 0;

                if (!SelmerelPref.talkbackplus)
                {
                    // ak je talkback vypnuty - tak iba w8 na dalsi pokus
                    delay = 2000;
                }
                else
                {
                    var bridgeObserver = lightsObserver as IBridgeLightObserver;

                    // needs TalkbackData
                    AckDataList acks = null;

                    // The compressed path is taken only with a bridge observer, and only until a
                    // compressed read has failed once.
                    if (bridgeObserver == null || _compressedFailed)
                    {
                        acks = await GetAcks(cts);
                    }
                    else
                    {
                        DataService.Instance.LightObserver_ProcessLights();
                        acks = await GetAcksCompressed(cts);

                        if (acks != null)
                        {
                            int processingTime = acks.GetBridgeObserverTime();
                            Logger.Info(TAG, $">>> BRIDGE OBSERVER TIME:{processingTime}");

                            // Passes the box's reported processing time to the bridge observer,
                            // which restarts its wait with a delay derived from it; a time of 0 is
                            // ignored there.
                            bridgeObserver.SetDelay(processingTime);
                        }
                    }

                    // IR receiver nefunguje - comm chyba
                    if (acks == null)
                    {
                        // A null list means GetAcks failed or was cancelled. On cancellation this
                        // delay throws and ends the loop, and the continue skips the fast-mode
                        // countdown.
                        await Task.Delay(5000, cts.Token);
                        continue;
                    }

                    // when acks returned
                    if (_fastQueryCounter > 0)
                    {
                        // Example: after FastMode sets 10, the first round that returns acks
                        // leaves 9 and waits 200 ms, and the tenth leaves 0 and waits 1200 ms.
                        _fastQueryCounter--;
                    }

                    // ack-er nevracia indikatory
                    if (!acks.Any())
                    {
                        // An empty list waits 2000 ms even in fast mode, though the countdown has
                        // still dropped.
                        delay = 2000;
                    }
                    else
                    {
                        ProcessAckDataList(acks);
                    }

                    if (delay == 0)
                    {
                        delay = _fastQueryCounter > 0 ? 200 : 1200;
                    }
                }

                Logger.Info(TAG, $"_fastQueryCounter:{_fastQueryCounter}, delay:{delay}");
                await Task.Delay(delay, cts.Token);
            }
        }
        catch (TaskCanceledException ex)
        {
            Logger.Warn(TAG, ex);
        }
        catch (Exception ex)
        {
            Logger.Error(TAG, ex);
        }
        finally
        {
            // Only the run that still owns _cts clears the shared fields, so an older loop ending
            // late can't wipe a newer run's state. The lights observer is stopped in every case
            // because it belongs to this run.
            if (_cts == cts)
            {
                _cts = null;
                _observers = null;
            }
            lightsObserver?.Stop();

            Logger.Info(TAG, "------ AckReceiver finally ------");
        }
    }

    static async Task<AckDataList> GetAcks(CancellationTokenSource cts)
    {
        try
        {
            Logger.Info(TAG, "");

            var command = new BoxCommand { IsNoTargetCommand = true };
            command.AddParam(501, 2);

            if (cts == null)
            {
                Debugger.Break();
            }

            AckDataList result = new();

            while (true)
            {
                Logger.Info(TAG, "call Async_SendCommand 501...");

                // check
                var response = await CoreService.Current.Async_SendCommand(501, command, cts, 1500);
                if (cts != null && cts.IsCancellationRequested)
                {
                    Logger.Info(TAG, "CANCELLED");
                    throw new Exception("CANCELLED");
                }

                // A null response resends the same command right away.
                if (response == null)
                {
                    Logger.Info(TAG, "response null, continue!!!!!!");
                    continue;
                }

                var array = response.All(501).ToList();
                bool readAgain = false;
                foreach (var item in array)
                {
                    // An entry stamped 1 makes the loop read again after 100 ms; entries stamped 0
                    // or 1, and empty entries, are left out of the result.
                    AckData ack = AckData.Parse(item);
                    if (ack.timestamp == 1)
                    {
                        readAgain = true;
                    }

                    bool ackOk = true
                        && !(ack.timestamp == 1 || ack.timestamp == 0)
                        && !ack.IsEmpty
                        ;
                    if (ackOk)
                    {
                        result.Add(ack);
                    }
                }

                if (!readAgain)
                {
                    break;
                }

                await Task.Delay(100, cts.Token);
            }

            return result;
        }
        catch (Exception)
        {
            // Every failure, cancellation included, yields null, which Worker treats as a
            // communication error.
            return null;
        }
    }

    async Task<AckDataList> GetAcksCompressed(CancellationTokenSource cts)
    {
        // Acks accumulate across repeated reads, and this list is returned even after a failure,
        // so the caller keeps what was read before it.
        AckDataList result = new();

        try
        {
            while (true)
            {
                var command = new BoxCommand { IsNoTargetCommand = true };
                command.AddParam(525, 30);

                if (cts == null)
                {
                    cts = new();
                }

                var response = await CoreService.Current.Async_SendCommand(525, command, cts, 5000);
                if (response == null)
                {
                    throw new Exception($"s525 without response");
                }

                // decompress
                var hex = response.Get(525);
                bool readAgain = DecompressAcks(result, hex);
                if (!readAgain)
                {
                    break;
                }

                await Task.Delay(100, cts.Token);
            }
        }
        catch (TaskCanceledException)
        {
        }
        catch (Exception ex)
        {
            // Any failure other than cancellation switches this receiver to the uncompressed path
            // for the rest of the Worker run.
            _compressedFailed = true;
            Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
            Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
            Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
            Logger.Warn(TAG, ex);
            Logger.Info(TAG, "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
            Logger.Info(TAG, "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
            Logger.Info(TAG, "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
        }

        return result;
    }

    static bool DecompressAcks(List<AckData> result, string hex)
    {
        try
        {
            if (hex == null)
            {
                throw new Exception($"s525 without payload (hex is null)");
            }

            var bytes = HexConvert.GetBytes(hex, length: 0);
            if (bytes == null || bytes.Length == 0)
            {
                throw new Exception($"s525 without payload (empty)");
            }

            var b = bytes[0];

            // A first byte of 0x78 marks a payload that ZipTools inflates into a 2000-byte buffer.
            // Byte 0 holds the ack count, bit 0 of byte 1 is the read-again flag, and 65-byte
            // records start at offset 2.
            if (b == 0x78)
            {
                byte[] output = new byte[2000];
                ZipTools.Decompress(bytes, output);

                var count = output[0];
                bool readAgain = (output[1] & 1) != 0;

                const int ackSize = 65;
                const int ackHeaderPosition = 2;
                // Example: 30 records end at 2 + 30 * 65 = 1952, inside the buffer, while 31 would
                // need 2017 bytes and are rejected.
                if (ackHeaderPosition + count * ackSize > output.Length)
                {
                    throw new Exception($"ack count out of range in s525 response:{count}");
                }

                int position = ackHeaderPosition;
                for (int i = 0; i < count; i++)
                {
                    var item = new AckData(output, position, BridgeData.Current.CheckFirmwareVersion_5_14_0());
                    result.Add(item);

                    position += ackSize;
                }

                return readAgain;
            }

            const byte exceptionHeader = 0xff;
            // A first byte of 0xff carries ASCII error text from byte 1 up to the first zero byte
            // or the end. For example, 0xff, 'O', 'K', 0 throws the message OK, which
            // GetAcksCompressed's catch handles.
            if (b == exceptionHeader)
            {
                const int payloadPosition = 1;
                var errEnd = Array.IndexOf(bytes, (byte)0, payloadPosition);
                if (errEnd < 0)
                {
                    errEnd = bytes.Length;
                }

                var errValueLength = errEnd - payloadPosition;
                var message = Encoding.ASCII.GetString(bytes, payloadPosition, errValueLength);
                throw new Exception(message);
            }

            throw new Exception($"unknown signature in s525 response:{b}");
        }
        catch (Exception)
        {
            Debugger.Break();
            throw;
        }
    }

    void ProcessAckDataList(AckDataList acks)
    {
        try
        {
            Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
            foreach (var item in acks)
            {
                Logger.Info(TAG, $"ACK:{item}");
            }
            Logger.Info(TAG, "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");

            // lights & boxes
            var service = DataService.Instance;
            service.UpdateLightsFromAckDataList(acks);

            // for observers:
            foreach (var observer in new HashSet<IAckObserver>(_observers))
            {
                // Observers are iterated over a copy of the set, so a callback may add or remove
                // observers. An IAckObserver2 gets the whole list in one call, and any other
                // observer gets one call per ack.
                if (observer is IAckObserver2 observer2)
                {
                    observer2.OnAcksReceived(acks);
                }
                else
                {
                    foreach (var item in acks)
                    {
                        observer.OnAckReceived(item);
                    }
                }
            }
        }
        catch (Exception)
        {
            Debugger.Break();
            throw;
        }
    }

    ILightsObserver CreateLightsObserver()
    {
        bool bridge = BridgeData.Current.CheckFirmwareVersion(5, 12, 87);
        bool binOff = !BinModeHelper.Enabled;
        bool simulation = BridgeData.Current.IsSimulation();
        // The bridge observer is chosen only when the firmware check for 5, 12, 87 passes, bin
        // mode is enabled and the bridge isn't a simulation; otherwise LightsObserver is used.
        if (binOff || simulation)
        {
            bridge = false;
        }

        Logger.Info(TAG, $"bridge:{bridge}, binOff:{binOff}");
        return bridge ? new BridgeLightObserver() : new LightsObserver();
    }

    public void SetLightsObserverMode(LightsObserverMode mode)
    {
        // Both forwarders do nothing before the first Worker run has created a lights observer.
        _lightsObserver?.SetMode(mode);
    }

    public void DelayLightsObserver()
    {
        _lightsObserver?.Delay();
    }
}
