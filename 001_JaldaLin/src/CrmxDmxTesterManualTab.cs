/*
 * Runs the manual mode of the DMX tester: sixteen channel rows show a window of consecutive DMX
 * addresses starting at the address chosen in the entry. A dictionary keeps a level for each
 * address from 1 to 512, so levels survive when the window moves. Each re-sync first stores the
 * rows' current levels under their old addresses, then relabels and refills the rows, then sends
 * every visible channel. Single slider moves go through a throttler, while double-tap edits and
 * window changes are sent at once; every send pushes the parent popup's heartbeat back.
 */
using System.Collections.Generic;

namespace JaldaLin;

public class CrmxDmxTesterManualTab : SelmerelTab
{
    const int DMX_MAX = 512;
    const int DEFAULT_ADDRESS = 1;
    const int COUNT = 16;
    const int DEFAULT_VALUE = 0;

    readonly CrmxDmxTesterPopup _parent;

    readonly List<ElementGridRow> _rows;
    readonly List<CrmxDmxTesterManualElement> _elements;

    int _start;
    int _end;

    readonly CrmxDmxTesterManualThrottler _throttler;

    public CrmxDmxTesterManualTab(CrmxDmxTesterPopup parent)
    {
        _parent = parent;

        SetRange(DEFAULT_ADDRESS);

        ElementGrid grid = new(COUNT + 1, 2, elementSpacing: 5) { Padding = SelmerelSizes.Spacing };

        int row = 0;

        var addressLabel = new SelmerelLabel
        {
            Text = Localization.Current.todo_crmx_address
        };

        // The entry is built with 512 - 16 + 1 = 497; a start of 497 gives the addresses 497 to
        // 512.
        DmxAddressEntry addressEntry = new(DMX_MAX - COUNT + 1) { Value = _start };
        addressEntry.ValueChanged += AddressValueChangedHandler;

        grid.AddElementControls(row++, addressLabel, addressEntry);

        _rows = new List<ElementGridRow>();
        _elements = new List<CrmxDmxTesterManualElement>();

        for (int i = 0; i < COUNT; i++)
        {
            CrmxDmxTesterManualElement element = new();
            element.ValueChanged += ElementValueChangedHandler;
            element.SliderDoubleTapped += ElementSliderDoubleTappedHandler;

            ElementGridRow elementRow = grid.AddElementControls(row++, element);

            _rows.Add(elementRow);
            _elements.Add(element);
        }

        CustomScrollView2 scrollView = new CustomScrollView2 { Content = grid };

        Content = scrollView;

        _throttler = new CrmxDmxTesterManualThrottler(this);
    }

    bool _appeared;

    /// <summary>
    /// The open message goes out only on the first appearance; every appearance waits 100 ms, then
    /// re-syncs the rows and resends all visible channels.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();

        if (!_appeared)
        {
            _appeared = true;
            CrmxDmxTester.SendOpen();
        }

        await Task.Delay(100);

        UpdateElements();
    }

    /// <summary>
    /// _end is clamped to 512. For start 1 it is 17, and since rows are shown while their address
    /// is at most _end, all 16 rows (addresses 1 to 16) appear.
    /// </summary>
    void SetRange(int start)
    {
        _start = start;
        _end = Math.Min(_start + COUNT, DMX_MAX);
    }

    void AddressValueChangedHandler(int? oldValue, int? newValue)
    {
        // A cleared entry gives null, and the window stays where it was.
        if (!newValue.HasValue) return;
        SetRange(newValue.Value);
        UpdateElements();
    }

    Dictionary<int, byte> _values;

    void UpdateElements()
    {
        UpdateElementsImpl();
        SendElements();
    }

    /// <summary>
    /// The store pass runs before the relabel pass; without it, moving the window would lose the
    /// levels set on the old addresses. Rows that still carry the initial address 0 store their
    /// level under key 0, outside the 1 to 512 range filled here.
    /// </summary>
    void UpdateElementsImpl()
    {
        if (_values == null)
        {
            _values = new Dictionary<int, byte>();

            for (int i = 1; i <= 512; i++)
            {
                _values[i] = 0;
            }
        }

        for (int i = 0; i < COUNT; i++)
        {
            CrmxDmxTesterManualElement element = _elements[i];
            _values[element.Address] = element.Value;
        }

        int address = _start;

        for (int i = 0; i < COUNT; i++)
        {
            ElementGridRow row = _rows[i];
            CrmxDmxTesterManualElement element = _elements[i];

            // Rows past _end are hidden and given address 0, and SendElements skips them because
            // it sends only visible rows.
            if (address <= _end)
            {
                row.IsVisible = element.IsVisible = true;

                element.Address = address;
                element.Value = _values.ContainsKey(address) ? _values[address] : (byte)0;
            }
            else
            {
                row.IsVisible = element.IsVisible = false;
                element.Address = 0;
            }

            address++;
        }
    }

    void ElementValueChangedHandler(object sender, EventArgs e)
    {
        var element = sender as CrmxDmxTesterManualElement;

        var package = new CrmxDmxTesterManualThrottlerPackage { Address = element.Address, Value = element.Value };

        _throttler.Send(package);
    }

    async void ElementSliderDoubleTappedHandler(object sender, EventArgs e)
    {
        var element = sender as CrmxDmxTesterManualElement;

        var popup = new IntegerValueEntryPopup(element.Value, 0, 255)
        {
            Title = element.Address.ToString()
        };

        var result = await SelmerelNavigation.Current.ShowPopup(popup);

        if (result != PopupResult.OK) return;

        element.Value = (byte)popup.Result;

        // Sent directly rather than through the throttler, as a one-entry address-to-level map.
        var data = new Dictionary<int, int>
        {
            { element.Address, element.Value },
        };

        Send(data);
    }

    public void OnElementValueChangedThrottled(int address, int value)
    {
        var data = new Dictionary<int, int>
        {
            { address, value },
        };

        Send(data);
    }

    /// <summary>
    /// Sends every visible row in one map; with all 16 rows visible this gives 16 entries. The rows
    /// hold consecutive addresses, so each key is added once.
    /// </summary>
    void SendElements()
    {
        var data = new Dictionary<int, int>();

        foreach (CrmxDmxTesterManualElement element in _elements)
        {
            if (element.IsVisible) data.Add(element.Address, element.Value);
        }

        Send(data);
    }

    void Send(Dictionary<int, int> data)
    {
        _parent.ScheduleHeartBeat();

        CrmxDmxTester.SendSetChannel(data);
    }
}
