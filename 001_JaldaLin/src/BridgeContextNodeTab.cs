/*
 * Shows and edits a bridge's Art-Net and sACN switches and its DMX node universe, with status rows
 * for each protocol and for CRMX output power. The popup's worker calls Refresh, which reads the
 * enabled flags from Bridge.Runtime.NodeStatus, asks NodeSender for the universe, stores all three
 * in _cache, then calls UpdateView to paint the controls from the cache. The toggle and universe
 * handlers write the user's choice into the same cache, send it to the bridge and repaint. When
 * Legacy is set, no controls are built and Refresh returns at once, so the base class's legacy
 * view stays.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;

namespace JaldaLin;

/// <summary>
///     Tab for Node (Artnet/SACN) settings
/// </summary>
public class BridgeContextNodeTab : BridgeContextTab {
    private const string TAG = "Connection/BridgeContextNodeTab";

    /// <summary>
    /// Null until the first Refresh gets past the universe query; UniverseClickedHandler returns
    /// early while it is null.
    /// </summary>
    private Cache _cache;

    #region controls

    // artnet
    private readonly SwitchButton _artnet;
    private readonly ElementGridRow _artnetStatusRow;
    private readonly SelmerelLabel _artnetStatus;

    // sacn
    private readonly SwitchButton _sacn;
    private readonly ElementGridRow _sacnStatusRow;
    private readonly SelmerelLabel _sacnStatus;


    private readonly SelmerelLabel _crmxPowerStatus;

    // universe num
    private readonly SelmerelButton _universe;

    // indicators
    private readonly SelmerelLabel _indicatorsStatus;

    // address
    private readonly SelmerelLabel _addressStatus;

    #endregion

    /// <summary>
    /// Passing true asks the base class for its firmware check; if that sets Legacy, the
    /// constructor returns before creating any control, so every control field stays null and only
    /// Refresh's own Legacy check keeps UpdateView away from them.
    /// </summary>
    public BridgeContextNodeTab(BridgeContextPopup2 popup, Bridge bridge) : base(popup, bridge, true) {
        if (Legacy) return;

        var grid = new ElementGrid(20, 4, 5) {
            Padding = SelmerelSizes.Spacing
        };

        // Incremented after each pair, so the pairs fill consecutive rows in the order written,
        // from Art-Net at row 0 to the universe at row 5.
        var row = 0;
        ScrollView scrollView;

        // artnet
        var artnetLabel = new MyLabel("Artnet");
        _artnet = new SwitchButton();
        _artnet.Toggled += ProtocolToggledHandler;
        grid.AddElementControls(row++, artnetLabel, _artnet);

        // artnet status
        var artnetStatusLabel = new MyLabel("Artnet Status");
        _artnetStatus = new SelmerelLabel();
        _artnetStatusRow = grid.AddElementControls(row++, artnetStatusLabel, _artnetStatus);

        // sACN
        var sacnLabel = new MyLabel("sACN");
        _sacn = new SwitchButton();
        _sacn.Toggled += ProtocolToggledHandler;
        grid.AddElementControls(row++, sacnLabel, _sacn);

        // sACN status
        var sacnStatusLabel = new MyLabel("sACN Status");
        _sacnStatus = new SelmerelLabel();
        _sacnStatusRow = grid.AddElementControls(row++, sacnStatusLabel, _sacnStatus);

        // CRMX power
        var crmxPowerLabel = new MyLabel("CRMX current output power");
        _crmxPowerStatus = new SelmerelLabel();
        grid.AddElementControls(row++, crmxPowerLabel, _crmxPowerStatus);

        // universe number
        var universeLabel = new MyLabel("DMX Node universe");
        _universe = new SelmerelButton();
        grid.AddElementControls(row++, universeLabel, _universe);
        _universe.Clicked += UniverseClickedHandler;

        scrollView = new ScrollView {
            Content = grid
        };
        Content = scrollView;
    }

    protected override void OnAppearing() {
        base.OnAppearing();
        Logger.Info(TAG, "", "OnAppearing");
    }

    protected override void OnDisappearing() {
        base.OnDisappearing();
        Logger.Info(TAG, "", "OnDisappearing");
    }

    public override async Task Refresh(CancellationTokenSource cts) {
        Logger.Info(TAG, "", "Refresh");
        if (Legacy) return;
        try {
            var status = Bridge.Runtime.NodeStatus;
            var artnet = status.artnet_enabled > 0;
            var sacn = status.sacn_enabled > 0;

            // The returned value, not the 0 passed in, is taken as the bridge's universe.
            var universe = await NodeSender.SendUniverseNum(cts, 0);

            Logger.Info(TAG, $"artnet:{artnet}, sacn:{sacn}", "Refresh");

            // The first pass creates the entries; later passes keep the same CacheEntry objects
            // and only call SetReferenceValue on them.
            if (_cache == null) {
                _cache = new Cache {
                    Artnet = CacheEntry<bool>.Create(artnet),
                    SACN = CacheEntry<bool>.Create(sacn),
                    Universe = CacheEntry<ushort>.Create(universe)
                };
            } else {
                _cache.Artnet.SetReferenceValue(artnet);
                _cache.SACN.SetReferenceValue(sacn);
                _cache.Universe.SetReferenceValue(universe);
            }

            UpdateView();
        } catch (Exception exc) {
            // Any failure, including cancellation of cts during the universe query, is logged here
            // and Refresh still completes normally, leaving the cache and view unchanged; the
            // popup's worker checks the token itself afterwards.
            Logger.Warn(TAG, exc, "", "Refresh");
        } finally {
            Logger.Info(TAG, "", "Refresh");
        }
    }

    private void UpdateView() {
        var status = Bridge.Runtime.NodeStatus;

        var artnet = _cache.Artnet.Value;
        var sacn = _cache.SACN.Value;

        var universe = _cache.Universe.Value;

        _artnet.IsToggled = artnet;
        _sacn.IsToggled = sacn;
        _artnetStatusRow.IsVisible = true;
        _artnetStatus.Text = NodeTools.FormatArtnetStatus(artnet, status);

        _sacnStatusRow.IsVisible = true;
        _sacnStatus.Text = NodeTools.FormatSACNStatus(sacn, status);
        _universe.Text = $"{universe}";

        if (_indicatorsStatus != null) _indicatorsStatus.Text = NodeTools.FormatIndicators(status);
        _crmxPowerStatus.Text = NodeTools.FormatCrmxPower(status);
        if (_addressStatus != null) _addressStatus.Text = NodeTools.FormatAddress(status);
    }

    private void ProtocolToggledHandler(object sender, EventArgs e) {
        Logger.Info(TAG, "", "ProtocolToggledHandler");

        try {
            var artnet = _artnet.IsToggled;
            var sacn = _sacn.IsToggled;
            _cache.Artnet = artnet;
            _cache.SACN = sacn;
            // Starts from OutputOff_0 and ORs in one flag per enabled switch: Art-Net on and sACN
            // off gives OutputOff_0 | ArtNet_1, and both off leaves OutputOff_0.
            var mode = NodeProtocol.OutputOff_0;
            if (artnet) mode |= NodeProtocol.ArtNet_1;

            if (sacn) mode |= NodeProtocol.SACN_2;

            // If this send throws, the repaint is skipped, but the cache already holds the new
            // switch values.
            NodeSender.SendProtocolSync(mode);

            UpdateView();
        } catch (Exception exc) {
            Logger.Error(TAG, exc, "", "ProtocolToggledHandler");
        }
    }

    private async void UniverseClickedHandler(object sender, EventArgs e) {
        if (_cache == null) return;
        var universe = _cache.Universe.Value;
        // Bounds 1 to 65535 match the non-zero ushort range used by the cast below.
        var popup = new IntegerValueEntryPopup(universe, 1, 65535) {
            Title = "DMX Node universe"
        };
        var result = await SelmerelNavigation.Current.ShowPopup(popup);
        if (result != PopupResult.OK) return;
        universe = (ushort) popup.Result;
        // Uses its own CancellationTokenSource, so cancelling the popup's token does not cancel
        // this send.
        var sent = await NodeSender.SendUniverseNum(new CancellationTokenSource(), universe);
        // The bridge's reply wins: a mismatch is logged and the returned value is what gets cached
        // and shown, so asking for 12 and getting 10 back displays 10.
        if (sent != universe) Logger.Error(TAG, $"result:{sent}", "UniverseClickedHandler");
        _cache.Universe = sent;
        UpdateView();
    }

    /// <summary>
    /// Last known settings, filled from the bridge by Refresh and overwritten by the handlers when
    /// the user changes a value.
    /// </summary>
    private class Cache {
        public CacheEntry<bool> Artnet;
        public CacheEntry<bool> SACN;
        public CacheEntry<ushort> Universe;
    }
}
