/*
 * Hosts the DMX tester as a popup whose two radio buttons switch between the manual tab (key 0)
 * and the auto tab (key 1). The keys go straight to the tab container, so they must match its tab
 * indices. On appearing it shows the manual tab and starts a heartbeat timer; on disappearing it
 * stops the timer and sends the close message. Tabs call ScheduleHeartBeat after each send, so
 * heartbeats go out only after 20 s without other traffic.
 */
using System;
using System.Collections.Generic;

namespace JaldaLin;

public class CrmxDmxTesterPopup : CrmxBasePopup, IScrollPopup
{
    readonly RadioGroup<int, IRadioButton> _tabRadioGroup;
    readonly CrmxDmxTesterTabContainer _tabs;

    public CrmxDmxTesterPopup()
    {
        Title = Localization.Current.todo_crmx_dmx_tester;

        var manual = new TextRadioButton
        {
            Text = Localization.Current.todo_crmx_manual
        };

        var auto = new TextRadioButton
        {
            Text = Localization.Current.todo_crmx_auto
        };

        _tabRadioGroup = new RadioGroup<int, IRadioButton>
        {
            Buttons = new Dictionary<int, IRadioButton>
            {
                { 0, manual },
                { 1, auto }
            }
        };

        _tabRadioGroup.ValueChanged += TabRadioGroupOnValueChanged;

        Grid radioGrid = new Grid
        {
            ColumnSpacing = SelmerelSizes.Spacing,
            ColumnDefinitions =
            [
                new() { Width = GridLength.Star },
                new() { Width = GridLength.Star },
            ],
        };
        radioGrid.Children_Add(manual, 0, 0);
        radioGrid.Children_Add(auto, 1, 0);

        Grid grid = new Grid
        {
            RowDefinitions =
            [
                new() { Height = GridLength.Auto },
                new() { Height = GridLength.Star }
            ],
        };
        grid.Children_Add(radioGrid, 0, 0);

        // Length 2 matches the two radio keys; the container builds tab 0 as manual and tab 1 as
        // auto.
        _tabs = new(this, 2);

        grid.Children_Add(_tabs, 0, 1);

        AddButton(Localization.Current.general_done, DoneClicked);

        Content = grid;
    }

    void DoneClicked(object sender, EventArgs e)
    {
        PopupResult = PopupResult.OK;

        SelmerelNavigation.Current.ClosePopup(this);
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        ShowManualTab();
        StartHeartBeatTimer();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        StopHeartBeatTimer();

        CrmxDmxTester.SendClose();
    }

    void ShowManualTab()
    {
        _tabRadioGroup.Value = 0;
    }

    void ShowAutoTab()
    {
        _tabRadioGroup.Value = 1;
    }

    void TabRadioGroupOnValueChanged(object sender, ValueChangedEventArgsT<int> e)
    {
        ShowTab(e.NewValue);
    }

    void ShowTab(int index)
    {
        _tabs.ShowTab(index);
    }

    private System.Threading.Timer _heartBeatTimer;
    private const int HEARTBEAT_PERIOD = 20000;

    private void StartHeartBeatTimer()
    {
        // A due time of 0 fires the first heartbeat right away, then every 20000 ms; the callback
        // runs on a thread-pool thread.
        _heartBeatTimer = new System.Threading.Timer(HeartBeatTimerHandler, null, 0, HEARTBEAT_PERIOD);
    }
    private void StopHeartBeatTimer()
    {
        // Relies on StartHeartBeatTimer having run first; setting the field to null makes later
        // ScheduleHeartBeat calls do nothing.
        _heartBeatTimer.Dispose();
        _heartBeatTimer = null;
    }

    public void ScheduleHeartBeat()
    {
        // Moves the next tick a full period ahead. For example, a send 5 s after a heartbeat
        // pushes the next heartbeat to 20 s after that send.
        _heartBeatTimer?.Change(HEARTBEAT_PERIOD, HEARTBEAT_PERIOD);
    }

    private void HeartBeatTimerHandler(object state)
    {
        Console.WriteLine("!!!!!!!!!!!! DMX HEARTBEAT !!!!!!!!!!!");
        CrmxDmxTester.SendHeartBeat();
    }
}
