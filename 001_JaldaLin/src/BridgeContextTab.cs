/*
 * Base for the popup's tabs, keeping the popup and bridge for subclasses. When a subclass asks for
 * the firmware check and CheckFirmwareVersion_5_15_42 returns false, Legacy is set and the content
 * becomes a view whose button closes the popup through Popup.LegacyHandler.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;

namespace JaldaLin;

/// <summary>
///     Base class for BC tabs
/// </summary>
public class BridgeContextTab : SelmerelTab {
    protected readonly BridgeContextPopup2 Popup;
    protected readonly Bridge Bridge;

    protected readonly bool Legacy;

    protected BridgeContextTab(BridgeContextPopup2 popup, Bridge bridge, bool legacyCheck) {
        Popup = popup;
        Bridge = bridge;
        Legacy = legacyCheck && !BridgeData.Current.CheckFirmwareVersion_5_15_42();


        if (!Legacy) return;
        Content = new BridgeContextTabLegacyView(LegacyHandler);
    }


    /// <summary>
    /// Does nothing by default; the popup's worker awaits this on the current tab on every pass.
    /// </summary>
    public virtual Task Refresh(CancellationTokenSource cts) {
        return Task.CompletedTask;
    }

    private void LegacyHandler() {
        Popup.LegacyHandler();
    }

    protected class MyLabel : SelmerelLabel {
        public MyLabel(string text) {
            Text = text;
            VerticalOptions = LayoutOptions.Center;
            LineBreakMode = LineBreakMode.WordWrap;
            VerticalTextAlignment = TextAlignment.Start;
        }
    }
}
