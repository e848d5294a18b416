/*
 * Opens the backup page, importing a backup file first when a path is given. After the storage
 * permission check and making sure the backups directory exists, it splits the import on a
 * separator line. It then writes each non-blank part as a new backup unless an existing backup
 * file has exactly the same text. The method is async void, so nothing reaches the caller; the
 * catch reports every exception as missing storage permission.
 */
using Microsoft.Maui.Storage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace JaldaLin
{
    public static class BackupUI
    {
        public static async void ShowBackupAndRestorePage(string fileToImport)
        {
            try
            {
                var permission = await PermissionChecker.CheckStoragePermission();

                if (permission == false)
                    return;

                SelmerelFileTools.EnsureDirectoryExists(SelmerelFileTools.BackupsDirectory);

                if (!string.IsNullOrEmpty(fileToImport))
                {
                    // Whole file contents are kept so duplicates are found by exact text equality;
                    // a part differing only in whitespace counts as new.
                    List<string> currentBackups = new List<string>();

                    DirectoryInfo directoryInfo = new DirectoryInfo(SelmerelFileTools.BackupsDirectory);

                    foreach (var file in directoryInfo.GetFiles())
                    {
                        string content = File.ReadAllText(file.FullName);
                        currentBackups.Add(content);
                    }

                    var readFile = File.ReadAllText(fileToImport);
                    var parts = readFile.Split(new string[] { "#####################" }, StringSplitOptions.None);
                    
                    foreach (var part in parts)
                    {
                        if (!string.IsNullOrWhiteSpace(part))
                        {
                            // currentBackups is not updated inside this loop, so only files that
                            // existed before the import are compared against.
                            if (!currentBackups.Any(x => x.Equals(part)))
                            {
                                File.WriteAllText(SelmerelFileTools.GenerateBackupFilePath(), part, Encoding.UTF8);
                            }                            
                        }
                    }
                }

                var page = new BackupAndRestorePage();
                await SelmerelNavigation.Current.PushAsync(page);

            }
            catch (Exception)
            {
                // Any exception lands here, including read and write errors on the backup files.
                PermissionChecker.ReportPermissionNotGranted(SelmerelPermission.Storage);
            }
        } 
    }
}
