/*
 * Provides the common scanning flow for bridge devices, and subclasses fill it in. StartScan
 * stores the caller's callback and then runs the OnScanStart hook. Subclasses pass each raw
 * advertisement to OnDiscovery2, which filters it by Flags and product key and hands a BridgeScan
 * to the stored callback. StopScan runs the OnScanStop hook before it clears the callback.
 * IsAvailable and IsScanning return false unless a subclass overrides them.
 */
using System;
using System.Linq;

namespace JaldaLin;

public class BridgeScanner : IBridgeScanner
{
    private const string TAG = "Connection/BridgeScanner";

    /// <summary>
    /// Set once in the constructor, this field decides which advertisements OnDiscovery2 lets
    /// through.
    /// </summary>
    protected readonly BridgeScanFlags Flags;

    /// <summary>
    /// StartScan sets this and StopScan clears it. A discovery that arrives while it is null is
    /// dropped quietly by the null-conditional invoke.
    /// </summary>
    private Action<BridgeScan> _callback;

    protected BridgeScanner(BridgeScanFlags flags)
    {
        Logger.Info(TAG, $"flags:{flags}");

        Flags = flags;
    }

    public virtual bool IsAvailable()
    {
        Logger.Info(TAG);
        return false;
    }

    public virtual bool IsScanning()
    {
        Logger.Info(TAG);
        return false;
    }

    public void StartScan(Action<BridgeScan> callback)
    {
        Logger.Info(TAG);

        // The callback is stored before the hook runs, so results a subclass reports while it is
        // still starting reach the caller.
        _callback = callback;
        OnScanStart();
    }

    public void StopScan()
    {
        Logger.Info(TAG);

        // The hook runs before the callback is cleared, so anything reported while the subclass is
        // stopping is still delivered.
        OnScanStop();

        _callback = null;
    }

    protected virtual void OnScanStart()
    {
    }

    protected virtual void OnScanStop()
    {
    }

    /// <summary>
    /// 스캔된 정보를 획득한 이후의 처리.
    /// </summary>
    protected void OnDiscovery2(string id, string name, byte[] serviceData, short rssi, BridgeConnectionMethod connectionMethod)
    {
        // There are three paths. PureBluetooth keeps the name, or takes it from the service data.
        // Zk skips all filtering. Any other flags normalize the name, check the product key and
        // match the device category. Every exception is logged and swallowed, so one bad
        // advertisement cannot break the scan.
        try
        {
            BridgeScan scan;
            // PureBluetooth is tested first, so it wins even when Zk or other flags are also set.
            if (Flags.HasFlag(BridgeScanFlags.PureBluetooth))
            {
                Logger.Info(TAG, $"name:{name}");

                // PureBluetooth 스캔 방식을 사용한다면 이름이 없기 때문에 serviceData를 이용해서 ssid (Android14 에서 문제 발생)
                if ((name == null) && (serviceData != null))
                {
                    name = System.Text.Encoding.ASCII.GetString(serviceData);
                }
            }
            else if (!Flags.HasFlag(BridgeScanFlags.Zk))
            {
                name = BridgeName.FixName(name);
                if (name != null)
                {
                    Logger.Info(TAG, $"SCANNED___name:{name}");
                }

                ProductKey key = BridgeHelper.GetProductKey(name);

                // A ProdId of zero means the name gave no recognized product, so the advertisement
                // is dropped.
                if (key.ProdId == 0)
                {
                    return;
                }

                bool isLight = ProductId.IsLight(key);
                bool isLunaCase = ProductId.IsLunaCase(key);
                bool isBox = ProductId.IsBox(key);

                bool lightFlag = Flags.HasFlag(BridgeScanFlags.Light);
                bool lunaCaseFlag = Flags.HasFlag(BridgeScanFlags.LunaCase);
                // Boxes match only when neither Light nor LunaCase is set, so those modes
                // never report a box.
                bool boxFlag = !Flags.HasFlag(BridgeScanFlags.Light)
                               && !Flags.HasFlag(BridgeScanFlags.LunaCase);

                Logger.Info(TAG, $"Flags:{Flags}, name:{name}, key:{key}, light:{isLight}, lunaCase:{isLunaCase}, box:{isBox}, " +
                                  $"lightFlag:{lightFlag}, lunaCaseFlag:{lunaCaseFlag}, boxFlag:{boxFlag}");

                // The checks run in order (light, then luna case, then box), and the first match
                // wins.
                if ((isLight && lightFlag) == true)
                {
                    Logger.Info(TAG, $"light detected");
                }
                else if ((isLunaCase && lunaCaseFlag) == true)
                {
                    Logger.Info(TAG, $"luna case detected");
                }
                else if ((isBox && boxFlag) == true)
                {
                    Logger.Info(TAG, $"box detected");
                }
                else
                {
                    Logger.Info(TAG, $"non btb detected. return");
                    return;
                }

                // The blue mode check applies only under PureZk or Light, and only to lights;
                // cases and boxes pass through unchecked.
                if (Flags.HasFlag(BridgeScanFlags.PureZk) == true ||
                    Flags.HasFlag(BridgeScanFlags.Light) == true)
                {
                    if (isLight == true)
                    {
                        // If serviceData[0] is 0x03, bit0 is set and the light is reported. If it
                        // is 0x02, the light is dropped.
                        bool blueMode = IsLightBlueModeEnabled(serviceData);

                        Logger.Info(TAG, $"blueMode:{blueMode}");
                        if (blueMode == false)
                        {
                            // 블루 모드로 설정하지 않았다면 WorkpleWiFi 에서 Light를 찾고자 할 때 나타나면 안 됨
                            return;
                        }
                    }
                }
            }

            // All three paths end here, so no path ever reports a null name.
            if (name == null)
            {
                return;
            }

            scan = new BridgeScan(id, name, Flags, rssi, connectionMethod);
            _callback?.Invoke(scan);
        }
        catch (Exception e)
        {
            Logger.Error(TAG, e);
        }
    }

    private bool IsLightBlueModeEnabled(byte[] serviceData)
    {
        if (SystemInfo.Current.VirtualDevice == true)
        {
            // 테스트를 위해서...
            return true;
        }

        if (serviceData == null)
        {
            return false;
        }

        // ElementAtOrDefault returns 0 for an empty array, so empty service data counts as blue
        // mode off.
        return (serviceData.ElementAtOrDefault(0) & 0b00000001) == 0b00000001;
    }

    private WifiMode GetArtWifiState(byte[] serviceData)
    {
        if (serviceData == null)
        {
            return WifiMode.Off;
        }

        // Each bit adds its own mode flag. A value of 0x03 gives Blue|Ready, 0x02 gives Ready
        // only, and an empty array gives 0, which is Off.
        byte data = serviceData.ElementAtOrDefault(0);

        WifiMode wifiMode = WifiMode.Off;

        if ((data & 0b00000001) == 0b00000001)
        {
            // bit0(Blue/Workple?): Blue -> 1 or Workple -> 0
            wifiMode |= WifiMode.Blue;
        }

        if ((data & 0b00000010) == 0b00000010)
        {
            // bit1(Ready/Power off?): Ready(Power on) -> 1 or Power off -> 0
            wifiMode |= WifiMode.Ready;
        }

        return wifiMode;
    }
}
