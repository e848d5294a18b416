/*
 * Downloads a file from a light in chunks while a cancellable progress popup is on screen. The
 * public Start shows the popup and routes progress text into it, then runs the private Start,
 * which sends a 613 start request to get a transfer id and polls chunk 0 with 614 requests until
 * data is available. It then asks for each next chunk index, appending the payloads to a memory
 * buffer until the reported file size is reached. Failures after a transfer id was obtained send a
 * 613 stop request before the exception is rethrown. Both methods share one
 * CancellationTokenSource, which the popup holds.
 */
using System.Diagnostics;

namespace JaldaLin
{
    public static class FileTransfer
    {
        const string TAG = "FileTransfer/FileTransfer";

        /// <summary>
        /// Returns the downloaded bytes or rethrows any failure, including cancellation from the
        /// popup; the popup is closed on every path by the finally block.
        /// </summary>
        public static async Task<byte[]?> Start(long uuid)
        {
            Logger.Info(TAG, $"uuid:{uuid}");

            var progressTracker = new Progress<FileTransferProgressArgs>();
            var cts = new CancellationTokenSource();
            var progressPopup = new FileTransferProgressPopup(cts);
            // Progress<T> raises this on the context captured at construction. A percent prefix
            // appears only when Progress is 0 or more; every report in this file passes -1, so
            // only the message is shown.
            progressTracker.ProgressChanged += (s, args) =>
            {
                progressPopup.Message = args.Progress >= 0
                    ? $"{args.Progress} %\n{args.Message}"
                    : args.Message;
            };

            SelmerelNavigation.Current.ShowPopup(progressPopup);

            try
            {
                return await Start(uuid, progressTracker, cts);
            }
            catch (Exception ex)
            {
                Logger.Warn(TAG, ex);
                throw;
            }
            finally
            {
                SelmerelNavigation.Current.ClosePopup(progressPopup);
                Logger.Info(TAG, $"finally");
            }
        }

