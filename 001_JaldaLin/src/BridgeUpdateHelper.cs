/*
 * Drives a bridge firmware update from connection events by choosing a target version, optionally
 * asking the user, then running the upload popup and the reboot popup in turn. RunUpload is the
 * common path for the automatic, resumed and explicit-version entries. It checks the product and
 * firmware, awaits Run, and in some outcomes brings the bridge service back online. The shared
 * state is SelmerelPref.remind_box_update_timestamp: 0 means install without asking, -2 means skip
 * one automatic offer, -1 is written after a user cancel, and other values come from
 * Reminder.Remind.
 */
using System.Diagnostics;

namespace JaldaLin;

public class BridgeUpdateHelper
{
	const string TAG = "BridgeUpdate/BridgeUpdateHelper";
    
	/// <summary>
	/// Returns true when an automatic update may proceed. The 0 and -2 sentinels are tested before
	/// Reminder.Check sees the value. -2 is consumed here by resetting it to 0, so only one
	/// automatic offer is skipped after a manual update.
	/// </summary>
	async Task<bool> ConfirmOrDelayAutoUpdateIfNeeded()
    {
        var remindTime = SelmerelPref.remind_box_update_timestamp; 
        Logger.Info(TAG, $"remindBoxUpdateTimestamp:{remindTime}");
            
        if (remindTime == 0)
            return true;
        if (remindTime == -2)
        {
            SelmerelPref.remind_box_update_timestamp = 0;
            return false;
        }
            
        bool check = Reminder.Check(SelmerelPref.remind_box_update_timestamp);
        if (!check)
        {
            Logger.Info(TAG, "utcNow <= utcRemindTime, return false");
            return false;
        }
            
        BridgeUpdateDelay pr = await ShowUploadConfirmationPopup();
        Logger.Info(TAG, $"pr:{pr}");
        if (pr == BridgeUpdateDelay.Install)
            return true; //user want install
        if (pr == BridgeUpdateDelay.None)
            return false;
        // Any delay choice other than Install or None stores a new reminder time: ReminIn1Hour
        // gives one hour and every other value gives one day.
        SelmerelPref.remind_box_update_timestamp = Reminder.Remind(pr == BridgeUpdateDelay.ReminIn1Hour ? TimeSpan.FromHours(1) : TimeSpan.FromDays(1));
        return false;
    }

    
    public void OnDisconnected()
    {
        Logger.Info(TAG, "");
            
        // Removes an open confirmation popup once the bridge has disconnected.
        var popup = SelmerelNavigation.Current.FindFirst<BridgeUpdateConfirmationPopup>();
        SelmerelNavigation.Current.ClosePopup(popup);
    }
        
    /// <summary>
    /// Closes any reboot popup left from the previous update, then calls RunUpload. Because latest
    /// is null by that point, RunUpload skips the upload and only brings the service back online.
    /// </summary>
    public async void OnConnectedWithVersion()
    {
        Logger.Info(TAG, "");
            
        FirmwareVersion latest = BridgeUpdateTools.GetLatestVersionForAutoUpdate();
        Logger.Info(TAG, "latest:" + latest?.VersionStringUser);
            
        SelmerelNavigation.Current.DismissAlert(-3);

        var popupReboot = SelmerelNavigation.Current.FindFirst<BridgeUpdateRebootPopup>();
        if (popupReboot != null)
            latest = null;
        SelmerelNavigation.Current.ClosePopup(popupReboot);
        latest = null;
            
        if (latest != null)
        {
            bool confirmed = await ConfirmOrDelayAutoUpdateIfNeeded();
            Logger.Info(TAG, $"confirmed:{confirmed}");
            if (!confirmed)
                latest = null;
        }
            
        await RunUpload(latest, true);
    }
    /// <summary>
    /// Explicit version path with auto set to false, so a successful upload later writes -2 and the
    /// next automatic offer is skipped once.
    /// </summary>
    public async Task UploadSpecificVersion(FirmwareVersion version)
    {
        Logger.Info(TAG, "");
        await RunUpload(version, false);
    }
        
