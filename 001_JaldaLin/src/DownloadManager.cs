/*
 * Runs a firmware update check as a static state machine: release notes first, then for the
 * current and last groups an index download parsed into a DownloadsQueue, followed by that queue's
 * files one at a time. Index and file steps start a download whose end handler records the outcome
 * and calls MoveToNextState and RunState, so progress is driven by download callbacks. The shared
 * flags ErrorMessage, _started and _aborted steer transitions: an error restarts the cycle while
 * started, an abort holds it at Idle, and Finished either loops or reports to the UI. Queue files
 * land with the .DOWNLOADED suffix and DownloadHelper.FinalizeDownload imports them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.Maui.Storage;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace JaldaLin;

public static class DownloadManager
{
    const string TAG = "Downloads/DownloadManager";

    private static States _state;
    private static string _indexPath;
    static DownloadsQueue _queue;
    /// <summary>
    /// Set from a failed index parse; MoveToNextState clears it and restarts the cycle while
    /// started.
    /// </summary>
    public static string ErrorMessage;

    private static bool _started;
    private static bool _aborted;

    /// <summary>
    /// Creates the three firmware folders up front, because later steps enumerate them with
    /// DirectoryInfo.GetFiles, which throws for a missing directory.
    /// </summary>
    static DownloadManager()
    {
        Directory.CreateDirectory(SelmerelFileTools.FirmwaresLastDirectory);
        Directory.CreateDirectory(SelmerelFileTools.FirmwaresCurrentDirectory);
        Directory.CreateDirectory(SelmerelFileTools.FirmwaresCustomDirectory);

        _state = States.Idle;
    }

    private static void DownloadManagerFinishedHandler(string error)
    {
        Logger.Info(TAG, "error:" + error);

        // The screen flag, the repository reload and the alert are posted to the main thread
        // because this handler may be reached from download-end callbacks.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            SelmerelDeviceDisplay.KeepScreenOn = false;
            ProductRepositoryHelper.Init();
            if (!string.IsNullOrEmpty(error))
            {
                await SelmerelNavigation.Current.DisplayAlert(error);
            }
            Resume();
        });
    }

    private static void UpdateRestoredFiles()
    {
        var files = new Dictionary<string, string>();
        foreach (var item in _queue)
        {
            var url = DownloadHelper.GetUrl(item.Source.Type, item.Source.Value);
            var destinationPath = DownloadHelper.GetDestinationPath(item.Source);
            if (files.ContainsKey(url))
            {
                System.Diagnostics.Debugger.Break();
            }
            else
            {
                files.Add(url, destinationPath);
            }
        }
    }

    public static async Task DisplayDownloadedFirmwares(List<ProductFirmware> existing, List<ProductFirmware> downloaded)
    {
        IEnumerable<string> nameVersions(IEnumerable<ProductFirmware> firmwares)
        {
            return firmwares.Select((firmware) =>
            {
                // Each entry reads as product name, dash, version, with the firmware type appended
                // in parentheses in developer mode; e.g. Lamp - 1.3 (FileLast).
                var s = $"{firmware.Product.Name} - {firmware.Version}";
                if (SystemInfo.Current.DeveloperMode)
                {
                    s = $"{s} ({firmware.Type})";
                }

                return s;
            });
        }

        Logger.Info(TAG, "");
        DumpFirmwares(existing, "existing files");
        DumpFirmwares(downloaded, "downloaded");

        // фильтруем уже существующие прошивки
        if (existing != null)
        {
            // Keeps only firmwares whose product key and version pair is absent from the existing
            // list; e.g. existing P1 1.2 with downloaded P1 1.2 and P1 1.3 leaves only P1 1.3 to
            // show.
            downloaded = downloaded
                // downloaded not in existing
                .Where(x => !existing.Any(f =>
                    (f.Product.Key.Equals(x.Product.Key)) &&
                    (f.Version).Equals(x.Version)))
                .ToList();
        }

        // An empty result after filtering shows the no-updates alert instead of the popup.
        if (downloaded.Any())
        {
            var names = nameVersions(downloaded);

            var message = string.Join(Environment.NewLine, names);

            Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
            Logger.Info(TAG, ">> message begin >>");
            Logger.Info(TAG, message);
            Logger.Info(TAG, "<< message end <<");
            Logger.Info(TAG, "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");

            var popup = new MessagePopup { Title = "Downloaded Firmwares", Message = message };
            await SelmerelNavigation.Current.ShowPopup(popup);
        }
        else
        {
            await SelmerelNavigation.Current.DisplayAlert("No Updates found.");
        }
    }

    private static void DumpFirmwares(List<ProductFirmware> firmwares, string name)
    {
        Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
        Logger.Info(TAG, ">> name:" + name + " <<");

        if (firmwares == null)
        {
            Logger.Info(TAG, "NULL");
        }
        else
        {
            Logger.Info(TAG, $"count: {firmwares.Count}");

            foreach (var f in firmwares)
            {
                Logger.Info(TAG, "firmware:" + f.DebugDescription());
            }
        }
        Logger.Info(TAG, "<< name:" + name + " <<");
        Logger.Info(TAG, "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
    }

    public static void AbortAndPause()
    {
    }

    public static void Resume()
    {
    }

    public static void Start()
    {
        Logger.Info(TAG, $"_started:{_started}");

        // Repeated calls while a run is active return early; Abort clears _started so Start can
        // run again.
        if (_started)
        {
            return;
        }
        _started = true;
        OnStart();
    }


    private static async void OnStart()
    {
        var idleOrFinished = _state != States.Idle || _state != States.Finished;
        Logger.Info(TAG, $"_state:{_state} idleOrFinished:{idleOrFinished}");
        if (!idleOrFinished)
        {
            System.Diagnostics.Debugger.Break();
            return;
        }

        // Resets all per-run state before the first transition, so Idle moves on to ReleaseNotes.
        ErrorMessage = null;
        _aborted = false;
        _indexPath = null;
        _state = States.Idle;
        _queue = null;
        var storagePermission = await PermissionChecker.CheckStoragePermission();
        Logger.Info(TAG, $"storagePermission:{storagePermission}");
        MoveToNextState();
        RunState();
    }

    public static void Abort()
    {
        Logger.Info(TAG);
        _aborted = true;
        _started = false;
        _state = States.Idle;
    }

    /// <summary>
    /// Advances the state along Idle, ReleaseNotes, IndexCurrent, DownloadingCurrent, IndexLast,
    /// DownloadingLast, Finished, and from Finished back to ReleaseNotes.
    /// </summary>
    static void MoveToNextState()
    {
        Logger.Info(TAG, $"_state:{_state}, _started:{_started}, _aborted:{_aborted}, ErrorMessage:{ErrorMessage}");
        // An error seen while started drops to Idle first, so the chain below restarts the cycle
        // at ReleaseNotes; e.g. a failed index parse in IndexCurrent leads to ReleaseNotes rather
        // than DownloadingCurrent.
        if (!string.IsNullOrEmpty(ErrorMessage) && _started)
        {
            ErrorMessage = null;
            _state = States.Idle;
        }

        // An abort overrides every transition and pins the machine at Idle.
        if (_aborted)
        {
            _state = States.Idle;
        }
        else if (_state == States.Idle)
        {
            _state = States.ReleaseNotes;
        }
        else if (_state == States.ReleaseNotes)
        {
            _state = States.IndexCurrent;
        }
        else if (_state == States.IndexCurrent)
        {
            _state = States.DownloadingCurrent;
        }
        else if (_state == States.DownloadingCurrent)
        {
            _state = States.IndexLast;
        }
        else if (_state == States.IndexLast)
        {
            _state = States.DownloadingLast;
        }
        else if (_state == States.DownloadingLast)
        {
            _state = States.Finished;
        }
        else if (_state == States.DownloadingCustom)
        {
            _state = States.Finished;
        }
        else if (_state == States.Finished)
        {
            _state = States.ReleaseNotes;
        }
        Logger.Info(TAG, $"_state(result):{_state}");
    }

    /// <summary>
    /// Starts the work for the current state; each branch returns, and further progress comes from
    /// the download-end handler or from the recursive calls in RunIndex, RunDownloading and the
    /// Finished branch.
    /// </summary>
    static void RunState()
    {
        Logger.Info(TAG, $"_state:{_state}, _aborted:{_aborted}, _started:{_started}, ErrorMessage:{ErrorMessage}");

        if (_aborted)
        {
            System.Diagnostics.Debugger.Break();
            return;
        }
        if (_state == States.Idle)
        {
            System.Diagnostics.Debugger.Break();
            return;
        }
        if (_state == States.IndexCurrent)
        {
            _indexPath = RunIndex(FirmwareType.FileCurrent);
            return;
        }
        if (_state == States.DownloadingCurrent)
        {
            RunDownloading(FirmwareType.FileCurrent);
            return;
        }
        if (_state == States.IndexLast)
        {
            _indexPath = RunIndex(FirmwareType.FileLast);
            return;
        }
        if (_state == States.DownloadingLast)
        {
            RunDownloading(FirmwareType.FileLast);
            return;
        }
        if (_state == States.IndexCustom)
        {
            _indexPath = RunIndex(FirmwareType.FileCustom);
            return;
        }
        if (_state == States.DownloadingCustom)
        {
            RunDownloading(FirmwareType.FileCustom);
            return;
        }

        if (_state == States.Finished)
        {
            // A started run loops back to ReleaseNotes; otherwise the result and any error go to
            // DownloadManagerFinishedHandler.
            if (_started) // repeat
            {
                MoveToNextState();
                RunState();
            }
            else // finish
            {
                DownloadManagerFinishedHandler(ErrorMessage);
            }
            return;
        }
    }

    /// <summary>
    /// Starts downloading the group's index.txt into a uniquely named cache file and returns that
    /// path, which the caller keeps in _indexPath for ParseIndexFile.
    /// </summary>
    static string RunIndex(FirmwareType type)
    {
        var url = DownloadHelper.GetUrl(type, "index.txt");
        if (_state == States.IndexCustom && string.IsNullOrEmpty(url))
        {
            MoveToNextState();
            MoveToNextState();
            RunState();
            return null;
        }
        if (string.IsNullOrEmpty(url))
        {
            System.Diagnostics.Debugger.Break();
        }
        var file = Path.Combine(FileSystem.CacheDirectory, Guid.NewGuid().ToString());
        StartFile(CreateDownloadFile(url, file));
        return file;
    }

    /// <summary>
    /// Reads and deletes the index file, then replaces the queue; any failure is stored in
    /// ErrorMessage so the next transition can restart the cycle.
    /// </summary>
    static void ParseIndexFile(FirmwareType type)
    {
        try
        {
            var content = File.ReadAllText(_indexPath);
            File.Delete(_indexPath);
            _queue = DownloadsQueue.FromIndexFileContent(type, content);
            DumpQueue();
        }
        catch (Exception e)
        {
            ErrorMessage = e.Message;
            Logger.Error(TAG, e);
        }
    }


    /// <summary>
    /// Fetches the group's files one per call: each completed download re-enters RunState, which
    /// takes the next waiting item, until none remain and the group ends.
    /// </summary>
    static void RunDownloading(FirmwareType type)
    {
        Logger.Info(TAG, $"type:{type}");
        // Without a parsed index there is nothing to fetch, so the group is skipped.
        if (_queue == null)
        {
            Logger.Warn(TAG, "_queue is null");
            MoveToNextState();
            RunState();
            return;
        }
        DumpQueue();
        var countTodo = _queue.Count(x => x.State == DownloadItem.States.None);
        var items = _queue.TakeItemsToDownload(); // take one file
        var count = items.Count();
        Logger.Info(TAG, $"count:{count} countTodo:{countTodo}");

        // With no waiting items left, local files absent from the index are pruned and the
        // repository is reloaded before moving to the next group.
        if (!items.Any())
        {
            Logger.Info(TAG, "finishing");
            DeleteFirmwaresAreNotQueue(type);
            ProductRepositoryHelper.Init();
            MoveToNextState(); // next group - CURRENT, LAST, CUSTOM
            RunState();
            _queue = null;
            return;
        }
        foreach (var item in items)
        {
            StartFile(CreateDownloadFile(item.Url, item.DestinationPath));
            // The break keeps one file in flight even if more items are returned.
            break;
        }
    }

    static IDownloadFile CreateDownloadFile(string url, string destinationPath)
    {
        return null;
    }

    /// <summary>
    /// Deletes local file firmwares of the given type whose product key and version match no queue
    /// item; e.g. a local P1 1.1 is deleted when the index lists only P1 1.2.
    /// </summary>
    static void DeleteFirmwaresAreNotQueue(FirmwareType firmwareType)
    {
        Logger.Info(TAG, $"firmwareType:{firmwareType}");
        var files = ProductRepository
            .GetAllFileFirmwares()
            .Where(firmware =>
            {
                var type = firmware.Type;
                return type.Equals(firmwareType);
            })
            .ToList();
        DumpQueue();
        DumpFirmwares(files, "files");
        foreach (var firmware in files)
        {
            if (!_queue.Any(item =>
                item.Source.Key.Equals(firmware.Product.Key) &&
                (item.Source.Version).Equals(firmware.Version)))
            {
                if (!File.Exists(firmware.Value))
                {
                    System.Diagnostics.Debugger.Break();
                }
                Logger.Warn(TAG, $"DELETED {firmware.Type} {Path.GetFileName(firmware.Value)} that is not in the index");
                File.Delete(firmware.Value);
            }
        }
    }

    /// <summary>
    /// Deletes each file firmware the repository lists that exists on disk, then reloads the
    /// repository.
    /// </summary>
    public static void DeleteAllFileFirmwares()
    {
        Logger.Info(TAG);
        var all = ProductRepository.GetAllFileFirmwares();
        foreach (var firmware in all)
        {
            if (File.Exists(firmware.Value)) // may be is in archive, not exist
            {
                File.Delete(firmware.Value);
            }
        }
        ProductRepositoryHelper.Init();
    }


    static void StartFile(IDownloadFile file)
    {
        if (file == null)
        {
            Logger.Warn(TAG, "file is null");
            return;
        }
        Logger.Info(TAG, $"_state:{_state} file:{file}");
        // Delay in seconds: 4 for a backgrounded iOS app, otherwise 0, and 120 for the
        // release-notes step of a started run, which overrides both.
        var mult = !SystemInfo.Current.IsForeground && SystemInfo.Current.IsIOS ? 4 : 0;
        if (_state == States.ReleaseNotes && _started) // delay for update releases (auto)
        {
            mult = 2 * 60;
        }
        file.Delay = TimeSpan.FromSeconds(mult);
        // The lambda captures this file so the end handler can read its status and URL.
        file.DownloadEnded += () => FileDownloadEndedHandler(file);
    }

    static void FileDownloadEndedHandler(IDownloadFile file)
    {
        // Callbacks arriving after Abort are ignored so they cannot move the state again.
        if (_aborted)
        {
            Logger.Info(TAG, "aborted");
            return;
        }
        var ok = file.Status == DownloadFileStatus.COMPLETED;
        var downloading = IsDownloadingState();
        Logger.Info(TAG, $"_state:{_state}, file.Status:{file.Status}, downloading:{downloading}, file.Url:{file.Url}");

        // Only queue downloads have an item to mark; index and release-notes files are not in the
        // queue.
        if (downloading)
        {
            _queue.GetItemByUrl(file.Url).State = ok ? DownloadItem.States.Downloaded : DownloadItem.States.Failed;
        }

        // A failed index or release-notes download skips ahead one state, while a failed queue
        // item, already marked Failed, just lets RunState take the next waiting item.
        if (!ok)
        {
            if (!downloading)
            {
                MoveToNextState();
            }
            RunState();
            return;
        }

        if (_state == States.ReleaseNotes)
        {
            MoveToNextState();
            RunState();
        }
        else if (_state == States.IndexCurrent)
        {
            ParseIndexFile(FirmwareType.FileCurrent);
            MoveToNextState();
            RunState();
        }
        else if (_state == States.IndexLast)
        {
            ParseIndexFile(FirmwareType.FileLast);
            MoveToNextState();
            RunState();
        }
        else if (_state == States.IndexCustom)
        {
            ParseIndexFile(FirmwareType.FileCustom);
            MoveToNextState();
            RunState();
        }
        else
        {
            if (!downloading)
            {
                System.Diagnostics.Debugger.Break();
            }
            // Each finished file triggers an import of all .DOWNLOADED files across the three
            // folders before the next item is requested.
            DownloadHelper.FinalizeDownload(); // all firmwares
            ProductRepositoryHelper.Init();
            RunState();
        }
    }

    /// <summary>
    /// Only these three states have queue items for FileDownloadEndedHandler to mark.
    /// </summary>
    static bool IsDownloadingState()
    {
        return _state == States.DownloadingCurrent ||
               _state == States.DownloadingLast ||
               _state == States.DownloadingCustom;
    }

    static void DumpQueue()
    {
        Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
        if (_queue != null)
        {
            foreach (var item in _queue)
            {
                Logger.Info(TAG, "item:" + item.DebugDescription());
            }
        }
        Logger.Info(TAG, "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
    }


    enum States
    {
        Idle,
        ReleaseNotes,
        IndexCurrent,
        DownloadingCurrent,
        IndexLast,
        DownloadingLast,
        IndexCustom,
        DownloadingCustom,
        Finished,
    }
}
