/*
 * Builds each of the popup's four tabs from its index when the base container asks for it,
 * choosing the Wi-Fi tab type by firmware version.
 */
using System;

namespace JaldaLin;

public class BridgeContextPopupTabContainer : SelmerelTabContainer {
    private readonly BridgeContextPopup2 _popup;
    private readonly Bridge _bridge;

    public BridgeContextPopupTabContainer(BridgeContextPopup2 popup, Bridge bridge) : base(4) {
        _popup = popup;
        _bridge = bridge;
    }

    protected override SelmerelTab CreateTab(int index) {
        // Evaluated for every index but used only for Wi-Fi: when CheckFirmwareVersion_5_15_42
        // returns false, the legacy Wi-Fi tab is built instead.
        var oldFw = !BridgeData.Current.CheckFirmwareVersion_5_15_42();

        switch (index) {
            case (int)BridgeContextPopupTabId.MANAGE:
                return new BridgeContextManageTab(_popup, _bridge);
            case (int)BridgeContextPopupTabId.WIFI:
                if (oldFw) {
                    return new BridgeContextLegacyWifiTab(_popup, _bridge);
                } else {
                    return new BridgeContextWifiTab(_popup, _bridge);
                }
            case (int)BridgeContextPopupTabId.NODE:
                return new BridgeContextNodeTab(_popup, _bridge);
            case (int)BridgeContextPopupTabId.CRMX:
                return new BridgeContextCrmxTab(_popup, _bridge);
            default:
                // Any index outside the four BridgeContextPopupTabId cases throws.
                throw new Exception();
        }
    }
}
