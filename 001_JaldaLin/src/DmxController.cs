/*
 * Ties a set of DMX setting controls, all passed to the constructor, to one controller. Its
 * properties read their values from the controls and write back only when a value differs. Control
 * events pass through OnProfileChanged, which validates and raises ProfileChanged, and through
 * UpdateDmxData, which applies values in a fixed order. When profile settings change,
 * UpdateDmxData rebuilds the list of available tables, and OnUpdate then rebuilds the footprint,
 * sets the address step and raises FootprintsChanged. Pixel counts from SetPixelsCount and the AX
 * and HasFan flags decide which rows are visible and which tables are offered.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using Colors = Microsoft.Maui.Graphics.Colors;
using GridUnitType = Microsoft.Maui.GridUnitType;

namespace JaldaLin;

public class DmxController
{
    /// <summary>
    /// Reads the address from the control, or 0 when the control is empty. The setter keeps its own
    /// copy in _address and compares against that copy, not against the control.
    /// </summary>
    public int Address
    {
        get => _addressControl.Value.GetValueOrDefault();
        private set
        {
            // -2 is the "leave unchanged" value that UpdateDmxData uses as its default, so it must
            // never reach the control.
            if (value == -2)
                return;

            // _address starts at -2, and the setter never stores -2, so the first real value
            // always passes this check.
            if (_address == value)
                return;

            _address = value;
            // -1 clears the control by writing null rather than showing a number.
            _addressControl.Value = value == -1 ? null : value;
        }
    }

    /// <summary>
    /// Write-only. Only OnUpdate sets it, from the size of the footprint.
    /// </summary>
    private int AddressStep
    {
        set
        {
            if (_addressControl.Step == value)
                return;

            _addressControl.Step = value;
        }
    }

    public DmxTable Table
    {
        get => _tableControl.Value;
        private set
        {
            // This runs before the equality check, so strobe and pixels are disabled for these two
            // tables even when the same table is written again.
            _strobeControl.IsEnabled = value != DmxTable.DmxComponentWidescreen &&
                                       value != DmxTable.DmxComponentHdFilliris;

            _pixelsControl.IsEnabled = value != DmxTable.DmxComponentWidescreen &&
                                        value != DmxTable.DmxComponentHdFilliris;

            // A disabled strobe or pixels control is dimmed to 0.6 opacity, and both share one
            // value.
            _strobeControl.Opacity = _pixelsControl.Opacity =_strobeControl.IsEnabled ? 1 : 0.6;

            if (_tableControl.Value == value)
                return;

            _tableControl.Value = value;
        }
    }

    public int InputSelect
    {
        get => _inputSelectControl.Value;
        private set
        {
            if (_inputSelectControl.Value == value)
                return;

            _inputSelectControl.Value = value;
        }
    }

    public DmxStrobe Strobe
    {
        get => _strobeControl.Strobe;
        private set
        {
            if (_strobeControl.Strobe == value)
                return;

            _strobeControl.Strobe = value;
        }
    }

    public DmxFan Fan
    {
        get => _fanControl.Fan;
        private set
        {
            if (_fanControl.Fan == value)
                return;

            _fanControl.Fan = value;
        }
    }

    public DmxPixels Pixels
    {
        get => _pixelsControl.Pixels;
        private set
        {
            // The single-strobe option shows for one pixel or when AX is set, and the multi-strobe
            // option hides for one pixel. Like Table, this runs even when the value is unchanged.
            _strobeControl.IsSingleVisible = value == DmxPixels.ONE_0 || AX;
            _strobeControl.IsStrobeMultiVisible = value != DmxPixels.ONE_0;

            if (_pixelsControl.Pixels == value)
                return;

            _pixelsControl.Pixels = value;
        }
    }

    public DmxFailure Failure
    {
        get => _failureControl.Value;
        private set
        {
            if (_failureControl.Value == value)
                return;

            _failureControl.Value = value;
        }
    }

    public DmxDimmerCurve Dimmer
    {
        get => _dimmerControl.Value;
        private set
        {
            if (_dimmerControl.Value == value)
                return;

            _dimmerControl.Value = value;
        }
    }

    public DmxAcFailure AcFailure
    {
        get => _acFailureControl.Value;
        private set
        {
            if (_acFailureControl.Value == value)
                return;

            _acFailureControl.Value = value;
        }
    }

    public int PixelCountAll => _pixelCountAll;

    /// <summary>
    /// Stores the three counts for OnUpdate and passes them to the pixels control. With a single
    /// pixel, the mode is forced to ONE_0 and the pixels row is hidden. The forced value goes
    /// through the Pixels property, which sets the control's Pixels, and that does not raise
    /// PixelsChanged, so no ProfileChanged follows. OnUpdate then rebuilds the footprint from the
    /// new counts.
    /// </summary>
    public void SetPixelsCount(int quarter, int half, int all)
    {
        _pixelCountAll = all;
        _pixelCountHalf = half;
        _pixelCountQuarter = quarter;
        _pixelsControl.SetPixelCounts(quarter, half, all);
        if (_pixelCountAll == 1)
        {
            if (Pixels != DmxPixels.ONE_0)
                Pixels = DmxPixels.ONE_0;

            _pixelsRow.IsVisible = false;
            _pixelsControl.IsVisible = false;
        }
        else
        {
            _pixelsRow.IsVisible = true;
            _pixelsControl.IsVisible = true;
        }
        OnUpdate();
    }

    /// <summary>
    /// AX shows or hides the dimmer row and the single-strobe option. The table list is rebuilt
    /// because UpdateTableItems passes AX to the table control.
    /// </summary>
    public bool AX
    {
        get => _ax;
        set
        {
            _ax = value;
            _dimmerRow.IsVisible = _ax;
            _strobeControl.IsSingleVisible = Pixels == DmxPixels.ONE_0 || _ax;

            UpdateTableItems();
        }
    }

    public bool HasFan
    {
        get => _hasFan;
        set
        {
            _hasFan = value;

            // _fanRow may be null. The row shows only when the fixture has a fan and the bridge
            // firmware check passes.
            if(_fanRow != null)
                _fanRow.IsVisible = _hasFan && BridgeData.Current.CheckFirmwareVersion_5_14_0();

            UpdateTableItems();
        }
    }

    public bool IsTitan { get; set; }

    private readonly DmxStrobeControl _strobeControl;
    private readonly DmxFanControl _fanControl;
    private readonly ElementGridRow _fanRow;
    private readonly IDmxAddressControl _addressControl;
    private readonly DmxTableComboBox _tableControl;
    private readonly DmxSearchButton _searchControl;
    private readonly IDmxInputSelectComboBox _inputSelectControl;
    private readonly DmxFailureComboBox _failureControl;
    private readonly DmxAcFailureComboBox _acFailureControl;
    private readonly ElementGridRow _dimmerRow;
    private readonly DmxDimmerCurveComboBox _dimmerControl;
    private readonly ElementGridRow _pixelsRow;
    private readonly DmxPixelsControl _pixelsControl;
    private int _pixelCountHalf;
    private int _pixelCountQuarter;
    private int _pixelCountAll;
    private bool _ax;
    /// <summary>
    /// Starts at the -2 sentinel so that the first Address assignment is never treated as a
    /// duplicate.
    /// </summary>
    private int _address = -2;
    private bool _hasFan;

    /// <summary>
    /// ProfileChanged has no default handler, so it is raised with ?.Invoke. The other events start
    /// with empty handlers and can be called directly.
    /// </summary>
    public event Action<DmxPixels, DmxStrobe, DmxTable, DmxFan> ProfileChanged;

    public event Action<int> AddressChanged = _ => { };
    public event Action<DmxFailure> FailureChanged = _ => { };
    public event Action<DmxAcFailure> AcFailureChanged = _ => { };
    public event Action<DmxDimmerCurve> DimmerChanged = _ => { };
    public event Action<int> InputSelectChanged = _ => { };
    public event Action<List<string>> FootprintsChanged = _ => { };

    public DmxController(
        DmxStrobeControl strobeControl,
        IDmxAddressControl addressControl,
        DmxTableComboBox tableControl,
        DmxSearchButton searchControl,
        IDmxInputSelectComboBox inputSelectControl,
        DmxFailureComboBox failureControl,
        DmxAcFailureComboBox acFailureControl,
        ElementGridRow dimmerRow,
        DmxDimmerCurveComboBox dimmerControl,
        ElementGridRow pixelsRow,
        DmxPixelsControl pixelsControl,
        ElementGridRow fanRow,
        DmxFanControl fanControl)
    {
        _fanRow = fanRow;
        _fanControl = fanControl;
        _strobeControl = strobeControl;
        _addressControl = addressControl;
        _tableControl = tableControl;
        _searchControl = searchControl;
        _inputSelectControl = inputSelectControl;
        _failureControl = failureControl;
        _acFailureControl = acFailureControl;
        _dimmerRow = dimmerRow;
        _dimmerControl = dimmerControl;
        _pixelsRow = pixelsRow;
        _pixelsControl = pixelsControl;

        // The controls' own change events feed the handlers below, and each handler re-raises the
        // change or routes it through UpdateDmxData.
        _tableControl.ValueChanged += TableChangedHandler;
        _strobeControl.StrobeChanged += StrobeChangedHandler;
        _fanControl.FanChanged += FanChangedHandler;
        _pixelsControl.PixelsChanged += PixelsChangedHandler;
        _addressControl.ValueChanged += AddressValueChangedHandler;
        _failureControl.ValueChanged += FailureChangedHandler;
        _acFailureControl.ValueChanged += AcFailureChangedHandler;
        _dimmerControl.ValueChanged += DimmerChangedHandler;
        _inputSelectControl.ValueChanged += InputSelectChangedHandler;
    }

    private void FanControlOnFanChangedHandler(DmxFan fan)
    {
        OnProfileChanged(DmxPixels.NOT_SET, DmxStrobe.NOT_SET, DmxTable.NOT_SET, fan);
        UpdateDmxData(fan: fan);
    }

    private void InputSelectChangedHandler() => InputSelectChanged(_inputSelectControl.Value);

    private void DimmerChangedHandler() => DimmerChanged(_dimmerControl.Value);

    private void AcFailureChangedHandler() => AcFailureChanged(_acFailureControl.Value);

    private void FailureChangedHandler() => FailureChanged(_failureControl.Value);

    /// <summary>
    /// The pixels control has already stored the new value when this event fires, so Pixels equals
    /// pixels here. ProfileChanged is skipped only when that value is NOT_SET.
    /// </summary>
    private void PixelsChangedHandler(DmxPixels pixels, DmxPixels oldPixels)
    {
        if (Pixels != DmxPixels.NOT_SET)
            OnProfileChanged(pixels, DmxStrobe.NOT_SET, DmxTable.NOT_SET, DmxFan.NOT_SET);

        UpdateDmxData(pixels: pixels);
    }

    /// <summary>
    /// The event is raised and validated first, and UpdateDmxData then rebuilds the table list and
    /// the footprint for the new strobe mode.
    /// </summary>
    private void StrobeChangedHandler(DmxStrobe strobe)
    {
        OnProfileChanged(strobe: strobe);
        UpdateDmxData(strobe: strobe);
    }

    private void FanChangedHandler(DmxFan fan)
    {
        OnProfileChanged(fan: fan);
        UpdateDmxData(fan: fan);
    }

    /// <summary>
    /// The new table is read from the control. UpdateDmxData rebuilds the table list and writes the
    /// table back only if the table control is still enabled afterwards.
    /// </summary>
    private void TableChangedHandler()
    {
        DmxTable table = _tableControl.Value;

        OnProfileChanged(table: table);
        UpdateDmxData(table: table);
    }

    /// <summary>
    /// A cleared address (null) is ignored. Otherwise AddressChanged fires and UpdateDmxData stores
    /// the value and rebuilds the footprint.
    /// </summary>
    private void AddressValueChangedHandler(int? oldValue, int? newValue)
    {
        if (newValue == null)
            return;
        
        AddressChanged(newValue.Value);
        UpdateDmxData(address: newValue.Value);
    }

    /// <summary>
    /// Asks the table control which tables fit the current AX, fan, strobe and pixel settings. For
    /// example, with AX set, a single-pixel fixture, strobe MULTIPLE_1 and pixels ALL_2, the query
    /// uses ONE_0 and SINGLE_0. The returned flag enables or disables both the table box and the
    /// search button.
    /// </summary>
    private void UpdateTableItems()
    {
        DmxStrobe strobe = Strobe;
        DmxPixels pixels = Pixels;
        DmxFan fan = Fan;
        if(strobe != DmxStrobe.NOT_SET &&
            pixels != DmxPixels.NOT_SET &&
            AX == true && _pixelCountAll == 1)
        {
            pixels = DmxPixels.ONE_0;
            strobe = strobe == DmxStrobe.MULTIPLE_1 ? DmxStrobe.SINGLE_0 : strobe;
        }

        bool updateTableResult = _tableControl.UpdateData(AX, fan, strobe, pixels);
        _tableControl.IsEnabled = updateTableResult;
        if (_searchControl != null)
            _searchControl.IsEnabled = updateTableResult;
    }

    /// <summary>
    /// Replaces every item in the input-source box, so whichever of this method and
    /// UpdateInputSourceIcons runs last decides what the box holds.
    /// </summary>
    public void UpdateInputSource(bool xlr, bool crmx)
    {
        // Keys are DmxInputSelect values plus -1 for an undefined source; wired DMX and CRMX
        // entries are added only when the fixture supports them.
        var dict = new Dictionary<int, string> { { -1, "--" }, { DmxInputSelect.AUTO, Localization.Current.dmx_settings_input_source_auto } };
        if (xlr)
            dict.Add(DmxInputSelect.XLR, Localization.Current.dmx_settings_input_source_wired_dmx);

        dict.Add(DmxInputSelect.REMOTE, Localization.Current.dmx_settings_input_source_app_control);
        dict.Add(DmxInputSelect.STANDALONE, Localization.Current.dmx_settings_input_source_standalone);

        if (crmx)
            dict.Add(DmxInputSelect.CRMX, Localization.Current.dmx_settings_input_source_crmx);

        dict.Add(DmxInputSelect.SELMEREL_WIRELESS_DMX, Localization.Current.dmx_settings_input_source_art3_dmx);

        _inputSelectControl.UpdateItems(dict);
    }

    /// <summary>
    /// Uses the same keys as UpdateInputSource, but the values are image file names, which
    /// DmxInputSelectImageComboBox loads.
    /// </summary>
    public void UpdateInputSourceIcons(bool xlr, bool crmx)
    {
        var dict = new Dictionary<int, string>() { { -1, "icon_input_undefined.png" }, { DmxInputSelect.AUTO, "icon_input_auto.png" } };
        if (xlr)
            dict.Add(DmxInputSelect.XLR, "icon_input_xlr.png");

        dict.Add(DmxInputSelect.REMOTE, "icon_input_app.png");
        dict.Add(DmxInputSelect.STANDALONE, "icon_input_standalone.png");

        if (crmx)
            dict.Add(DmxInputSelect.CRMX, "icon_input_crmx.png");

        dict.Add(DmxInputSelect.SELMEREL_WIRELESS_DMX, "icon_input_selmerel_dmx.png");

        _inputSelectControl.UpdateItems(dict);
    }

    /// <summary>
    /// A pixel mode that is ONE_0 or NOT_SET counts as 1 pixel. Strobe SINGLE_0 counts 1,
    /// MULTIPLE_1 counts one per pixel, and any other mode counts 0. For example, with counts
    /// 4/8/16, HALF_3 and MULTIPLE_1, both counts are 8.
    /// </summary>
    private void OnUpdate()
    {
        int pixelCount = 1;
        if (Pixels == DmxPixels.QUARTER_1)
            pixelCount = _pixelCountQuarter;
        else if (Pixels == DmxPixels.HALF_3)
            pixelCount = _pixelCountHalf;
        else if (Pixels == DmxPixels.ALL_2)
            pixelCount = _pixelCountAll;

        int strobeCount = 0;
        if (Strobe == DmxStrobe.SINGLE_0)
            strobeCount = 1;
        else if (Strobe == DmxStrobe.MULTIPLE_1)
            strobeCount = pixelCount;

        bool fan = Fan == DmxFan.ON;

        var foorprint = DmxFootprintBuilder.Build(Address, pixelCount, Table, strobeCount, fan);
        // When the builder returns null, the address step and the listeners keep their previous
        // footprint.
        if (foorprint == null)
            return;

        // The address control steps by the number of footprint entries.
        AddressStep = foorprint.Count;
        FootprintsChanged(foorprint);
    }

    /// <summary>
    /// Applies the values first and then raises ProfileChanged, so validation sees the new state;
    /// NOT_SET arguments leave a setting untouched.
    /// </summary>
    public void ChangeProfile(DmxPixels pixels = DmxPixels.NOT_SET, DmxStrobe strobe = DmxStrobe.NOT_SET, DmxTable table = DmxTable.NOT_SET, DmxFan fan = DmxFan.NOT_SET)
    {
        UpdateDmxData(pixels: pixels, strobe: strobe, table: table, fan: fan);
        OnProfileChanged(pixels, strobe, table, fan);
    }

    /// <summary>
    /// Validation may show an alert before listeners receive the event. NOT_SET arguments tell
    /// listeners which settings did not change.
    /// </summary>
    private void OnProfileChanged(DmxPixels pixels = DmxPixels.NOT_SET, DmxStrobe strobe = DmxStrobe.NOT_SET, DmxTable table = DmxTable.NOT_SET, DmxFan fan = DmxFan.NOT_SET)
    {
        ValidateProfile();
        ProfileChanged?.Invoke(pixels, strobe, table, fan);
    }

    /// <summary>
    /// Turns the warning from GetWarning into a localized message and shows an alert only when a
    /// message exists. DmxWarning.None shows nothing.
    /// </summary>
    public void ValidateProfile()
    {
        var warning = GetWarning();
        string message = null;
        switch (warning)
        {
            case DmxWarning.TitanWiredDmxAddress_2:
                message = Localization.Current.dmx_warning_titan_wired_dmx_address_2;
                break;
            case DmxWarning.TitanWiredDmx_3:
                message = Localization.Current.dmx_warning_titan_wired_dmx_3;
                break;
            default:
                break;
        }

        if (!string.IsNullOrEmpty(message))
            SelmerelNavigation.Current.DisplayAlert(message);
    }

    /// <summary>
    /// Warnings apply only to Titan fixtures in ALL_2 pixel mode. With strobe OFF_2, only the
    /// blinder-and-strobe table warns about the address. With any other strobe, the two RGBW tables
    /// warn about the address and the blinder-and-strobe table warns about wired DMX.
    /// </summary>
    private DmxWarning GetWarning()
    {
        if(IsTitan && (Pixels == DmxPixels.ALL_2))
        {
            if(Strobe == DmxStrobe.OFF_2)
            {
                if (Table == DmxTable.BlinderAndStrobe19_10_5_3)
                    return DmxWarning.TitanWiredDmxAddress_2;
            }
            else
            {
                if (Table == DmxTable.RGBW_6 || Table == DmxTable.RGBWA_15Channels)
                    return DmxWarning.TitanWiredDmxAddress_2;

                if(Table == DmxTable.BlinderAndStrobe19_10_5_3)
                    return DmxWarning.TitanWiredDmx_3;
            }
        }

        return DmxWarning.None;
    }

    /// <summary>
    /// -2 and the NOT_SET enum members mean "leave unchanged". Pixels, strobe and fan are set before
    /// UpdateTableItems so the table list reflects them, and the table is set after so it is
    /// applied only when one is available.
    /// </summary>
    public void UpdateDmxData(
        int address = -2,
        DmxPixels pixels = DmxPixels.NOT_SET,
        DmxStrobe strobe = DmxStrobe.NOT_SET,
        DmxFan fan = DmxFan.NOT_SET,
        DmxTable table = DmxTable.NOT_SET,
        int inputSelect = -2,
        DmxFailure failure = DmxFailure.NOT_SET,
        DmxDimmerCurve dimmer = DmxDimmerCurve.NOT_SET,
        DmxAcFailure acFailure = DmxAcFailure.NOT_SET)
    {
        if (address != -2)
            Address = address;

        if (pixels != DmxPixels.NOT_SET)
            Pixels = pixels;

        if (strobe != DmxStrobe.NOT_SET)
            Strobe = strobe;

        if (fan != DmxFan.NOT_SET)
            Fan = fan;

        // The list is rebuilt even when only a table is given, so the IsEnabled check below
        // reflects the current settings.
        if (pixels != DmxPixels.NOT_SET || strobe != DmxStrobe.NOT_SET || table != DmxTable.NOT_SET || fan != DmxFan.NOT_SET)
            UpdateTableItems();

        // A table is not applied when the rebuilt list left the table control disabled.
        if (table != DmxTable.NOT_SET && _tableControl.IsEnabled)
            Table = table;

        if (inputSelect != -2)
            InputSelect = inputSelect;

        if (failure != DmxFailure.NOT_SET)
            Failure = failure;

        if (dimmer != DmxDimmerCurve.NOT_SET)
            Dimmer = dimmer;

        if (acFailure != DmxAcFailure.NOT_SET)
            AcFailure = acFailure;

        // Input, failure, dimmer and AC-failure values do not change the footprint, so OnUpdate
        // runs only for address or profile changes.
        if (address != -2 || pixels != DmxPixels.NOT_SET || strobe != DmxStrobe.NOT_SET || table != DmxTable.NOT_SET || fan != DmxFan.NOT_SET)
            OnUpdate();
    }

    /// <summary>
    /// Opens the profile search page for this controller. The navigation call is not awaited.
    /// </summary>
    public void SearchProfile()
    {
        var page = new DmxProfileSearchPage(this);
        SelmerelNavigation.Current.PushAsync(page);
    }

    /// <summary>
    /// These values are matched in ValidateProfile, and only TitanWiredDmxAddress_2 and
    /// TitanWiredDmx_3 produce an alert.
    /// </summary>
    public enum DmxWarning
    {
        None = 0, 
        TitanWiredDmxAddress_2 = 2,
        TitanWiredDmx_3 = 3
    }
}
