using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin
{
    /// <summary>
    /// Sends one firmware image through the bridge to every light of a product, the way
    /// LayersBroadcaster sends layers: start (700) with version, product and size, status (701)
    /// until the bridge gives a broadcast id, the chunks (702) each checked by its CRC, status
    /// until the bridge is idle again, then stop (703). A broadcast cut off (app closed, bridge
    /// lost) resumes from the last chunk stored by FirmwareBroadcastSafe.
    /// </summary>
    public class FirmwareBroadcaster : IFirmwareBroadcaster
    {
        private const string TAG = "FirmwareBroadcastScheduler/FirmwareBroadcaster";
        private const int ChunkSize = 1024;
        private static IFirmwareBroadcaster _current;
        private CancellationTokenSource _cts;
        private bool _active;
        private ProductKey _lastKey = ProductKey.None;

        public static IFirmwareBroadcaster Current => _current ??= new FirmwareBroadcaster();

        /// <summary>
        /// A live CancellationTokenSource marks a broadcast in progress.
        /// </summary>
        public bool IsWorking => _cts != null;

        public bool IsWaitingForLightsRebooting { get; private set; }

        /// <summary>
        /// Forgets any broadcast left unfinished, e.g. after the radio region changed.
        /// </summary>
        public void Init()
        {
            Logger.Info(TAG, "");
            Stop();
            FirmwareBroadcastSafe.Clear();
        }

        public void Activate()
        {
            Logger.Info(TAG, "");
            _active = true;
        }

        public void Deactivate()
        {
            Logger.Info(TAG, "");
            _active = false;
            Stop();
        }

        public void Stop()
        {
            Logger.Info(TAG, "");
            _cts?.Cancel();
        }

        public async Task Run(FirmwareBroadcastTask task)
        {
            Logger.Info(TAG, $"task:{task}");

            if (IsWorking || !_active)
            {
                Logger.Warn(TAG, $"working:{IsWorking}, active:{_active}");
                return;
            }

            var result = new FirmwareBroadcastResult
            {
                LightsBefore = DataService.Instance.GetProductInfoStatistics(task.Key) ?? new ProductInfoStatistics(),
            };
            var broadcast = new FirmwareBroadcast
            {
                Key = task.Key,
                Version = task.Version,
                TaskVersion = task.Version,
                InstallImmediately = task.InstallImmediately,
                BatchModeAutoReboot = task.BatchModeAutoReboot,
            };
            task.Broadcast = broadcast;

            try
            {
                _cts = new CancellationTokenSource();
                _lastKey = task.Key;
                broadcast.OnState(FirmwareBroadcastState.Start);

                var product = ProductRepository.GetProduct(task.Key.ProdId, task.Key.HwRev);
                var firmware = product?.Firmwares.GetFirmwareByVersionNumber(task.Version);
                if (firmware == null)
                    throw new Exception($"no firmware {task.Version} for {task.Key}");

                var chunks = new DataChunkCollection();
                using (var stream = firmware.GetValueStream())
                {
                    chunks.Load(stream, ChunkSize);
                }

                await RunBroadcastImpl(broadcast, chunks);

                if (task.InstallImmediately || task.BatchModeAutoReboot)
                {
                    broadcast.OnState(FirmwareBroadcastState.ReadyForReboot);
                    RebootLights();
                    broadcast.OnState(FirmwareBroadcastState.Rebooting);
                    await WaitForLightsRebooted(task.Key, _cts.Token);
                    broadcast.OnState(FirmwareBroadcastState.Rebooted);
                }

                broadcast.OnState(FirmwareBroadcastState.Completed);
            }
            catch (TaskCanceledException)
            {
                result.ErrorMessage = "Cancelled";
            }
            catch (Exception e)
            {
                Logger.Error(TAG, e);
                result.ErrorMessage = e.Message;
            }
            finally
            {
                // Cleanup runs on success, cancellation and error alike, so the bridge always
                // receives stop and discovery starts again.
                _cts = null;
                SendStop();
                CoreService.Current.SendDiscoveryCommand(0);

                result.Watch = broadcast.Watch;
                result.LightsAfter = DataService.Instance.GetProductInfoStatistics(task.Key) ?? new ProductInfoStatistics();
                broadcast.OnState(FirmwareBroadcastState.Idle);
                result.Info = broadcast.Info;
                task.Result = result;
                task.Refresh();
            }
        }

        private async Task RunBroadcastImpl(FirmwareBroadcast broadcast, DataChunkCollection chunks)
        {
            var version = broadcast.TaskVersion;
            var key = broadcast.Key;

            // A broadcast of the same image that was cut off resumes from its last chunk, as
            // long as the bridge still runs it.
            var safe = FirmwareBroadcastSafe.RestoreNotFinished();
            uint broadcastId = 0;
            int startChunk = 0;
            if (safe != null && safe.ProdId == key.ProdId && safe.HwRev == key.HwRev && safe.TaskVersion.Equals(version))
            {
                var status = BroadcastStatus.FromString(await GetStatus());
                if (status != null && status.Id == safe.BroadcastId)
                {
                    broadcastId = safe.BroadcastId;
                    startChunk = safe.Chunk + 1;
                    broadcast.RestoredChunkIndex = startChunk;
                }
            }

            if (broadcastId == 0)
            {
                // Version, product id and hardware revision in two hex digits each, total size and
                // CRC-32 in eight, then the install flag in two.
                int install = broadcast.InstallImmediately ? 1 : 0;
                string stringData = $"{version.V1:X2}{version.V2:X2}{version.V3:X2}{key.ProdId:X2}{key.HwRev:X2}{chunks.ChunksSize:X8}{chunks.ChunksCrc32:X8}{install:X2}";

                var commandBroadcastStart = new BoxCommand { IsNoTargetCommand = true };
                commandBroadcastStart.AddParam(BoxCommandParam.BROADCAST_START_700, stringData);
                commandBroadcastStart.AddParam(BoxCommandParam.BROADCAST_STATUS_701, null);
                await CoreService.Current.Async_SendCommand(BoxCommandParam.BROADCAST_STATUS_701, commandBroadcastStart, _cts, 1500);

                // Polls up to ten times, one second apart, until the status carries a broadcast id.
                for (int i = 0; i < 10; ++i)
                {
                    broadcastId = BroadcastStatus.GetBroadcastId(await GetStatus());
                    Logger.Info(TAG, $"i:{i}, broadcastId:{broadcastId}");
                    if (broadcastId > 0)
                        break;
                    await Task.Delay(1000, _cts.Token);
                }

                if (broadcastId == 0)
                    throw new Exception("broadcastId == 0");
            }

            broadcast.BroadcastId = broadcastId;
            FirmwareBroadcastSafe.OnBroadcastStarted(key, broadcast.Version, version, broadcastId, broadcast.InstallImmediately);

            broadcast.OnState(FirmwareBroadcastState.DataUpload);
            chunks.Start(startChunk);

            for (int i = 0; ;)
            {
                var chunk = chunks.GetCurrentChunk();
                if (chunk == null)
                    break;

                // More than ten attempts on the same chunk abort the upload.
                if (++i > 10)
                    throw new Exception("failed to send chunk");

                string strData = HexConvert.GetString(chunk.Buffer, chunk.Size);
                string allData = $"{broadcastId:X8}{chunk.Offset:X8}{chunk.Size:X4}{strData}";

                var commandBroadcastData = new BoxCommand { IsNoTargetCommand = true };
                commandBroadcastData.AddParam(BoxCommandParam.BROADCAST_DATA_702, allData);

                var response = await CoreService.Current.Async_SendCommand(BoxCommandParam.BROADCAST_DATA_702, commandBroadcastData, _cts, 1500);
                int crcReceived = response.Get(BoxCommandParam.BROADCAST_DATA_702, -1);
                if (chunk.Crc != crcReceived)
                {
                    Logger.Error(TAG, "crc not ok");
                    await Task.Delay(1000, _cts.Token);
                    continue;
                }

                i = 0;
                FirmwareBroadcastSafe.OnChunkProgress(chunks.CurrentChunkIndex);
                chunks.MoveToNextChunk();
                broadcast.OnBroadcastProgress(0, chunks.Progress);
            }

            // The bridge now sends the image to the lights: its status is polled once a second
            // until it reports idle.
            broadcast.OnState(FirmwareBroadcastState.Broadcast);
            for (; ; )
            {
                await Task.Delay(1000, _cts.Token);
                var statusString = await GetStatus();
                var status = BroadcastStatus.FromString(statusString);
                if (status == null)
                    throw new Exception("status is null");
                if (status.Idle)
                    break;
                broadcast.OnBroadcastProgress(BroadcastStatus.GetBroadcastProgress(statusString), 100);
            }

            FirmwareBroadcastSafe.Clear();
            broadcast.OnState(FirmwareBroadcastState.Broadcasted);
        }

        private async Task<string> GetStatus()
        {
            var commandBroadcastStatus = new BoxCommand { IsNoTargetCommand = true };
            commandBroadcastStatus.AddParam(BoxCommandParam.BROADCAST_STATUS_701, null);
            var response = await CoreService.Current.Async_SendCommand(BoxCommandParam.BROADCAST_STATUS_701, commandBroadcastStatus, _cts, 1500);
            var value = response.Get(BoxCommandParam.BROADCAST_STATUS_701);
            Logger.Info(TAG, "value:" + value);
            return value ?? string.Empty;
        }

        private void SendStop()
        {
            var commandBroadcastStop = new BoxCommand { IsNoTargetCommand = true };
            commandBroadcastStop.AddParam(BoxCommandParam.BROADCAST_STOP_703, null);
            CoreService.Current.SendCommand(commandBroadcastStop, true, 0);
        }

        /// <summary>
        /// Sends REBOOT to each light of the product last broadcast, so they install the image,
        /// and marks them rebooting until they report again.
        /// </summary>
        public async void RebootLights()
        {
            Logger.Info(TAG, $"key:{_lastKey}");

            var key = _lastKey;
            var uuids = DataService.Instance.GetLights()
                .Where(l => l.ProdId == key.ProdId && l.HwRev == key.HwRev)
                .Select(l => l.Uuid)
                .ToList();

            var command = new BoxCommand();
            command.AddParam(BoxCommandParam.REBOOT, "REBOOT");
            CoreService.Current.SendCommandForLights(uuids, command);
            DataService.Instance.SetLightsRebooted(key);

            try
            {
                await WaitForLightsRebooted(key, CancellationToken.None);
            }
            catch (Exception e)
            {
                Logger.Error(TAG, e);
            }
        }

        /// <summary>
        /// Waits, at most two minutes, until no light of the product is marked rebooting.
        /// </summary>
        private async Task WaitForLightsRebooted(ProductKey key, CancellationToken token)
        {
            IsWaitingForLightsRebooting = true;
            try
            {
                for (int i = 0; i < 120 && DataService.Instance.CheckIfLightsRebooting(key); ++i)
                {
                    await Task.Delay(1000, token);
                }
            }
            finally
            {
                IsWaitingForLightsRebooting = false;
            }
        }
    }
}
