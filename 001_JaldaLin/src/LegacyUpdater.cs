/*
 * Runs a legacy firmware broadcast as a state machine over CoreService commands. ProcessUpdate
 * loads the file, StartMagic moves Idle to Magic and starts the worker that keeps sending the
 * magic packet, and StartUpload switches to Upload, where the same loop sends one chunk at a time
 * and advances only when the box echoes its CRC. Seek methods move the chunk index while the loop
 * runs. A worker that ends unfinished sends a stop packet, and errors are raised through Failed.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin
{

    public class LegacyUpdater : ILegacyUpdater
    {
        public const int PROGRESS_START = -100;

        private const string TAG = "FirmwareBroadcast/LegacyUpdater";

        private static ILegacyUpdater _current;
        public static ILegacyUpdater Current => _current ?? (_current = new LegacyUpdater());

        private LegacyData _data;

        public LegacyStates State { get; private set; }
        public LegacyProgress Progress { get; private set; }

        /// <summary>
        /// The worker copies and clears this each chunk pass: the copy skips that pass's status
        /// reply, and a seek landing during the await also skips the CRC check so the new index is
        /// not advanced.
        /// </summary>
        private bool _settingChunkIndex;
        /// <summary>
        /// Chooses the flush prefix of the next data payload; set at worker start, after a seek and
        /// after a bad CRC, cleared after a good CRC.
        /// </summary>
        private bool _flushQueue2;

        public bool IsWorking => _cts != null;

        private CancellationTokenSource _cts;
        private int _counter;

        public event Action ProgressChanged;
        public event Action<string> Failed;

        public LegacyUpdater()
        {
            Logger.Info(TAG, "");

            State = LegacyStates.Idle;
            Progress = new LegacyProgress();
            Progress.Reset();
        }

        /// <summary>
        /// Loads only to read header info; any load error gives null.
        /// </summary>
        public LegacyInfo ProbeUpdateForImport(Stream stream)
        {
            try
            {
                var data = LegacyLoader.Load(stream);
                return data.Info;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Load errors propagate; the first 10 chunks are logged and totals copied into Progress.
        /// </summary>
        public LegacyInfo ProcessUpdate(Stream stream)
        {
            Progress.Reset();

            _data = LegacyLoader.Load(stream);
            _data.DumpChunks(10);

            SetState(LegacyStates.Idle);

            Progress.BytesTotal = _data.Info.BytesTotal;
            Progress.ChunkCount = _data.ChunkCount;

            return _data.Info;
        }

        private bool IsFinished()
        {
            return Progress.BytesTransmitted >= Progress.BytesTotal;
        }

        /// <summary>
        /// Does nothing while a worker runs. When already finished it seeks to chunk 0, which
        /// zeroes BytesTransmitted and calls back here, so a nonzero total restarts from the
        /// beginning.
        /// </summary>
        public void Resume()
        {
            Logger.Info(TAG, "");

            if (!IsWorking)
            {
                if (IsFinished())
                {
                    SetProgress(0);
                    return;
                }
                Progress.RetryCount = 0;
                Worker();
            }
        }

        public void ResumeAfterDisconnect()
        {
            Logger.Info(TAG, "");
            // Steps back two chunks, e.g. from 7 to 5, clamped at 0.
            int chunkIndex = Progress.ChunkIndex - 2;
            SetChunkIndex(chunkIndex);
        }

        public void StartMagic()
        {
            Logger.Info(TAG, $"State:{State}");
            if (State != LegacyStates.Idle)
            {
                System.Diagnostics.Debugger.Break();
                return;
            }

            Progress.OnStart();
            SetState(LegacyStates.Magic);
            Resume();
        }

        public void StartUpload()
        {
            Logger.Info(TAG, $"State:{State}");
            // From any state but Magic it only breaks into the debugger; the switch still happens.
            if (State != LegacyStates.Magic)
            {
                System.Diagnostics.Debugger.Break();
            }

            Progress.OnStart();
            SetState(LegacyStates.Upload);
            // A running magic worker sees Upload on its next pass, so no second worker is started.
            if (_cts == null)
            {
                Worker();
            }
        }

        /// <summary>
        /// Keeps State, so Resume can continue from the current chunk.
        /// </summary>
        public void Stop()
        {
            Logger.Info(TAG, $"State:{State},_cts:{_cts != null}");
            _cts?.Cancel();
        }

        public void Cancel()
        {
            Logger.Info(TAG, $"State:{State},_cts:{_cts != null}");
            _cts?.Cancel();
            SetState(LegacyStates.Idle);
        }

        public void Minus1KB() // -32 packages
        {
            Logger.Info(TAG, $"State:{State}");
            // 5120 bytes is chunk 5, so this rewinds to 3.
            int chunkIndex = Progress.BytesTransmitted / 1024 - 2;
            SetChunkIndex(chunkIndex);
        }

        public void SetProgress(float progress)
        {
            Logger.Info(TAG, $"====================================== State:{State} ==============================");
            // Maps the fraction onto indices 0 to ChunkCount-2; 0.5 with 42 chunks gives 20.
            int chunkIndex = (int)((_data.ChunkCount - 2) * progress);
            SetChunkIndex(chunkIndex);
        }

        /// <summary>
        /// Clamps the index, sets BytesTransmitted to the chunk start at 1024 bytes per chunk,
        /// forces a flush and resumes; a running worker simply continues from the new index.
        /// </summary>
        private void SetChunkIndex(int index)
        {
            Logger.Info(TAG, $"index:{index}");
            if (index < 0)
            {
                index = 0;
            }

            if (index >= _data.ChunkCount)
            {
                System.Diagnostics.Debugger.Break();
                index = _data.ChunkCount - 1;
            }

            _settingChunkIndex = true;
            Progress.ChunkIndex = index;
            Progress.BytesTransmitted = Progress.ChunkIndex * 1024;

            _flushQueue2 = true;
            Resume();
        }

        private void SetState(LegacyStates state)
        {
            State = state;
            ReportProgress();
        }

        private void ReportProgress()
        {
            ProgressChanged?.Invoke();
        }

        /// <summary>
        /// Flushed magic-type payload with a zero-size chunk and count 0, so it goes out in the
        /// configured region.
        /// </summary>
        private void SendStop()
        {
            Logger.Info(TAG, "");
            LegacyChunk stopChunk = new LegacyChunk
            {
                StartPackage = 0,
                Size = 0
            };
            var payload = _data.GetSendPayload(stopChunk, true, true, 0);

            var cmd = CreateSendCommand(payload.Hex, 0);
            CoreService.Current.SendCommand(cmd, true);
        }

        /// <summary>
        /// Every send is untargeted and carries region, an empty status parameter and the payload.
        /// </summary>
        private BoxCommand CreateSendCommand(string payload, int transmitCount)
        {
            var region = _data.GetSendRegion(transmitCount);
            var cmd = new BoxCommand();
            cmd.IsNoTargetCommand = true;
            cmd.AddParam(BoxCommandParam.RF_REGION_2031, (int)region);
            cmd.AddParam(BoxCommandParam.FIRMWARE_UPDATE_STATUS_3001, null);
            cmd.AddParam(BoxCommandParam.FIRMWARE_UPDATE_3000, payload);
            return cmd;
        }

        /// <summary>
        /// Loops until finished, cancelled or five failed replies in a row. Magic passes send chunk
        /// 0 as a magic packet with count 128 and a 10 s timeout; Upload passes send the current
        /// chunk, or only a status query once past the last chunk, with 5 s. A null reply adds a
        /// retry and any reply resets retries.
        /// </summary>
        async Task Worker()
        {
            Logger.Info(TAG, "");

            bool finished = false;
            string errorMessage = null;
            _counter = 0;

            try
            {
                if (_cts != null)
                {
                    System.Diagnostics.Debugger.Break();
                }
                _cts = new CancellationTokenSource();
                _flushQueue2 = true;

                while (true)
                {
                    if (_cts.IsCancellationRequested)
                    {
                        throw new TaskCanceledException();
                    }

                    if (IsFinished())
                    {
                        Logger.Info(TAG, "===================== FINISHED UPDATE ================");
                        break;
                    }

                    // Throwing here reports Failed and sends the stop packet in finally.
                    if (Progress.RetryCount >= 5)
                    {
                        throw new Exception("Retry count is reached");
                    }

                    ReportProgress();

                    if (State == LegacyStates.Magic)
                    {
                        LegacyChunk chunk = _data.GetChunk(0);
                        var payload = _data.GetSendPayload(chunk, true, true, 128);
                        var cmd = CreateSendCommand(payload.Hex, 128);
                        Logger.Info(TAG, ">>>>>>>>>>>>>>>>>> Sending magic packet... >>>>>>>>>>>>>>>>>>>>");

                        var response = await CoreService.Current.Async_SendCommand(BoxCommandParam.FIRMWARE_UPDATE_3000, cmd, _cts, 10000);
                        if (response == null)
                        {
                            Progress.RetryCount++;
                        }
                        else
                        {
                            // A magic reply's CRC is only logged, not compared.
                            Progress.RetryCount = 0;
                            String crc = response.Get(BoxCommandParam.FIRMWARE_UPDATE_3000);
                            Logger.Info(TAG, "crc:" + crc);
                            Progress.MagicIndex++;
                        }
                    }
                    else
                    {
                        LegacyChunk chunk = _data.GetChunk(Progress.ChunkIndex);
                        bool wasSettingChunkIndex = _settingChunkIndex;
                        _settingChunkIndex = false;
                        BoxCommand cmd = null;
                        LegacyPayload payload = null;
                        if (chunk != null)
                        {
                            var tc = _data.GetSendTransmitCount();
                            payload = _data.GetSendPayload(chunk, false, _flushQueue2, tc);
                            Logger.Info(TAG, $">>>>>>>>>>>>>>>>>> Sending chunk index:{Progress.ChunkIndex}, crc:{payload.Crc} >>>>>>>>>>>>>>>>>>>>");
                            cmd = CreateSendCommand(payload.Hex, tc);
                        }
                        else
                        {
                            // Past the last chunk the device is polled until its page count
                            // reaches BytesTotal.
                            cmd = new BoxCommand();
                            cmd.IsNoTargetCommand = true;
                            cmd.AddParam(BoxCommandParam.FIRMWARE_UPDATE_STATUS_3001, null);
                        }

                        // 5 seconds
                        var response = await CoreService.Current.Async_SendCommand(BoxCommandParam.FIRMWARE_UPDATE_STATUS_3001, cmd, _cts, 5000);
                        if (response == null)
                        {
                            Progress.RetryCount++;
                            Logger.Info(TAG, $"!!!!!!!!!!!!!! RESPONSE IS NULL:{Progress.RetryCount}");
                        }
                        else
                        {
                            Progress.RetryCount = 0;
                            if (!wasSettingChunkIndex)
                            {
                                // The status is a page count: 64 sets BytesTransmitted to 2048;
                                // values below 0, such as the -1 default, change nothing.
                                int progress = response.Get(BoxCommandParam.FIRMWARE_UPDATE_STATUS_3001, -1);
                                Logger.Info(TAG, $"status:{progress}");
                                if (progress >= 0)
                                {
                                    Progress.BytesTransmitted = progress * 32;
                                    Progress.Status = progress;
                                }
                            }

                            // After 300 ms, a matching CRC advances one chunk without flush; a
                            // mismatch waits another second and resends the same chunk with flush.
                            if (chunk != null && !_settingChunkIndex)
                            {
                                // wait for fw to be processed on slave
                                await Task.Delay(300, _cts.Token);

                                int crc = response.Get(BoxCommandParam.FIRMWARE_UPDATE_3000, 0);
                                Logger.Info(TAG, $"crc:{crc}");
                                if (crc == payload.Crc)
                                {
                                    // goto next chunk
                                    Logger.Info(TAG, "crc ok. move to next chunk...");
                                    Progress.ChunkIndex++;
                                    _flushQueue2 = false;
                                }
                                else
                                {
                                    // retry
                                    Logger.Info(TAG, "!!!!!!!!!!!!!!!!!!!!!!!! BAD CRC !!!!!!!!!!!!!!!!!!!!");
                                    await Task.Delay(1000, _cts.Token);
                                    _flushQueue2 = true;
                                }
                            }
                            if (chunk == null)
                            {
                                await Task.Delay(1000, _cts.Token);
                            }
                            payload = null;
                        }
                    }
                }
                // Only the finished break reaches here; cancel or error leaves finished false, and
                // only errors carry a message for Failed.
                finished = true;
            }
            catch (TaskCanceledException)
            {
                //ignore message
            }
            catch (Exception e)
            {
                Logger.Warn(TAG, e);
                errorMessage = e.Message;
            }
            finally
            {
                Logger.Info(TAG, "================== finally ===============");
                Logger.Info(TAG, $"State:{State}");
                // Cleared first, so listeners see IsWorking false and Resume can start a new
                // worker.
                _cts = null;
                if (!finished)
                {
                    SendStop();
                }
                ReportProgress();
                if (!String.IsNullOrEmpty(errorMessage))
                {
                    Failed?.Invoke(errorMessage);
                }
            }
        }
    }
}
