/*
 * View model for one backup entry in the list. LoadBackupFileInfo reads name, date, autobackup
 * flag and program pages from the file at Path on a worker thread. ApplyCommand shows the restore
 * popup and, on OK, adds Path to the popup's config, returns to the root page and starts the
 * splash with that config.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    public class BackupViewModel : ViewModelBase
    {
        private bool _isSelected;

        public bool IsSelected 
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public ICommand ApplyCommand { get; }

        public BackupViewModel()
        {
            ApplyCommand = new Command(ApplyCommandHandler);
        }

        private async void ApplyCommandHandler()
        {
            var popup = new BackupRestorePopup(this);
            var result = await SelmerelNavigation.Current.ShowPopup(popup);

            // Cancel or any result other than OK ends here and nothing is restored.
            if(result != PopupResult.OK)
            {
                return;
            }

            var config = popup.GetConfig();
            // GetConfig does not fill in Path, so it is copied from this entry.
            config.Path = this.Path;

            await SelmerelNavigation.Current.PopToRootAsync();

            AppNavigation.Current.StartSplash(config);
        }

        public DateTime Date { get; private set; }
        public long TimeStamp { get; private set; }
        public bool Autobackup { get; set; }
        public string? Path { get; set; }
        public string? Name { get; set; }
        public List<ProgramPage>? ProgramPages { get; set; }

        /// <summary>
        /// The value is milliseconds since the Unix epoch; TimeStamp keeps it raw while Date holds
        /// it converted to local time.
        /// </summary>
        public void SetDate(long unixDate) 
        {
            TimeStamp = unixDate;
            this.Date = DateTimeOffset.FromUnixTimeMilliseconds(unixDate).DateTime.ToLocalTime();
        }

        /// <summary>
        /// Unlike the overload above, this leaves TimeStamp unchanged.
        /// </summary>
        public void SetDate(DateTime date) 
        {
            this.Date = date;
        }

       

        public async Task LoadBackupFileInfo() 
        {
            await Task.Run(() => 
            {
                // Opening the file is outside the try, so a missing file or a null Path throws out
                // of Task.Run to the awaiting caller; only read failures after opening give the
                // broken-file name.
                using(var stream = File.OpenRead(this.Path))
                {
                    try
                    {
                        // Called with load mode NONE; only the returned name, timestamp,
                        // autobackup flag and page list are used.
                        var backupInfo = BackupManager.ReadXml(stream, BackupMode.NONE, BackupMode.ALL, this.ProgramPages);
                        Name = backupInfo.Name;
                        SetDate(backupInfo.Timestamp);
                        Autobackup = backupInfo.Autobackup;
                        // Replaces ProgramPages with the pages converted from the file, the list
                        // the restore popup later shows.
                        this.ProgramPages = backupInfo.ProgramPages.Select(p => p.To()).ToList();
                    }
                    catch
                    {
                        // The other fields keep their previous values on failure.
                        Name = "Backup file is broken!";
                    }
                }

            });
        }
    }
}
