
/*
 * Builds the 613 (start/stop) and 614 (chunk) requests as BoxCommands and sends them through
 * CoreService. Send613Ex decodes the transfer id from the first reply value. Send614Ex returns a
 * parsed chunk, or null when no reply value came back or it could not be parsed.
 */
namespace JaldaLin
{
    public static class FileTransferAdapter2
    {
        const string TAG = "FileTransfer/FileTransferAdapter2";

        public static async Task<ushort> Send613Ex(long uuid, bool start, CancellationTokenSource? cts)
        {
            Logger.Info(TAG, $"uuid:{uuid}, start:{start}");

            // The start flag goes to the request as a control value, 1 to start and 0 to stop.
            int control = start ? 1 : 0;

            string value = FileTransferRequest.Get613(uuid, control);
            var c = new BoxCommand { IsNoTargetCommand = true };
            c.AddParam(613, value);
            Logger.Info(TAG, $"command:{c}");
            // A fresh source is used when none is given, so the call cannot be cancelled from
            // outside.
            cts = cts ?? new CancellationTokenSource();
            
            var reply = await CoreService.Current.Async_SendCommand(613, c, cts, 1500);
            // The first reply value is turned into bytes, and its first two bytes are read as the
            // ushort transfer id.
            return BitConverter.ToUInt16(HexConvert.GetBytes(reply.First(true), 0, 0), 0);
        }

        public static async Task<FileTransferChunk?> Send614Ex(ushort transfer_id, ushort chunk_num, CancellationTokenSource? cts)
        {
            string value = FileTransferRequest.Get614(transfer_id, chunk_num);
            var c = new BoxCommand { IsNoTargetCommand = true };
            c.AddParam(614, value);
            cts = cts ?? new CancellationTokenSource();

            string? temp = (await CoreService.Current.Async_SendCommand(614, c, cts, 1500))?.First(true);
            if (temp == null)
            {
                return null;
            }
            return FileTransferUtils.ParseChunk(temp);
        }
    }
}
