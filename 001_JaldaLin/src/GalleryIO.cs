/*
 * Builds the gallery from files in the root folder. Reload first installs pending content: it
 * extracts a waiting zip, or else downloads each file named in a download config. It then reads
 * the config file into items and adds any .mp4 that the config leaves out. Each phase has its own
 * try/catch, so a failed install still lets the read run, and errors go into GalleryData.Log. Each
 * phase makes a new FileFinder, so the second phase sees what the first extracted or downloaded.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.IO.Compression;
using System.Linq;

namespace JaldaLin
{
    public static class GalleryIO
    {
        public static bool HasConfig()
        {
            var container = new FileFinder();
            var config = container.GetConfig();
            return config != null;
        }
        public static async Task<GalleryData> Reload(Action<string> feedback = null, IProgress<PlayerDownloadProgress> progress = null)
        {
            var log = new StringBuilder();
            var data = new GalleryData();
            // if we have download config let's complete the download
            // this is proble if we success this step and fail later on or fail in the middle
            try
            {
                feedback?.Invoke("Initialization...");
                var container = new FileFinder();
                // FindZip refreshes the cached names, and FindDownloadConfig reads that same
                // snapshot. A waiting zip takes priority over the download config.
                var zipFileName = container.FindZip();
                var downloadConfigFile = container.FindDownloadConfig();
                // if we need to extract a zip file we stop here, because everything is show on the next reload
                if (zipFileName != null)
                {
                    // The two-argument ExtractToDirectory throws when a target file already
                    // exists, so every non-zip file is deleted first.
                    container.CleanBeforeUnzip();
                    await ExtractZip(zipFileName, feedback);
                }
                else if (downloadConfigFile != null)
                {
                    // we can't show the dialog in case of first play because we startup in the bad context 
                    // problem is that ExtractZip is called twice on firstplay
                    if (await SelmerelNavigation.Current.DisplayConfirmationAlert("Remove all files before downloading?"))
                        container.CleanAllExceptDownload();
                    if (!string.IsNullOrEmpty(downloadConfigFile))
                    {
                        var downloadConfigPath = Path.Combine(PlayerFileTools.RootFilePath, downloadConfigFile);
                        var files = File.ReadAllLines(downloadConfigPath);
                        foreach (var file in files)
                        {
                            var sourcePath = file.Contains("http") ? file : "https://" + PlayerDownloader.BASE_URL + "/" + file;
                            var fileName = Path.GetFileName(file);
                            var localPath = PlayerFileTools.GetPath(fileName);
                            await PlayerDownloader.DownloadAsync(sourcePath, localPath, progress);
                            // FindZip reloads the names, so a zip that was just downloaded is
                            // extracted, and deleted by ExtractZip, before the next line is
                            // fetched.
                            var zipFileNameAfterDownload = container.FindZip();
                            if (zipFileNameAfterDownload != null)
                                await ExtractZip(zipFileNameAfterDownload, feedback);
                        }
                        // Deleted only after every line succeeds. An exception before this point
                        // leaves the config in place, so the next Reload runs it again.
                        File.Delete(downloadConfigPath);
                    }
                }
            }
            catch (Exception ex)
            {
                log.AppendLine($"EXCEPTION:{ex.Message}");
                System.Diagnostics.Debugger.Break();
            }
            try
            {
                feedback?.Invoke("Reading files...");
                var container = new FileFinder();
                string configFile = container.GetConfig();
                if (configFile == null)
                {
                    log.AppendLine($"Config file not found!");
                }
                else
                {
                    log.AppendLine($"Config file found:{configFile}");
                    var lines = File.ReadAllLines(Path.Combine(PlayerFileTools.RootFilePath, configFile));
                    foreach (var line in lines)
                    {
                        if (line.StartsWith("#"))
                            continue;
                        string video = "", thumbnail = "", next = "";
                        // Each line reads video;thumbnail;next, so intro;cover.png;outro gives
                        // video intro, thumbnail cover.png and next outro. Split always yields at
                        // least one part. A blank line leaves video empty and is skipped.
                        var parts = line.Trim().Split(';');
                        if (parts.Length >= 1) video = parts[0].Trim();
                        if (parts.Length >= 2) thumbnail = parts[1].Trim();
                        if (parts.Length >= 3) next = parts[2].Trim();
                        if (!string.IsNullOrEmpty(video))
                        {
                            // Stores the on-disk spelling, so intro resolves to intro.mp4; this is
                            // what the case-sensitive check against GetVideoFiles compares below.
                            var videoFileName = container.GetVideo(video);
                            if (videoFileName == null)
                            {
                                log.AppendLine($"Config video file '{video}' not found.");
                                continue;
                            }
                            // GetVideo turns an empty next into .mp4, which only matches a file of
                            // exactly that name. Because next is empty, a miss is not logged.
                            var next1 = container.GetVideo(next);
                            if (next1 == null && !string.IsNullOrEmpty(next))
                                log.AppendLine($"Next '{next}' for '{videoFileName}' not found.");
                            // Thumbnail keeps the raw config text here. It is resolved to a file
                            // below, together with the auto-added items.
                            GalleryItem item = new GalleryItem()
                            {
                                Video = videoFileName,
                                Thumbnail = thumbnail,
                                Next = next1
                            };
                            data.Add(item);
                        }
                    }
                }
                // auto add videos which are missing from config
                foreach (var video in container.GetVideoFiles().ToList())
                {
                    // Equals is case-sensitive. Both sides are on-disk names returned by
                    // FileFinder, so a listed video is not added twice.
                    var item = data.FirstOrDefault(i => i.Video.Equals(video));
                    if (item == null)
                    {
                        log.AppendLine($"Auto added not config video: {video}.");
                        item = new GalleryItem() { Video = video };
                        data.Add(item);
                    }
                }
                // adjust data
                foreach (var item in data)
                {
                    // Auto-added items have no thumbnail name, so GetThumbnail derives one from
                    // the video: intro.mp4 gives intro.jpg or intro.png.
                    item.Thumbnail = container.GetThumbnail(item.Video, item.Thumbnail);
                    if (string.IsNullOrEmpty(item.Thumbnail))
                    {
                        log.AppendLine($"Thumbnail file for video '{item.Video}' not found.");
                    }
                }
            }
            catch (Exception ex)
            {
                log.AppendLine($"EXCEPTION:{ex.Message}");
            }
            finally
            {
                // Runs even after a failure, so the caller receives the log along with whatever
                // items were built.
                data.Log = log.ToString();
            }
            return data;
        }
        static async Task ExtractZip(string zip, Action<string> feedback = null)
        {
            string zipPath = Path.Combine(PlayerFileTools.RootFilePath, zip);
            feedback?.Invoke("Extracting zip archive...");
            // Extraction runs on a pool thread through Task.Run. The zip is then deleted, so the
            // next Reload does not extract it again.
            await Task.Run(() => ZipFile.ExtractToDirectory(zipPath, PlayerFileTools.RootFilePath));
            File.Delete(zipPath);
        }
    }
}
