/*
 * Shows a container's log output in a window by polling a remote Docker host over SSH every two
 * seconds while the window is open. A DispatcherTimer started in the constructor drives each tick.
 * The command runs on the thread pool and its result is appended back on the UI thread. The flags
 * _isClosing, _isPaused and _autoScroll let the Closed handler and the toolbar buttons change what
 * later ticks do, and any failure stops polling for good.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Selmerel.BaseControls;
using Selmerel.DataTransfer.Server.Components.Docker;
using Selmerel.DataTransfer.Server.Components.LLMSupportComponents;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.WindowsControlWPF;

public partial class FormContainerLogsWpf : BaseWindowWpf
{
    private DispatcherTimer logUpdateTimer;
    private bool _autoScroll = true;
    private string containerId;
    private SshManager sshManager;
    private bool _isClosing;
    private bool _isPaused;


    /// <summary>
    /// The fields are set before the timer starts, so the first tick, two seconds later, already
    /// has the container id and the SSH manager.
    /// </summary>
    public FormContainerLogsWpf(string containerId, SshManager sshManager)
    {
        this.containerId = containerId;
        this.sshManager = sshManager;
        InitializeComponent();
        InitializeButtonIcons();
        InitializeLogUpdateTimer();
        ShowLoadingMessage();

        Closed += FormContainerLogs_Closed;

    }

    private void InitializeButtonIcons()
    {
        ButtonCopyToClipboard.Image = Selmerel.Localization.Localizable.Images.Copy16;
        ButtonClearLogs.Image = Selmerel.Localization.Localizable.Images.ClearAllNotifications;
    }

    /// <summary>
    /// _isClosing is set first so that a command already in flight discards its result when it
    /// returns.
    /// </summary>
    private void FormContainerLogs_Closed(object sender, EventArgs e)
    {
        _isClosing = true;
        UnsubscribeTimer();
    }

    private void UnsubscribeTimer()
    {
        logUpdateTimer.Stop();
        logUpdateTimer.Tick -= LogUpdateTimer_Tick;
    }

    private void InitializeLogUpdateTimer()
    {
        logUpdateTimer = new DispatcherTimer
        {
            Interval = TimeSpan.FromSeconds(2)
        };
        logUpdateTimer.Tick += LogUpdateTimer_Tick;
        logUpdateTimer.Start();
    }

    /// <summary>
    /// Pausing only skips the work; the timer keeps ticking, so resuming takes effect on the next
    /// tick.
    /// </summary>
    private async void LogUpdateTimer_Tick(object sender, EventArgs e)
    {
        if (!_isPaused)
        {
            await UpdateLogs();
        }
    }

    private async Task UpdateLogs()
    {
        if (_isClosing) return;

        try
        {
            // Runs off the UI thread so a slow SSH round trip does not freeze the window. docker
            // logs without options returns the whole log, so each tick appends the full log again.
            var sshCommand = await Task.Run(() => sshManager.RunCommand("docker logs " + QuoteShellArgument(containerId)));
            // The closing flag is checked again because the window may have closed while the
            // command ran.
            if (sshCommand is not null && !_isClosing)
            {
                HideLoadingMessage();
                AppendLogs(sshCommand.Result);
            }
        }
        catch (Exception)
        {
            // Any exception ends polling, and reopening the form is the only way to restart it.
            UnsubscribeTimer();
            InfoBoxWPF.ShowMessage("SSH Connection could not be established. Please make sure your internet is connected and re-open the form.");
        }
    }

    /// <summary>
    /// Wraps the value in single quotes and turns each embedded quote into '\'' so the shell reads
    /// it as one literal word. For example, ab'c becomes 'ab'\''c', and null becomes ''.
    /// </summary>
    private static string QuoteShellArgument(string? value)
    {
        return "'" + (value ?? string.Empty).Replace("'", "'\\''") + "'";
    }

    private void ShowLoadingMessage()
    {
        TextBoxLogs.AppendText("Retrieving logs...");
        TextBoxLogs.Foreground = new SolidColorBrush(Colors.YellowGreen);
    }

    private void HideLoadingMessage()
    {
        // Clears only while the placeholder is the whole text, so it does nothing after the first
        // result or after the user has cleared the box.
        if (TextBoxLogs.Text != "Retrieving logs...") return;

        TextBoxLogs.Text = string.Empty;
        TextBoxLogs.Foreground = new SolidColorBrush(Colors.LightGreen);
    }

    private void AppendLogs(string logs)
    {
        if (_isClosing || !TextBoxLogs.IsLoaded) return;

        TextBoxLogs.AppendText(logs);
        TextBoxLogs.AppendText(Environment.NewLine + new string('-', 182) + Environment.NewLine);

        if (_autoScroll)
        {
            TextBoxLogs.ScrollToEnd();
        }
    }

    private void ButtonCopyToClipboard_Click(object sender, QuaneniaSoftware.Windows.Controls.Ribbon.Controls.ExecuteRoutedEventArgs e)
    {
        if (string.IsNullOrWhiteSpace(TextBoxLogs.Text)) return;

        Clipboard.SetText(TextBoxLogs.Text);
        InfoBoxWPF.ShowMessage("Copied to clipboard.");
    }

    private void ButtonClearLogs_Click(object sender, QuaneniaSoftware.Windows.Controls.Ribbon.Controls.ExecuteRoutedEventArgs e)
    {
        TextBoxLogs.Clear();
    }

    private void ButtonToggleAutoScroll_Click(object sender, QuaneniaSoftware.Windows.Controls.Ribbon.Controls.ExecuteRoutedEventArgs e)
    {
        _autoScroll = !_autoScroll;
        string newTooltip = _autoScroll ? "Disable Auto-Scroll" : "Enable Auto-Scroll";

        ButtonToggleAutoScroll.ToolTip = newTooltip;
    }

    private void ButtonPauseResume_Click(object sender, QuaneniaSoftware.Windows.Controls.Ribbon.Controls.ExecuteRoutedEventArgs e)
    {
        _isPaused = !_isPaused;
        string newTooltip = _isPaused ? "Resume Log Updates" : "Pause Log Updates";

        ButtonPauseResume.ToolTip = newTooltip;
    }

}
