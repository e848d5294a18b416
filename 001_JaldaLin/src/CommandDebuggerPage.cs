/*
 * Debug page that sends raw command strings to the core service and shows its debug responses in a
 * scrolling log. Two editable command slots and a periodic s127 timer all go through SendCommand.
 * Responses arrive through the DebugResponse event, which is subscribed only while the page is
 * visible, and are appended on the main thread. The table is rebuilt from the timer state and the
 * command texts, so RefreshTable follows every change to either.
 */
namespace JaldaLin;
using System;
using System.Threading;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel;
using static Messages;

public class CommandDebuggerPage : SelmerelBasePage
{
    private TableView _table;
    private SelmerelLabel _log;
    private string _command1;
    private string _command2;
    private Timer _timer;

    public CommandDebuggerPage()
    {
        Title = "Command Debugger";

        // The table gets three sevenths of the height and the log gets four sevenths.
        var root = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = new GridLength(3, GridUnitType.Star) },
                new RowDefinition { Height = new GridLength(4, GridUnitType.Star) },
            }
        };

        _table = new TableView();
        var logScroll = new ScrollView();
        _log = new SelmerelLabel
        {
            BackgroundColor = Colors.White,
            TextColor = Colors.Black,
        };
        logScroll.Content = _log;

        root.Children_Add(_table, 0, 0);
        root.Children_Add(logScroll, 0, 1);

        Content = root;

        this.ToolbarItems.Add(new ToolbarItem { Text = "Actions", Command = new Command(ActionsHandler) });

        _command1 = "s2909";
        _command2 = "s1002";
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        RefreshTable();
        CoreService.Current.CommandDebuggerActive = true;
        // Subscribed here and removed in OnDisappearing, so repeated appearances do not stack
        // handlers.
        CoreService.Current.DebugResponse += CoreServiceResponseHandler;
        // The timer is started on each appearance if it is not already running.
        // It is stopped when the page disappears.
        if (!IsTimerStarted())
            StartStopTimerHandler();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        CoreService.Current.CommandDebuggerActive = false;
        CoreService.Current.DebugResponse -= CoreServiceResponseHandler;
        // Toggling through the shared handler both disposes the timer and rebuilds the table.
        if (IsTimerStarted())
            StartStopTimerHandler();
    }

    /// <summary>
    /// A null _timer is the only marker of the stopped state, so StartStopTimerHandler must reset
    /// the field to null after Dispose.
    /// </summary>
    private bool IsTimerStarted()
    {
        return _timer != null;
    }

    private void RefreshTable()
    {
        _table.Root = new TableRoot
        {
            new TableSection
            {
                // When a command is null its cell shows an EMPTY placeholder instead.
                new TextCell { Text =  IsTimerStarted() ? "s127 timer STARTED" : "s127 timer STOPPED" },
                new ActionCell(_command1 ?? "Command1 [EMPTY]", Command1Handler),
                new ActionCell(_command2 ?? "Command2 [EMPTY]", Command2Handler),
                new ActionCell("Clear log", ClearLogHandler),
                new ActionCell("EXIT", ExitHandler),
            },
        };
    }

    private void ClearLogHandler()
    {
        _log.Text = "";
    }

    private void ActionsHandler(object obj)
    {
        SelmerelNavigation.Current.CreateActionSheet()
            .AddCancel()
            .AddItem("Edit Command1", EditCommand1Handler)
            .AddItem("Edit Command2", EditCommand2Handler)
            .AddItem(IsTimerStarted() ? "STOP s127 timer" : "START s127 timer", StartStopTimerHandler)
            .Display();
    }

    private void StartStopTimerHandler()
    {
        if (_timer == null)
        {
            // The first s127 fires after 2 seconds and then every 7 seconds, on a thread-pool
            // thread rather than the UI thread.
            _timer = new Timer(TimerHandler, null, 2000, 7000);
        }
        else
        {
            _timer.Dispose();
            _timer = null;
        }
        RefreshTable();
    }

    private void TimerHandler(object state)
    {
        SendCommand("s127");
    }

    private void Command1Handler()
    {
        // Null or empty slots are ignored rather than sent.
        if (string.IsNullOrEmpty(_command1))
            return;
        SendCommand(_command1);
    }

    private void Command2Handler()
    {
        if (string.IsNullOrEmpty(_command2))
            return;
        SendCommand(_command2);
    }

    private async void EditCommand1Handler()
    {
        // The current value prefills the prompt, and whatever the prompt returns replaces it,
        // including null.
        _command1 = await SelmerelNavigation.Current.DisplayPromptAsync("title", "Command1", _command1);
        RefreshTable();
    }

    private async void EditCommand2Handler()
    {
        _command2 = await SelmerelNavigation.Current.DisplayPromptAsync("title", "Command2", _command2);
        RefreshTable();
    }

    private void ExitHandler()
    {
        // The pop is not awaited, so GoOnline runs as soon as navigation starts.
        SelmerelNavigation.Current.PopAsync();
        BridgeService.Current.GoOnline();
    }

    private void SendCommand(string request)
    {
        CoreService.Current.SendRawString(request);
    }

    private void CoreServiceResponseHandler(string response)
    {
        AppendLog(response);
    }

    private void AppendLog(string response)
    {
        // Responses may arrive off the UI thread, so the label is updated on the main thread, one
        // line per response.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            _log.Text += response + Environment.NewLine;
        });
    }
}