        /// <summary>
        /// Runs in two phases: a handshake loop that yields chunk 0 and the file size, then a
        /// download loop that requests chunk indexes 1, 2, … until the file size is covered.
        /// </summary>
        static async Task<byte[]?> Start(long uuid, IProgress<FileTransferProgressArgs> progressTracker, CancellationTokenSource cts)
        {
            // Declared outside the try so the catch block can tell whether a transfer was opened
            // and needs a stop request.
            ushort transfer_id = 0;
            try
            {
                // 최초에는 613부터 보낸다 
                bool send613 = true;
                int fileSize = 0;
                int chunkCount = 0;

                int second_counter = 0;
                FileTransferChunk? chunk = null;
                
                while (true)
                {
                    Logger.Info(TAG, $"while... send613:{send613}, transfer_id:{transfer_id}, fileSize:{fileSize}, chunkCount:{chunkCount}, second_counter:{second_counter}");

                    // 613
                    if (send613)
                    {
                        second_counter = 0;
                        send613 = false;
                        progressTracker.Report(new FileTransferProgressArgs(-1, "Starting transfer..."));

                        try
                        {
                            // A TaskCanceledException passes through unchanged; any other failure
                            // becomes a generic start error.
                            transfer_id = await FileTransferAdapter2.Send613Ex(uuid, true, cts);
                        }
                        catch (TaskCanceledException) { throw; } // bubble up
                        catch (Exception) { throw new Exception("Failed to start transfer (s613)."); }

                        Logger.Info(TAG, $"transfer_id:{transfer_id}");
                        // A transfer id of 0 means no transfer was opened; the break leads to the
                        // "Failed to get transfer_id." error below.
                        if (transfer_id == 0)
                        {
                            break;
                        }

                        // A uuid of 0 comes from FileTransferHelper.Run when no light was given,
                        // so the user is asked to pick one by hand.
                        if (uuid == 0)
                        {
                            progressTracker.Report(new FileTransferProgressArgs(-1, "Please tap the Light!"));
                        }
                        second_counter = 0;
                    }

                    // 614
                    chunk = await FileTransferAdapter2.Send614Ex(transfer_id, 0, cts);
                    if (chunk == null)
                    {
                        break;
                    }
                    Logger.Info(TAG, $"chunk:{chunk}");

                    // The error codes share the field with chunk numbers, so the enum value is
                    // cast to ushort for the comparison.
                    bool socket_not_initialized = chunk.chunk_num_or_error_num == unchecked((ushort)filetransfer_socket_error_e.FILETRANSFER_ERROR_SOCKET_NOT_INITIALIZED);
                    Logger.Info(TAG, $"socket_not_initialized:{socket_not_initialized}");
                    if (socket_not_initialized)
                    {
                        await Task.Delay(1000);
                        // The pre-increment makes the eleventh one-second wait (counter 11)
                        // trigger a new 613 request, which resets the counter.
                        if (++second_counter > 10)
                        {
                            send613 = true;
                        }
                    }
                    else
                    {
                        bool chunk_not_available = chunk.chunk_num_or_error_num == unchecked((ushort)filetransfer_socket_error_e.FILETRANSFER_ERROR_CHUNK_NOT_AVAILABLE);
                        Logger.Info(TAG, $"chunk_not_available:{chunk_not_available}");
                        // This wait has no limit; polling continues until the chunk is ready or
                        // the token is cancelled inside Send614Ex.
                        if (chunk_not_available)
                        {
                            await Task.Delay(1000);
                        }
                        else
                        {
                            // Any other reply ends the handshake; whether it succeeded is decided
                            // from reply_type below.
                            break;
                        }
                    }
                }

                bool started = chunk != null && chunk.reply_type;
                Logger.Info(TAG, $"started:{started}");

                if (!started)
                {
                    string? errorMessage = null;
                    // The checks run in this order because a failed 613 request leaves chunk null
                    // too, or stale from an earlier pass.
                    if (transfer_id == 0)
                    {
                        errorMessage = "Failed to get transfer_id.";
                    }
                    else if (chunk == null)
                    {
                        errorMessage = "Communication error.";
                    }
                    else
                    {
                        errorMessage = chunk.GetErrorString();
                    }
                    Logger.Info(TAG, "errorMessage:" + errorMessage);
                    throw new Exception(errorMessage);
                }

                // chunk cannot be null here, because started required it.
                uint file_size = chunk.file_size;
                Logger.Info(TAG, $"file_size:{file_size}");


                using var buffer = new MemoryStream();

                if (chunk.bytes == null) Debugger.Break();

                // index is the next chunk to request and offset counts the bytes received so far.
                ushort index = 0;
                uint offset = 0;
                int command_counter = 0;

                while (true)
                {
                    bool continue1 = false;

                    var gauge = $"Received {offset} of {file_size} bytes";
                    if (SystemInfo.Current.DeveloperMode)
                    {
                        if (command_counter != 0)
                        {
                            gauge = gauge + $"\ntry counter:{command_counter}";
                        }
                    }

                    progressTracker.Report(new FileTransferProgressArgs(-1, gauge));

                    // A null chunk means the last request failed; the same index is requested
                    // again after the delays.
                    if (chunk == null)
                    {
                        command_counter++;
                    }
                    else
                    {
                        command_counter = 0;

                        // Example: file_size 2500 with 1000-byte chunks gives offsets 1000, 2000,
                        // then 2500, which breaks after chunk 2. A reply without the flag or
                        // without bytes leaves continue1 false, so that index is retried.
                        if (chunk.reply_type && chunk.bytes != null)
                        {
                            int chunk_available = chunk.bytes.Length;
                            buffer.Write(chunk.bytes, 0, chunk_available);
                            offset += (uint)chunk_available;

                            if (offset >= file_size)
                            {
                                break;
                            }

                            index++;

                            continue1 = true;
                        }
                    }

                    if (continue1 == false)
                    {
                        await Task.Delay(1000);
                    }

                    chunk = await FileTransferAdapter2.Send614Ex(transfer_id, index, cts);
                    if (chunk == null)
                    {
                        // Unlike the other delays, this one observes the token, so a cancel from
                        // the popup ends the download here.
                        await Task.Delay(1000, cts.Token);
                    }
                    else
                    {
                        Logger.Info(TAG, $"chunk:{chunk}");
                    }
                }

                return buffer.ToArray();
            }
            catch
            {
                // The stop request also runs for cancellation, and the original exception is
                // rethrown after it.
                if (transfer_id != 0)
                {
                    progressTracker.Report(new FileTransferProgressArgs(-1, "Stopping transfer..."));
                    
                    bool start = false;
                    await FileTransferAdapter2.Send613Ex(uuid, start, cts);
                }
                throw;
            }
        }
    }
}
