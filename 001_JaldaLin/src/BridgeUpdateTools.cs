/*
 * Static helpers for the update flow that decide whether an update can run, which version an
 * automatic update should target, and which message describes a result. They read the current
 * bridge, the product repository and the bridge's firmware version. A failed lookup returns null.
 */
namespace JaldaLin;

public static class BridgeUpdateTools
{
    const string TAG = "BridgeUpdate/BridgeUpdateTools";
        
    /// <summary>
    /// Simulated bridges are always allowed; otherwise a valid current firmware version is enough.
    /// The ESP32 and Android flags are only logged.
    /// </summary>
    public static bool CheckIfUpdateSupported()
    {
        bool esp32 = BridgeData.Current.IsEsp32();
        bool android = SystemInfo.Current.IsAndroid;
        bool bridgeSimulation = BridgeData.Current.IsSimulation();
        var version = CoreService.Current.FirmwareVersion;
        bool versionValid = version.Valid;
        Logger.Info(TAG, $"esp32:{esp32}, android:{android}, bridgeSimulation:{bridgeSimulation}, version:{version.VersionStringUser}, versionValid:{versionValid}");
            
        if (bridgeSimulation)
            return true;
            
        if (!versionValid)
            return false;
            
        return true;
    }

    /// <summary>
    /// Returns the product's newest firmware only when the bridge's version compares below it. For
    /// example, a bridge at 5.14.0 against a latest of 5.15.0 returns 5.15.0, while an equal or
    /// higher bridge version returns null.
    /// </summary>
    public static FirmwareVersion? GetLatestVersionForAutoUpdate()
    {
        ProductKey prodKey = BridgeData.Current.GetCurrentBridgeProdKey();
        Logger.Info(TAG, $"prodKey:{prodKey}");

        if (prodKey.ProdId == ProductId.NONE)
        {
            Logger.Error(TAG, "prodKey.ProdId == ProductId.NONE");
            return null;
        }
            
        Product? product = ProductRepository.GetProduct(prodKey.ProdId, prodKey.HwRev);
        if (product == null)
        {
            Logger.Warn(TAG, "product == null");
            return null;
        }
        Logger.Info(TAG, $"product:{product}");
            
        FirmwareVersion? version = null;
        // An exception from GetLatest is logged and treated as having no version.
        try
        {
            version = product.Firmwares.GetLatest();
            Logger.Info(TAG, "version:" + version?.VersionStringUser);
        }
        catch (Exception ex)
        {
            Logger.Error(TAG, ex);
        }
            
        if (version == null)
        {
            Logger.Warn(TAG, "version == null");
            return null;
        }
            
        // CompareTo at or above zero means the bridge is already current, so result becomes null.
        bool latest = CoreService.Current.FirmwareVersion.CompareTo(version) >= 0;
        bool esp32 = BridgeData.Current.IsEsp32();
        var result = latest ? null : version;
        Logger.Info(TAG, $"version:{version?.VersionStringUser}, latest:{latest}, esp32:{esp32}, result:{result?.VersionStringUser}");
        return result;
    }
        

    /// <summary>
    /// A null return means no alert is shown. Results without their own case fall to default and
    /// show the enum name.
    /// </summary>
    public static string? UploadResultToString(BridgeUpdateResult result)
    {
        Logger.Info(TAG, $"result:{result}");
            
        switch (result)
        {
        default:
            return $"{result}";
                                
        case BridgeUpdateResult.None:
        case BridgeUpdateResult.Success:
            return null;
        case BridgeUpdateResult.Resource:
            return "Broken firmware file";
        case BridgeUpdateResult.Crc:
            return Localization.Current.box_update_error_crc + "\n" + Localization.Current.bridge_update_try_again;
        // File name, size and write errors share one write-error message.
        case BridgeUpdateResult.FileName:
        case BridgeUpdateResult.Size:
        case BridgeUpdateResult.Write:
            return Localization.Current.box_update_error_write + "\n" + Localization.Current.bridge_update_try_again;
        case BridgeUpdateResult.IncorrectSize:
            return "Wifi - Incorrect size error";
        case BridgeUpdateResult.FlashTest:
            return "Flash test failed. Try to connect and update again";
        case BridgeUpdateResult.Timeout:
            return Localization.Current.box_update_error_timeout + "\n" + Localization.Current.bridge_update_try_again;
        case BridgeUpdateResult.UserBreak:
            return Localization.Current.box_update_userbreak;
        case BridgeUpdateResult.PowerCycleTimeout:
            return Localization.Current.bridge_update_powercycle;
        }
    }

}
