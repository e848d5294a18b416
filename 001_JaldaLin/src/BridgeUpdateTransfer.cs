/*
 * Sends a firmware image to the bridge and reports progress and the final result back to a
 * BridgeUpdater. Start launches the async Run without waiting for it: Run cuts the image into
 * chunks, then sends the file name, then the size, then every chunk in order. If the data phase
 * fails, the bridge flash is formatted and the whole sequence is tried once more. Cancel, the
 * format wait and each command share the one CancellationTokenSource that Run creates. Whatever
 * happens, Run ends by handing a BridgeUpdateResult to the updater's OnTransferFinish.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin;

public class BridgeUpdateTransfer
{
    private const string TAG = "BridgeUpdate/BridgeUpdateTransfer";

    private readonly BridgeUpdater _updater;
    /// <summary>
    /// Exists only while Run is working; it is cleared in Run's finally, so Cancel before or after
    /// a transfer does nothing.
    /// </summary>
    private CancellationTokenSource? _cts;

    /// <summary>
    /// Set by DebugFlashFormat and cleared when each data phase starts. While it is set, the next
    /// chunk reply ends that phase as failed, which leads into formatting.
    /// </summary>
    private bool _debugFlashFormat;

    public BridgeUpdateTransfer(BridgeUpdater updater)
    {
        Logger.Info(TAG);

        _updater = updater;
    }

    private int GetMaxChunkSize()
    {
        // An ESP32 bridge gets chunks of up to 448 bytes, any other bridge 256.
        return BridgeData.Current.IsEsp32() ? 448 : 256;
    }


    public void Start(ProductFirmware firmware)
    {
        Logger.Info(TAG);

        // Run is async void, so Start returns at once; the outcome arrives only through the
        // updater callbacks.
        Run(firmware);
    }

    public void Cancel()
    {
        Logger.Info(TAG);

        _cts?.Cancel();
    }

    public void DebugFlashFormat()
    {
        Logger.Info(TAG);

        _debugFlashFormat = true;
    }

    //==============================================================================================
    // Основной код обновления.
    //==============================================================================================
    private async void Run(ProductFirmware firmware)
    {
        Logger.Info(TAG);

        // Stays None if an unexpected exception ends the transfer, since the generic catch does
        // not set it.
        var result = BridgeUpdateResult.None;

        try
        {
            _cts = new CancellationTokenSource();

            var chunks = new DataChunkCollection();
            try
            {
                var maxChunkSize = GetMaxChunkSize();
                using var stream = firmware.GetValueStream();
                chunks.Load(stream, maxChunkSize);
            }
            catch
            {
                // Any failure while reading or splitting the firmware is reported as Resource,
                // before anything has been sent to the bridge.
                throw new BridgeUpdateException(BridgeUpdateResult.Resource);
            }

            var ok = false;
            // At most two attempts. After a failed data phase the flash is formatted, so two
            // failures mean formatting has run twice before the result becomes FlashTest.
            for (var i = 0; i < 2; i++)
            {
                // Причина, почему делаем всё в цикле, в том, что форматирование может
                // найти плоху метку UPDATE.FR2
                Logger.Info(TAG, $"{nameof(i)}:{i}");

                await Run_WAIT_FILENAME(UPLOAD_FILE_NAME);
                await Run_WAIT_FILESIZE(chunks.ChunksSize);

                // Rewinds to chunk 0, so a second attempt resends the whole image and not just the
                // remainder.
                chunks.Start(0);
                ok = await Run_WAIT_DATA(chunks);
                if (ok)
                {
                    break;
                }

                await Run_FORMATTING();

                await Task.Delay(500);
            }

            if (ok)
            {
                var esp32 = BridgeData.Current.IsEsp32();
                Logger.Info(TAG, $"{nameof(esp32)}:{esp32}");
                if (!esp32)
                {
                    // Only non-ESP32 bridges get this 5 s wait. It uses the token, so cancelling
                    // here still ends as UserBreak or Disconnected.
                    await Task.Delay(5000, _cts.Token);
                }
            }

            result = ok ? BridgeUpdateResult.Success : BridgeUpdateResult.FlashTest;
        }
        catch (TaskCanceledException)
        {
            var isConnected = BridgeData.Current.IsConnected;
            // Cancellation is reported as a user break only while the bridge is still connected;
            // otherwise the lost link is assumed to be the cause.
            result = isConnected ? BridgeUpdateResult.UserBreak : BridgeUpdateResult.Disconnected;
        }
        catch (BridgeUpdateException e)
        {
            result = e.Result;
            Logger.Info(TAG, $"{nameof(result)}:{result}");
            BridgeService.Current.Disconnect(false, "transfer1");
        }
        catch (Exception e)
        {
            Logger.Info(TAG, "ex.Message:" + e.Message);
            BridgeService.Current.Disconnect(false, "transfer2");
        }
        finally
        {
            _cts = null;
        }

        // Reached on every path, including cancellation and errors, so the listener always gets
        // exactly one finish call per Run.
        _updater.OnTransferFinish(result);
    }

    #region FSM: WAIT_FILENAME

    //---------------------------------------------------------------------------------------------
    // FSM: WAIT_FILENAME
    //---------------------------------------------------------------------------------------------
    public static string UPLOAD_FILE_NAME = "UPDATE.FR2";

    async Task Run_WAIT_FILENAME(string fileName)
    {
        Logger.Info(TAG, $"{nameof(fileName)}:{fileName}");

        try
        {
            // Команда использует старый системный флаг, вместо флага команды,
            // чтобы сработала на старых версиях.
            var command = new BoxCommand { IsNoTargetCommand = true };
            command.AddParam(2015, 536873939); // System.ServiceUpload
            command.AddParam(2031, 255);
            command.AddParam(4005, fileName);

            var response = await CoreService.Current.Async_SendCommand(4005, command, _cts!, 15000);
            // The bridge must echo the same name; trailing newlines are trimmed before comparing.
            // A mismatch, timeout or any other error becomes FileName, and only cancellation
            // passes through unchanged.
            var responseFileName = response.Get(4005).Trim('\n');
            Logger.Info(TAG, "response:" + responseFileName);
            if (!fileName.Equals(responseFileName))
            {
                throw new Exception();
            }
        }
        catch (TaskCanceledException)
        {
            throw;
        }
        catch (Exception)
        {
            throw new BridgeUpdateException(BridgeUpdateResult.FileName);
        }
    }

    #endregion

    #region FSM: WAIT_FILESIZE

    //---------------------------------------------------------------------------------------------
    // FSM: WAIT_FILESIZE
    //---------------------------------------------------------------------------------------------
    async Task Run_WAIT_FILESIZE(int fileSize)
    {
        Logger.Info(TAG);

        try
        {
            // An empty image is rejected here as Size, before any command is sent.
            if (fileSize == 0)
            {
                throw new Exception("file size is 0");
            }

            var fileSizeString = $"{fileSize}";
            var command = new BoxCommand { IsNoTargetCommand = true };
            command.AddParam(4006, fileSizeString);

            var response = await CoreService.Current.Async_SendCommand(4006, command, _cts!, 15000);
            var responseFile = response.First(true);
            Logger.Info(TAG, "response:" + responseFile);
            // The size goes out as a decimal string, for example 53760, and the reply must be that
            // exact string.
            if (!fileSizeString.Equals(responseFile))
            {
                throw new Exception();
            }
        }
        catch (TaskCanceledException)
        {
            throw;
        }
        catch (Exception)
        {
            throw new BridgeUpdateException(BridgeUpdateResult.Size);
        }
    }

    #endregion

    #region FSM: WAIT_DATA

    //---------------------------------------------------------------------------------------------
    // FSM: WAIT_DATA
    // Возвращает true, если усё ок.
    //---------------------------------------------------------------------------------------------
    async Task<bool> Run_WAIT_DATA(DataChunkCollection chunks)
    {
        Logger.Info(TAG);

        var result = false;

        var stopwatch = new DataStopWatch<string>();
        stopwatch.Start();

        try
        {
            // Bridges that pass this version check get the framed 4009 format; older ones get the
            // plain 4007 payload with no index or CRC.
            var fw528 = BridgeData.Current.CheckFirmwareVersion(5, 2, 8);
            var retryCount = 0;

            _debugFlashFormat = false;

            // The first send may wait up to 120 s; every later send waits 5 s.
            int timeout = 120000;
            Logger.Info(TAG, $"{nameof(fw528)}:{fw528}");
            while (true)
            {
                // retryCount counts sends since the last progress and is reset only by a CRC match
                // or a parsed EXPECTED reply. The 12th send in a row without progress throws,
                // which becomes Write.
                if (retryCount > 10)
                {
                    Debugger.Break();
                    throw new Exception("Too much retry");
                }

                var chunk = chunks.GetCurrentChunk();
                // The collection returns null once every chunk has been acknowledged, which is the
                // only normal success exit apart from the last ESP32 chunk.
                if (chunk == null)
                {
                    result = true;
                    break;
                }

                var esp32 = BridgeData.Current.IsEsp32();
                // True only for the final chunk, for example index 9 when ChunkCount is 10, and
                // only on ESP32.
                var last_esp32 = ((chunks.ChunkCount - chunks.CurrentChunkIndex) == 1) && esp32;

                Logger.Info(TAG, $"processing[({retryCount}]:{chunks.CurrentChunkIndex} of {chunks.ChunkCount} / timeout:{timeout}");

                var command = new BoxCommand { IsNoTargetCommand = true };

                if (fw528)
                {
                    var number = chunks.CurrentChunkIndex;
                    // Frame layout: chunk index as two bytes with the high byte first, then chunk
                    // size as two bytes, then the payload, then the CRC as two bytes, all passed
                    // through HexConvert. For example, index 3 with size 448 starts with the bytes
                    // 00 03 01 C0.
                    var str =
                        HexConvert.GetString(new byte[]
                        {
                            (byte)((number >> 8) & 0xFF), (byte)(number & 0xFF),
                            (byte)((chunk.Size >> 8) & 0xFF), (byte)(chunk.Size & 0xFF)
                        }, 4);
                    str += HexConvert.GetString(chunk.Buffer!, chunk.Size);
                    str += HexConvert.GetString(new byte[] { (byte)((chunk.Crc >> 8) & 0xFF), (byte)(chunk.Crc & 0xFF) }, 2);
                    command.AddParam(4009, str);
                }
                else
                {
                    var str = HexConvert.GetString(chunk.Buffer!, chunk.Size);
                    command.AddParam(4007, str);
                }

                var serviceIdx = fw528 ? 4009 : 4007;

                // Последнюю пачку для esp32 мы отправляем без ожидания ответа.
                // После получения  ответа от передатчика он связь уже не работает.
                // Задержка, возможно, связана с паузой на выполнения flash_end.
                // Либо в fw есть какая-то ошиюка и пейлоад битый при >=512 размере. Но 448 обходится.
                if (last_esp32)
                {
                    await Task.Delay(1000);

                    var s = command.GetString();
                    // Sent raw and not through Async_SendCommand, so no reply or CRC check happens
                    // for this chunk and it counts as success.
                    CoreService.Current.SendRawString(s);

                    await Task.Delay(1000);
                    Logger.Info(TAG, "last_esp32, after wait1");

                    result = true;
                    break;
                }

                {
                    var response = await CoreService.Current.Async_SendCommand(serviceIdx, command, _cts!, timeout);
                    timeout = 5000;
                    if (_cts!.IsCancellationRequested)
                    {
                        throw new TaskCanceledException();
                    }

                    // Counted before the reply is checked, so a null reply also uses up a retry.
                    retryCount++;

                    if (response != null)
                    {
                        // A reply that parses as an integer is taken as the bridge's CRC for the
                        // chunk just sent; any other text is treated as an error message.
                        var s = response.First(true);
                        var crcParsed = Int32.TryParse(s, out var responseCrc);
                        Logger.Info(TAG, $"{nameof(retryCount)}:{retryCount}, {nameof(crcParsed)}:{crcParsed}, {nameof(responseCrc)}:{responseCrc}, {nameof(_debugFlashFormat)}:{_debugFlashFormat}, response:{s}");

                        if (_debugFlashFormat)
                        {
                            break;
                        }
                        else if (crcParsed)
                        {
                            if (responseCrc == chunk.Crc)
                            {
                                retryCount = 0;
                                // Only a matching CRC advances the chunk, and progress is reported
                                // with that chunk's Offset against the total image size.
                                chunks.MoveToNextChunk();

                                var speed = stopwatch.GetFormattedSpeed(chunk.Offset);
                                _updater.OnTransferProgress(chunk.Offset, chunks.ChunksSize, speed);
                            }
                            else
                            {
                                throw new Exception("crc_todo!");
                            }
                        }
                        else
                        {
                            if (s.StartsWith("ERROR: FAILED TO CREATE FILE"))
                            {
                                // Ends the data phase with result false, which leads to formatting
                                // and one more attempt.
                                break;
                            }

                            if (s.StartsWith("ERROR: EXPECTED "))
                            {
                                // The 16-character prefix is dropped and the rest is parsed as the
                                // chunk index the bridge wants. For example, ERROR: EXPECTED 12
                                // makes chunk 12 the next one sent. If the number does not parse,
                                // the same chunk is sent again.
                                if (Int32.TryParse(s.Substring(16), out var idx))
                                {
                                    retryCount = 0;
                                    chunks.MoveToChunk(idx);
                                }
                            }
                            else if (s.StartsWith("ERROR: INCORRECT SIZE"))
                            {
                                // В таком случае помогает только переход в форматирование.
                                throw new BridgeUpdateException(BridgeUpdateResult.IncorrectSize);
                            }
                        }
                    }
                }
            }
        }
        catch (TaskCanceledException)
        {
            throw;
        }
        catch (BridgeUpdateException)
        {
            throw;
        }
        catch (Exception)
        {
            Debugger.Break();
            // Any other failure in this phase, including a CRC mismatch or too many retries, is
            // reported as Write.
            throw new BridgeUpdateException(BridgeUpdateResult.Write);
        }
        finally
        {
            stopwatch.Stop();
        }

        return result;
    }

    #endregion

    #region FSM: FORMATTING

    //---------------------------------------------------------------------------------------------
    // FSM: FORMATTING
    //---------------------------------------------------------------------------------------------
    async Task Run_FORMATTING()
    {
        Logger.Info(TAG);

        try
        {
            Logger.Info(TAG, "!!!!!!!!!!!!!!! FORMATTING BEGIN!!!!!!!!!!!!");

            // Binary mode is off while the raw format command runs and is turned back on only when
            // the reply says FORMATTED.
            CoreService.Current.BinModeSet(false);

            var formatTask = CoreService.Current.Async_SendRawString(4004, "s4004=4711&s4001=0&s4001=4&s4001=17&s4001=31", _cts!, 100_000);
            // Polls every 400 ms for up to 200 rounds, about 80 s, passing the round number to the
            // updater as formatting progress. The command itself may wait 100 s, so a reply after
            // the polling ends still counts as a failure.
            for (var i = 0; i < 200; i++)
            {
                _updater.OnTransferFormatting(i);
                await Task.Delay(400, _cts!.Token);
                if (_cts!.Token.IsCancellationRequested)
                {
                    throw new TaskCanceledException();
                }

                if (formatTask.IsCompleted)
                {
                    break;
                }
            }

            if (!formatTask.IsCompleted)
            {
                Debugger.Break();
                throw new Exception();
            }

            // Only the first reply value is checked, by prefix. FORMATTED returns normally. FLASH
            // TEST FAILED, any other reply, or a timeout all become FlashTest.
            var response = formatTask.Result.First(false);
            if (IsResponse_SERVICE_FORMAT_FORMATTED(response))
            {
                CoreService.Current.BinModeSet(true);
                return;
            }

            if (IsResponse_SERVICE_FORMAT_FLASH_TEST_FAILED(response))
            {
                throw new BridgeUpdateException(BridgeUpdateResult.FlashTest);
            }

            Debugger.Break();
            throw new Exception();
        }
        catch (TaskCanceledException)
        {
            throw;
        }
        catch (BridgeUpdateException)
        {
            throw;
        }
        catch (Exception)
        {
            throw new BridgeUpdateException(BridgeUpdateResult.FlashTest);
        }
    }

    public static bool IsResponse_SERVICE_FORMAT_FORMATTED(string response)
    {
        // Case-sensitive prefix test, so text after FORMATTED is ignored.
        return response.StartsWith("FORMATTED", StringComparison.InvariantCulture);
    }

    public static bool IsResponse_SERVICE_FORMAT_FLASH_TEST_FAILED(string response)
    {
        return response.StartsWith("FLASH TEST FAILED", StringComparison.InvariantCulture);
    }

    #endregion
}
