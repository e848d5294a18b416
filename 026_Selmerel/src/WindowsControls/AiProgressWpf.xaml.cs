/*
 * Progress dialog for an auto-layout run over a list of AutoLayoutResult that the caller keeps
 * updating. A one-second DispatcherTimer counts down an estimated time and advances the elapsed
 * time of every file that is currently Running. UpdateGridTimes mirrors the list into the bound
 * Result rows, matching them by file path. The public update methods marshal themselves onto the
 * UI thread. OnClosing blocks closing until CloseForm sets CanClose, which happens through OK,
 * SetDone, or Cancel when the dialog was run from the viewer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using IdeForm = Selmerel.IDE.WPF.IdeForm;
using Selmerel.Localization;
using Selmerel.TransferFlowUI.TextReport.AutoLayoutAI;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls;

/// <summary>
/// Interaction logic for AIProgressWPF.xaml
/// </summary>
public partial class AiProgressWPF : OKCancelDialogFormWPF
{
    /// <summary>
    /// Shown when the dialog loads; nothing in this class hides it.
    /// </summary>
    public Window Overlay { get; set; }
    private ObservableCollection<Result> Results { get; } = new();
    /// <summary>
    /// Starts at two minutes and loses one second per tick. It can go below zero, which still falls
    /// into the almost-done branch.
    /// </summary>
    public TimeSpan TimeRemaining { get; set; } = TimeSpan.FromMinutes(2);
    /// <summary>
    /// Holds the elapsed time per FilePath for files currently Running. The timer advances it, and
    /// the value is copied back into TimeTaken when the file leaves Running.
    /// </summary>
    private Dictionary<string, TimeSpan> RunningTimeSpans { get; } = new();

    public AiProgressWPF(List<AutoLayoutResult> results, Action cancelAction, bool isRunFromViewer = true)
    {
        InitializeComponent();

        Loaded += AiProgressWPF_Loaded;
        Unloaded += AiProgressWPF_Unloaded;

        _results = results;
        _cancelAction = cancelAction;
        _isRunFromViewer = isRunFromViewer;

        BuildForm(isRunFromViewer);

        // The timer is created here, but it is started and its Tick handler attached only in
        // Loaded.
        _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(1_000) };

        WindowStyle = WindowStyle.None;
        ResizeMode = ResizeMode.NoResize;
    }

    private void BuildForm(bool isRunFromViewer)
    {
        BorderThickness = new Thickness(0);
        ShowInTaskbar = false;
        Topmost = false;

        SelmerelUltraGrid.ItemsSource = Results;
        PictureIcon.Source = IconManager.GetImage(Localizable.Images.AIProgressWindowIcon);
    }

    private void AiProgressWPF_Unloaded(object sender, RoutedEventArgs e)
    {
        // Detaches the handlers attached in Loaded, so loading the dialog again does not subscribe
        // them twice.
        Closed -= FormShowProgressText_FormClosed;
        _timer.Tick -= TimerOnTick;
        SelmerelUltraGrid.LoadingRow -= SelmerelUltraGrid_LoadingRow;
    }

    private void AiProgressWPF_Loaded(object sender, RoutedEventArgs e)
    {
        _timer.Start();
        Overlay?.Show();
        IsClosed = false;
        Closed += FormShowProgressText_FormClosed;
        _timer.Tick += TimerOnTick;
        SelmerelUltraGrid.LoadingRow += SelmerelUltraGrid_LoadingRow;

        progressBar.Source = IconManager.GetImage(Localizable.Images.LoadingGear);
    }

    protected override void InitializeComponents()
    {
        base.InitializeComponents();

        // OK stays disabled until TaskCompleted enables it, which happens only when the dialog was
        // not run from the viewer.
        bitmapButtonOK.IsEnabled = false;

        if (_isRunFromViewer)
        {
            HideGrid();
        }
    }

    protected override void OnClosing(CancelEventArgs e)
    {
        base.OnClosing(e);

        // Applied after the base handler, so any close is cancelled until CanClose has been set.
        e.Cancel = !CanClose;
    }

    private void SelmerelUltraGrid_LoadingRow(object sender, DataGridRowEventArgs e)
    {
        // Each row, as it loads, gets a click handler that shows that file's exception.
        e.Row.MouseLeftButtonUp += SelmerelUltraGridCellContentClick;
    }

    private void TimerOnTick(object sender, EventArgs e)
    {
        foreach (var (path, _) in RunningTimeSpans)
        {
            var timeSpan = RunningTimeSpans[path];
            RunningTimeSpans[path] = timeSpan.Add(TimeSpan.FromSeconds(1));
        }

        // Example: from the initial 2:00, the first tick leaves 1:59. That is within [1, 2]
        // minutes, so the plural ending is dropped. Once the value falls to 0:59, the label
        // switches to AlmostDone.
        TimeRemaining = TimeRemaining.Subtract(TimeSpan.FromSeconds(1));

        var displayString = TimeRemaining.GetDisplayStringRoundedOffToMinutes();
        var ending = "s";

        if (TimeRemaining < TimeSpan.FromMinutes(1))
        {
            LabelEta.Text = Localizable.Controls.AlmostDone;
            // The grid is still refreshed on the early-return path.
            UpdateGridTimes();
            return;
        }

        if (TimeRemaining <= TimeSpan.FromMinutes(2) && TimeRemaining >= TimeSpan.FromMinutes(1))
        {
            ending = string.Empty;
        }

        LabelEta.Text = string.Format(Localizable.Controls.P0MinuteP1Remaining, displayString, ending);

        UpdateGridTimes();
    }

    public void TaskCompleted(bool isCancelled = false)
    {
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.Invoke(() => TaskCompleted(isCancelled));
            return;
        }

        // Disabling the progress image is combined with swapping it for a cancelled or success
        // icon.
        progressBar.IsEnabled = false;
        LabelFile.Text = isCancelled ? Localizable.Controls.ProcessCancelled : Localizable.Controls.ProcessCompleted;

        var stream = IconManager.GetImage(isCancelled ? Localizable.Images.DeleteIcon : Localizable.Images.Success);

        progressBar.Source = stream;
        LabelLoading.Visibility = Visibility.Collapsed;
        LabelEta.Visibility = Visibility.Collapsed;

        // When run from the viewer, the buttons are left as they are, so OK stays hidden and
        // Cancel stays enabled.
        if (_isRunFromViewer)
        {
            return;
        }

        bitmapButtonCancel.IsEnabled = false;
        bitmapButtonOK.IsEnabled = true;
    }

    private void HideGrid()
    {
        SelmerelUltraGrid.Visibility = Visibility.Collapsed;
        bitmapButtonOK.Visibility = Visibility.Collapsed;
    }

    public void UpdateGrid()
    {
        // Results that are null or empty, or a dialog that is already closed, end the call before
        // any marshaling to the UI thread.
        if (_results is not { Count: > 0 } || IsClosed)
        {
            return;
        }

        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.Invoke(UpdateGrid);
            return;
        }

        UpdateGridTimes();
    }

    private void UpdateGridTimes()
    {
        for (var i = 0; i < _results.Count; i++)
        {
            var result = _results[i];

            if (result is null)
            {
                continue;
            }

            // Rows are matched by path, so entries with duplicate paths share one row and one
            // running entry.
            var row = Results.FirstOrDefault(row => row.SourceFile == result.FilePath);

            var isNowRunning = result.Result == ReportModelCreationResponse.Running;
            var wasRunning = RunningTimeSpans.ContainsKey(result.FilePath);

            // On entering Running, the timer entry is seeded from TimeTaken. On leaving Running,
            // the counted time is written back and the entry is removed. Example: with TimeTaken
            // 0:05 when the file is first seen Running, three ticks later the entry reads 0:08,
            // and when the file turns Success its TimeTaken becomes 0:08.
            switch (isNowRunning)
            {
                case true when !wasRunning:
                    RunningTimeSpans.Add(result.FilePath, result.TimeTaken);
                    break;
                case false when wasRunning:
                    result.TimeTaken = RunningTimeSpans[result.FilePath];
                    RunningTimeSpans.Remove(result.FilePath);
                    break;
            }

            var duration = RunningTimeSpans.TryGetValue(result.FilePath, out var runningTimeSpan)
                ? runningTimeSpan
                : result.TimeTaken;

            if (row == null)
            {
                var status = new Result
                {
                    Id = i + 1,
                    SourceFile = result.FilePath,
                    Duration = duration.GetDisplayStringRoundedOffToSeconds(),
                    Status = result.Result.ToString()
                };

                Results.Add(status);
            }
            else
            {
                row.Duration = duration.GetDisplayStringRoundedOffToSeconds();
                row.Status = result.Result.ToString();
            }
        }

        // These grid options are set again on every refresh.
        SelmerelUltraGrid.AutoGenerateColumns = false;
        SelmerelUltraGrid.CanUserAddRows = false;
        SelmerelUltraGrid.CanUserDeleteRows = false;
    }

    private void SelmerelUltraGridCellContentClick(object sender, MouseEventArgs e)
    {
        var row = sender as DataGridRow;

        if (row is null)
        {
            return;
        }

        var context = row.DataContext as Result;

        if (string.IsNullOrWhiteSpace(context?.SourceFile))
        {
            return;
        }

        // The `?.` skips null entries in the list while finding the clicked file.
        var autoLayoutResult = _results.Find(item => item?.FilePath == context.SourceFile);

        try
        {
            // A click on a row whose file has no Exception does nothing.
            if (autoLayoutResult?.Exception != null)
            {
                InfoBoxWPF.ShowError(autoLayoutResult.Exception);
            }
        }
        catch (Exception exception)
        {
            InfoBoxWPF.ShowError(exception);
        }
    }

    /// <summary>
    /// Set by CloseForm or by the Closed event; UpdateGrid checks it to stop refreshing.
    /// </summary>
    private bool IsClosed { get; set; }

    public void SetLoadingText(string text, int percentage, string fileName)
    {
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.Invoke(() => PerformSetLoadingText(text, fileName));
            return;
        }

        PerformSetLoadingText(text, fileName);
    }

    private void PerformSetLoadingText(string text, string fileName)
    {
        LabelFile.Text = fileName;
        LabelLoading.Text = text;
    }

    public void SetDone()
    {
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.Invoke(PerformSetDone);
            return;
        }

        PerformSetDone();
    }

    private void PerformSetDone()
    {
        CloseForm();
        // CloseForm runs first, so that OnClosing allows the close. `??=` keeps a DialogResult
        // that is already set. In WPF, assigning DialogResult closes a window that was shown with
        // ShowDialog.
        DialogResult ??= true;
    }

    private void CloseForm()
    {
        IsClosed = true;
        _timer.Tick -= TimerOnTick;

        CanClose = true;
    }

    private bool CanClose { get; set; }

    /// <summary>
    /// The cancel action always runs. Outside the viewer, the dialog stays open with Cancel
    /// disabled until TaskCompleted enables OK. From the viewer, it closes with a false result.
    /// </summary>
    protected override void bitmapButtonCancel_Click(object sender, EventArgs e)
    {
        _cancelAction.Invoke();

        if (!_isRunFromViewer)
        {
            bitmapButtonCancel.IsEnabled = false;
            CanClose = false;
            return;
        }

        CloseForm();
        DialogResult ??= false;
    }

    protected override void bitmapButtonOK_Click(object sender, EventArgs e)
    {
        PerformSetDone();
    }

    /// <summary>
    /// Also catches closes that bypass CloseForm.
    /// </summary>
    private void FormShowProgressText_FormClosed(object sender, EventArgs e)
    {
        IsClosed = true;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        LabelLoading.Text = Localizable.Controls.LoadingText;
        ColumnId.Header = Localizable.Controls.ColumnID;
        ColumnSourceFile.Header = Localizable.Controls.ColumnSourceFile;
        ColumnDuration.Header = Localizable.Controls.ColumnDuration;
        ColumnStatus.Header = Localizable.Controls.ColumnStatus;

        Title = Localizable.Controls.Progress;
    }

    private readonly DispatcherTimer _timer;
    private readonly bool _isRunFromViewer;
    private readonly List<AutoLayoutResult> _results;
    private readonly Action _cancelAction;
}

/// <summary>
/// Row model for the grid. Every setter raises PropertyChanged, even when the value is unchanged,
/// so the bound cells refresh.
/// </summary>
public class Result : INotifyPropertyChanged
{
    private int? _id;
    private string _sourceFile;
    private string _duration;
    private string _status;

    public int? Id
    {
        get => _id;
        set
        {
            _id = value;
            OnPropertyChanged();
        }
    }

    public string SourceFile
    {
        get => _sourceFile;
        set
        {
            _sourceFile = value;
            OnPropertyChanged();
        }
    }

    public string Duration
    {
        get => _duration;
        set
        {
            _duration = value;
            OnPropertyChanged();
        }
    }

    public string Status
    {
        get => _status;
        set
        {
            _status = value;
            OnPropertyChanged();
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

/// <summary>
/// Maps a Status string back to ReportModelCreationResponse to choose a text brush. A value that is
/// not a string or does not parse stays black. Cancelled uses Wheat in light mode and black
/// otherwise.
/// </summary>
public class StatusToBrushConverter : System.Windows.Data.IValueConverter
{
    public object Convert(
        object value,
        Type targetType,
        object parameter,
        CultureInfo culture)
    {
        var brush = Brushes.Black;
        var theme = Colors.Black;

        if (IdeForm.VisualColorSchemaType is VisualThemes.LightMode)
        {
            theme = Colors.Wheat;
        }

        if (value is string str && Enum.TryParse(str, out ReportModelCreationResponse status))
        {
            var color = status switch
            {
                ReportModelCreationResponse.Success => Color.FromRgb(0x44, 0xB0, 0x19),
                ReportModelCreationResponse.Erroneous => Colors.Orange,
                ReportModelCreationResponse.Cancelled => theme,
                ReportModelCreationResponse.Failed => Colors.Red,
                ReportModelCreationResponse.Running => Color.FromRgb(0x28, 0x90, 0xDD),
                _ => Colors.Black
            };

            brush = new SolidColorBrush(color);
        }

        return brush;
    }

    public object ConvertBack(
        object value,
        Type targetType,
        object parameter,
        CultureInfo culture)
    {
        // Ignores its input and always returns Failed.
        return ReportModelCreationResponse.Failed;
    }
}