    public async Task ResumeUpdate()
    {
        Logger.Info(TAG, "");
        // A null here, because the bridge is already current or the lookup failed, makes RunUpload
        // only go online.
        FirmwareVersion latest = BridgeUpdateTools.GetLatestVersionForAutoUpdate();
        await RunUpload(latest, true);
    }
        
        
    /// <summary>
    /// Returns without calling GoOnline when no bridge is connected or when the product or firmware
    /// lookup fails.
    /// </summary>
    async Task RunUpload(FirmwareVersion? version, bool auto)
    {
        Logger.Info(TAG, "");
                                            
        if (BridgeData.Current.CurrentBridge == null)
        {
            Logger.Info(TAG, "disconnected. return.");
            return;
        }
            
        bool online = CoreService.Current.State == CoreServiceState.Online;
        Logger.Info(TAG, $"version:{version}, auto:{auto}, online:{online}");
        // An online service is moved back to VersionReceived while the update runs.
        if (online)
            CoreService.Current.SetState(CoreServiceState.VersionReceived);
            
        bool supported = BridgeUpdateTools.CheckIfUpdateSupported();
        Logger.Info(TAG, $"supported:{supported}");
        // With no version, or with update unsupported, everything below is skipped and the service
        // goes straight online.
        if (version != null && supported)
        {
            //-----------------------------------
            ProductKey prodKey = BridgeData.Current.GetCurrentBridgeProdKey();
            Logger.Info(TAG, $"prodKey:{prodKey}");
            if (prodKey.ProdId == ProductId.NONE)
            {
                Logger.Error(TAG, "prodKey.ProdId == ProductId.NONE");
                return;
            }
                
            //-----------------------------------
            Product? product = ProductRepository.GetProduct(prodKey.ProdId, prodKey.HwRev);
            if (product == null)
            {
                Logger.Error(TAG, "product == null");
                return;
            }
            Logger.Info(TAG, $"product:{product}");
                
            //-----------------------------------
            ProductFirmware? firmware = product.Firmwares.GetFirmware(version);
            if (firmware == null)
            {
                Logger.Error(TAG, "firmware == null");
                return;
            }
            Logger.Info(TAG, "firmware.version:" + firmware.Version.VersionStringUser);
                
            //-----------------------------------
            BridgeUpdateResult res = await Run(firmware, auto);
            Logger.Info(TAG, $"Run.result:{res}");
            // Only a user cancel or a broken firmware resource goes on to re-send the init
            // commands and go online. Every other result returns here without calling GoOnline.
            if (res != BridgeUpdateResult.UserBreak && res != BridgeUpdateResult.Resource)
                return;

            //-----------------------------------
            bool binMode = AppFeatures.Dev.BinModeDisable;
            InitResult? initResponse = await CoreService.Current.SendInitCommandsAsync(binMode);
            if (initResponse == null)
            {
               Debugger.Break();
            }
        }
            
        Logger.Info(TAG, "go online...");
        BridgeService.Current.GoOnline();
    }
        
    /// <summary>
    /// If the reboot popup closes with OK, which happens only when its 240-tick wait runs out, a
    /// success becomes PowerCycleTimeout so the user sees the power-cycle message.
    /// </summary>
    async Task<BridgeUpdateResult> Run(ProductFirmware firmware, bool auto)
    {
        Logger.Info(TAG, $"version:{firmware.Version}, auto:{auto}");
            
        BridgeUpdateResult result = await ShowUploadPopup(firmware);
        Logger.Info(TAG, $"result:{result}");
            
        if (result == BridgeUpdateResult.UserBreak)
        {
            SelmerelPref.remind_box_update_timestamp = -1;
        }
        else if (result == BridgeUpdateResult.Success)
        {
            // After an automatic success the value is 0, so later offers install without asking.
            // After a manual success it is -2.
            SelmerelPref.remind_box_update_timestamp = auto ? 0 : -2;

            var pr = await ShowRebootPopup();
            if (pr == PopupResult.OK)
            {
                result = BridgeUpdateResult.PowerCycleTimeout;
            }
        }

        // None and Success map to null, so no alert is shown for them.
        string? resultStr = BridgeUpdateTools.UploadResultToString(result);
        if (!string.IsNullOrEmpty(resultStr))
        {
            await SelmerelNavigation.Current.DisplayAlert(resultStr);
        }

        return result;
    }

    async Task<BridgeUpdateDelay> ShowUploadConfirmationPopup()
    {
        Logger.Info(TAG, "");
            
        BridgeUpdateConfirmationPopup popup = new BridgeUpdateConfirmationPopup();
        await SelmerelNavigation.Current.ShowPopup(popup);
            
        // Read after the awaited ShowPopup returns.
        var r = popup.Result;
        Logger.Info(TAG, $"result:{r}");
        return r;
    }
        
    async Task<BridgeUpdateResult> ShowUploadPopup(ProductFirmware firmware)
    {
        Logger.Info(TAG, "");
            
        var popup = SelmerelNavigation.Current.FindFirst<BridgeContextPopup2>();
        if (popup != null)
            SelmerelNavigation.Current.ClosePopup(popup);
            
        // Blocks a second concurrent upload. An existing update popup yields None, which shows no
        // alert and makes RunUpload return.
        var updatePopup = SelmerelNavigation.Current.FindFirst<BridgeUpdatePopup>();
        if (updatePopup != null)
        {
            Logger.Error(TAG, "popup != null");
            Debugger.Break();
            return BridgeUpdateResult.None;
        }
            
        updatePopup = new BridgeUpdatePopup(firmware);
        await SelmerelNavigation.Current.ShowPopup(updatePopup);
        // Set by the popup's OnFinishUI before it closes itself.
        return updatePopup.UpdateResult;
    }
        
    async Task<PopupResult> ShowRebootPopup()
    {
        Logger.Info(TAG, "");
            
        await Task.Delay(300);
            
        var ok = new BridgeUpdateRebootPopup();
        return await SelmerelNavigation.Current.ShowPopup(ok);
    }
}
