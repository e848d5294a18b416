/*
 * Fetches a light's log with FileTransfer, writes it decompressed to a text file named after the
 * light and opens the system share sheet for it. Run catches and logs every failure, so its
 * callers never see one.
 */
using Microsoft.Maui.ApplicationModel.DataTransfer;

namespace JaldaLin
{
    public static class FileTransferHelper
    {
        const string TAG = "FileTransfer/FileTransferHelper";

        public static async Task Run(ILight? light)
        {
            // With no light the uuid is 0, which makes FileTransfer ask the user to tap a light.
            long uuid = light?.Uuid ?? 0;
            Logger.Info(TAG, $"uuid:{uuid} ");

            try
            {
                var buffer = await FileTransfer.Start(uuid);
                Logger.Info(TAG, $"Start finished.");
                
                if (buffer == null)
                {
                    throw new Exception("buffer is null");
                }

                // The file is named from the light's product id and serial number, or
                // light-log.txt when there is no light.
                string path = SelmerelFileTools.GetLightLogPathDecompressed(
                    light != null ? $"{light.ProdId}-{light.SerialNumber}.txt" : "light-log.txt");
                Logger.Info(TAG, "path:" + path);

                Unzip(buffer, path);
                await ShareFile(path);
            }
            catch (Exception ex)
            {
                Logger.Warn(TAG, ex);
            }
            finally
            {
                Logger.Info(TAG, $"finally");
            }
        }

        static void Unzip(byte[] buffer, string path)
        {
            Logger.Info(TAG);
            if (buffer == null) System.Diagnostics.Debugger.Break();

            try
            {
                // Any existing file is deleted first, so a failed decompression cannot leave the
                // previous log behind.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                var decompressedLength = ZipTools.Decompress(buffer, path);
                Logger.Info(TAG, $"decompressedLength:{decompressedLength}");
            }
            catch (Exception ex)
            {
                Logger.Error(TAG, ex);
            }
        }

        public static async Task ShareFile(string path, string? title = default)
        {
            Logger.Info(TAG);

            if (!File.Exists(path))
                throw new Exception("File does not exists.");

            // On iOS tablets the share sheet opens as a popover anchored at these bounds; other
            // platforms use Rect.Zero.
            var presentationBounds = DeviceInfo.Platform == DevicePlatform.iOS && DeviceInfo.Idiom == DeviceIdiom.Tablet
                ? new Rect(0, 20, 0, 0)
                : Rect.Zero;

            await Share.RequestAsync(new ShareFileRequest
            {
                Title = string.IsNullOrEmpty(title) ? Path.GetFileNameWithoutExtension(path) : title,
                File = new ShareFile(path),
                PresentationSourceBounds = presentationBounds,
            });
        }
    }
}
