/*
 * Asks the user whether to apply a received settings file. If the user accepts, it may first back
 * up the current settings, then starts a splash load that restores everything from that file.
 */
using System;
using System.Threading.Tasks;

namespace JaldaLin
{
    public static class PassOnControlTaker
    {
        public static async Task<bool> TryTakeControl(string path)
        {
            var dtNow = DateTime.UtcNow;
            var dtLast = DateTimeOffset.FromUnixTimeMilliseconds(SelmerelPref.last_autobackup_timestamp).DateTime;
            var dtElapsed = (dtNow - dtLast).TotalHours;
            // A backup is needed when the current setup was not itself received, when the last
            // backup is 6 or more hours old, or when there has never been one (timestamp 0).
            // Example: a backup 7 hours ago gives 7 >= 6, so a backup is needed.
            var autoBackupNeeded = !SelmerelPref.current_setup_was_received || dtElapsed >= 6 ||
                                   SelmerelPref.last_autobackup_timestamp == 0;
            
            var msg = "Received control file! Take control?";
            if (autoBackupNeeded) msg += "\nIf you accept the offer, your current settings will be saved automatically.";
            
            var confirmation = await SelmerelNavigation.Current.DisplayConfirmationAlert(msg);
            // Declining is the only path that returns false; true is returned even when the backup
            // or splash start throws and the error is shown.
            if (!confirmation) return false;
            
            try
            {
                if (autoBackupNeeded) BackupManager.CreateAutoBackup();
                var config = new BackupConfig { 
                    Path = path, 
                    LoadMode = BackupMode.ALL, 
                    OverwriteMode = BackupMode.ALL 
                };
                AppNavigation.Current.StartSplash(config);
                // Set only after StartSplash returns without throwing.
                SelmerelPref.current_setup_was_received = true;
            }
            catch (Exception e)
            {
                await SelmerelNavigation.Current.DisplayAlert(e.Message);
            }

            return true;
        }
    }
}
