/*
 * Runs one broadcast of the serialized layers to the box over a command protocol. RunBroadcast
 * checks its gates and serializes the layers. RunBroadcastImpl then announces size and CRC, polls
 * for a broadcast id, uploads chunks with a per-chunk CRC check, and polls until the box reports
 * idle. _cts doubles as the working flag. Start has to be called before RunBroadcast does
 * anything.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin
{
    public class LayersBroadcaster : ILayersBroadcaster
    {
        private const string TAG = "Layers/LayersBroadcaster";
        private static ILayersBroadcaster _current;
        private CancellationTokenSource _cts;
        private bool _started;

        /// <summary>
        /// A lazily created single instance, which LayersBroadcastStarter uses.
        /// </summary>
        public static ILayersBroadcaster Current => _current ??= new LayersBroadcaster();
        /// <summary>
        /// Non-null only from the assignment in RunBroadcast's try until its finally clears it.
        /// </summary>
        public bool IsWorking => _cts != null;

        public LayersBroadcaster()
        {
            Logger.Info(TAG, "");
        }

        public void Start()
        {
            Logger.Info(TAG, "");
            _started = true;
        }

        public void Stop()
        {
            Logger.Info(TAG, "");
            _started = false;
            CancelBroadcast();
        }

        public void CancelBroadcast()
        {
            Logger.Info(TAG, "");
            // Cancelling makes the pending Task.Delay calls throw TaskCanceledException, which
            // RunBroadcast catches quietly.
            _cts?.Cancel();
        }

        public async void RunBroadcast()
        {
            Logger.Info(TAG, "");

            // Rejects overlapping runs and runs made before Start or after Stop. These returns
            // come before the try, so they skip the cleanup in finally.
            if (IsWorking)
            {
                Logger.Warn(TAG, "");
                return;
            }
            if (!_started)
            {
                Logger.Warn(TAG, "");
                return;
            }

            try
            {
                _cts = new CancellationTokenSource();
                OnProgress(0);

                var bytes = LayersSerializer.SerializeLayers();
                // With nothing serialized this returns early, but finally still sends stop and
                // discovery and reports 100.
                if (bytes.Length == 0)
                {
                    // no layers or presets have been found!
                    return;
                }

                var dataToSend = LayersBroadcastData.Create(bytes);
                await RunBroadcastImpl(dataToSend);
            }
            catch (TaskCanceledException)
            {
                // OK
            }
            catch (Exception e)
            {
                Logger.Error(TAG, e);
            }
            finally
            {
                // Cleared before the follow-up commands so that IsWorking reads false from here
                // on.
                _cts = null;
                SendStop();
                CoreService.Current.SendDiscoveryCommand(0);
                OnProgress(100);
            }
        }

        private async Task RunBroadcastImpl(LayersBroadcastData data)
        {
            uint broadcastId = 0;

            int size = data.Chunks.ChunksSize;
            uint crcBroadcast = data.Chunks.ChunksCrc32;
            // Two fields of 8 uppercase hex digits each. Example: size 2048 and CRC 0x1A2B3C4D
            // give "000008001A2B3C4D".
            string stringData = $"{size:X8}{crcBroadcast:X8}";

            var commandBroadcastStart = new BoxCommand { IsNoTargetCommand = true };
            commandBroadcastStart.AddParam(696, stringData);
            commandBroadcastStart.AddParam(697, null);

            // get the status:
            {
                // This first command carries both the start data and a status request. Its status
                // reply is only logged.
                var response = await CoreService.Current.Async_SendCommand(697, commandBroadcastStart, _cts, 1500);
                var status = BroadcastStatus.FromString(response.Get(697));
                Logger.Info(TAG, $"is idle:{status.Idle}");
            }

            // Polls up to ten times, a second apart, until the status carries a nonzero broadcast
            // id. If it is still zero after that, the broadcast is aborted.
            for (int i = 0; i < 10; ++i)
            {
                Logger.Info(TAG, $"i:{i}");
                var commandBroadcastStatus = new BoxCommand { IsNoTargetCommand = true };
                commandBroadcastStatus.AddParam(697, null);

                var response = await CoreService.Current.Async_SendCommand(697, commandBroadcastStatus, _cts, 1500);
                var statusString = response.Get(697);
                Logger.Info(TAG, "value:" + statusString);

                broadcastId = BroadcastStatus.GetBroadcastId(statusString);
                Logger.Info(TAG, $"broadcastId:{broadcastId}");
                if (broadcastId > 0)
                {
                    break;
                }
                else
                {
                    await Task.Delay(1000, _cts.Token);
                }
            }

            Logger.Info(TAG, $"broadcastId:{broadcastId}");
            if (broadcastId == 0)
            {
                throw new Exception("broadcastId == 0");
            }

            data.StartUploadingChunks(broadcastId);

            // i counts attempts on the current chunk and resets after each acknowledged chunk. An
            // eleventh attempt on one chunk throws. The loop ends when GetCurrentChunk returns
            // null.
            for (int i = 0; ; )
            {
                var chunk = data.Chunks.GetCurrentChunk();

                // at the end, get out of the loop
                if (chunk == null)
                {
                    break;
                }

                if (++i > 10)
                {
                    throw new Exception("failed to send chunk");
                }
                string strData = HexConvert.GetString(chunk.Buffer, chunk.Size);

                // Example: id 5, offset 1024 and size 1024 give "00000005", "00000400" and "0400",
                // followed by the data in hex.
                string allData = $"{broadcastId:X8}{chunk.Offset:X8}{chunk.Size:X4}{strData}";

                var commandBroadcastData = new BoxCommand { IsNoTargetCommand = true };
                commandBroadcastData.AddParam(698, allData);

                var response = await CoreService.Current.Async_SendCommand(698, commandBroadcastData, _cts, 1500);
                int crcReceived = response.Get(698, -1);

                // The box replies with the CRC it computed. On a mismatch the code waits a second
                // and resends the same chunk.
                if (chunk.Crc != crcReceived)
                {
                    Logger.Error(TAG, $"crc not ok");
                    await Task.Delay(1000, _cts.Token);
                    // don't move to next chunk, retry
                    continue;
                }

                Logger.Info(TAG, $"crc ok");
                i = 0;
                data.Chunks.MoveToNextChunk();
            }

            // After the upload, polls status once a second and reports progress until the box
            // reports idle. A null status aborts the broadcast.
            for(; ; )
            {
                await Task.Delay(1000, _cts.Token);
                var commandBroadcastStatus = new BoxCommand { IsNoTargetCommand = true };
                commandBroadcastStatus.AddParam(697, null);

                var response = await CoreService.Current.Async_SendCommand(697, commandBroadcastStatus, _cts, 1500);
                var statusString = response.Get(697);
                Logger.Info(TAG, "value:" + statusString);

                var status = BroadcastStatus.FromString(statusString);
                if (status == null)
                {
                    throw new Exception("status is null");
                }
                if (status.Idle)
                {
                    // we have finished
                    break;
                }
                else
                {
                    int progress = BroadcastStatus.GetBroadcastProgress(statusString);
                    Logger.Info(TAG, $"progress:{progress}");
                    OnProgress(progress);
                }
            }
        }

        private void SendStop()
        {
            var commandBroadcastStop = new BoxCommand { IsNoTargetCommand = true };
            commandBroadcastStop.AddParam(699, null);

            CoreService.Current.SendCommand(commandBroadcastStop, true, 0);
        }

        private void OnProgress(int progress)
        {
            Logger.Info(TAG, $"progress:{progress}");
            // Each run publishes progress 0 at its start and 100 in its finally, with the box's
            // progress reported between them.
            SelmerelMessaging.Current.Send(new Messages.LayersBroadcast(progress));
        }
    }
}
