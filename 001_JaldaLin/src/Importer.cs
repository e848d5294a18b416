/*
 * Copies an incoming file to a fixed import path and later hands it to the matching flow.
 * CheckForImport first moves the file to a processing path, then detects its kind. Runtime files
 * go to control takeover, and settings files go to the backup and restore page. Anything else is
 * treated as firmware and offered either as a direct update or as an import into the custom
 * firmware folder.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace JaldaLin;

public class Importer : IImporter
{
    public void ImportStream(Stream stream)
    {
        var importPath = SelmerelFileTools.GetImportFilePath();
        // Any earlier file at the import path is removed, so the new content replaces it.
        if (File.Exists(importPath))
        {
            File.Delete(importPath);
        }

        using (var fileStream = File.Create(importPath))
        {
            StreamToStream(stream, fileStream);
        }
    }

    private void StreamToStream(Stream inputStream, Stream outputStream)
    {
        int totalCount = 0;
        const int COUNT = 1024;
        var buffer = new byte[COUNT];

        int count;
        // Reads blocks of up to 1024 bytes until Read returns 0, writing only the bytes each read
        // returned; a final block of 300 bytes writes 300.
        do
        {
            count = inputStream.Read(buffer, 0, COUNT);
            totalCount += count;

            if (count > 0)
            {
                outputStream.Write(buffer, 0, count);
            }
        } while (count > 0);
    }

    public async void CheckForImport(string context)
    {
        var actualImportFilePath = SelmerelFileTools.GetImportFilePath();
        var processingImportFilePath = SelmerelFileTools.GetProcessingImportFilePath();
        // If the move reports failure, the method ends with nothing imported.
        if (!SelmerelFileTools.MoveFile(actualImportFilePath, processingImportFilePath))
        {
            return;
        }

        var importFile = processingImportFilePath;

        await Task.Delay(100);
        await SelmerelNavigation.Current.PopToRootAsync();
        await Task.Delay(100);

        var result = ImportDetector.Detect(importFile);
        // A file that is not recognized ends the flow with an alert.
        if (!ImportDetector.Result.IsValid(result))
        {
            await SelmerelNavigation.Current.DisplayAlert(Localization.Current.todo_file_is_not_recognized);
            return;
        }

        if (result.IsRuntime)
        {
            await PassOnControlTaker.TryTakeControl(importFile);
        }
        else if (result.IsSettings)
        {
            BackupUI.ShowBackupAndRestorePage(importFile);
        }
        else
        {
            // A file that is neither runtime nor settings is handled as firmware from its detected
            // source.
            ImportFirmware(result.Source);
        }
    }

    private void ImportFirmware(FirmwareSource source)
    {
        SelmerelNavigation.Current.CreateActionSheet()
            .AddCancel()
            .AddItem(Localization.Current.todo_direct_update, () => { ManualFirmwareUpdate(source); })
            .AddItem(Localization.Current.todo_import_firmware, () => { AddFirmware(source); })
            .Display();
    }

    private async Task ManualFirmwareUpdate(FirmwareSource source)
    {
        // A direct update is refused while the talkbackplus preference is set.
        if (SelmerelPref.talkbackplus)
        {
            await SelmerelNavigation.Current.DisplayAlert(Localization.Current.todo_deactivate_talkback);
            return;
        }

        // The product is looked up by the source's product ID and hardware revision, and the
        // firmware takes its data from the source's value.
        var productFirmware = new ProductFirmware(ProductRepository.GetProduct(source.Key.ProdId, source.Key.HwRev), source)
        {
            Value = source.Value
        };

        var page = LegacyUpdateLoadPage.CreateForFirmware(productFirmware);
        await SelmerelNavigation.Current.PushAsync(page);
    }

    private async void AddFirmware(FirmwareSource source)
    {
        if (!await PermissionChecker.CheckStoragePermission())
        {
            return;
        }

        var product = ProductRepository.GetProduct(source.Key.ProdId, source.Key.HwRev);

        var last = product.Firmwares.GetLast();
        var latest = product.Firmwares.GetLatest();

        var versionNumber = source.Version.VersionNumber;
        // If the version number matches either the last or the latest known version, an alert is
        // shown.
        if ((last?.VersionNumber == versionNumber) || (latest?.VersionNumber == versionNumber))
        {
            await SelmerelNavigation.Current.DisplayAlert(Localization.Current.todo_firmware_version_already_exists);
        }

        SelmerelFileTools.EnsureDirectoryExists(SelmerelFileTools.FirmwaresCustomDirectory);

        // The file name is generated from the source, and the product repository is initialized
        // again after the file is written.
        string originalFileName = FirmwareSourceFactory.Generate(source);
        string fileName = Path.Combine(SelmerelFileTools.FirmwaresCustomDirectory, originalFileName);

        DownloadHelper.ImportFirmware(source, source.Value, fileName);
        ProductRepositoryHelper.Init();

        await SelmerelNavigation.Current.DisplayAlert(Localization.Current.general_success);
    }
}
