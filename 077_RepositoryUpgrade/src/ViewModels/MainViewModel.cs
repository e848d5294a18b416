/*
 * Runs the upgrade wizard screen as a state machine driven by CurrentState. The constructor starts
 * InitializeAsync, which loads the repository DatabaseInfo and config path from UpgradeService and
 * then moves to Review, or to Error if loading throws. The commands switch between Review and
 * Advisories. Begin upgrade then runs UpgradeService.RunUpgradeAsync, feeds its progress reports
 * into ProgressPercent and StatusMessage, and ends in Success or Error. Derived read-only
 * properties have no setters of their own, so the setters they depend on raise their change
 * notifications by hand.
 */
using Selmerel.Core;
using RepositoryUpgrade.Converters;
using RepositoryUpgrade.Models;
using RepositoryUpgrade.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;

namespace RepositoryUpgrade.ViewModels;

public class MainViewModel : INotifyPropertyChanged
{
    private readonly UpgradeService _upgradeService;
    private AppState _currentState;
    private DatabaseInfo? _databaseInfo;
    private string _configFilePath = string.Empty;
    private string _serverProduct = string.Empty;
    private int _progressPercent;
    private string _statusMessage = string.Empty;
    private string _errorMessage = string.Empty;
    private bool _isDetailsExpanded;
    /// <summary>
    /// Both InitializeAsync and the upgrade error path change this object in place rather than
    /// replacing it. The Diagnostics setter is then skipped, so any dependent notifications must be
    /// raised explicitly.
    /// </summary>
    private DiagnosticInfo _diagnostics = new();

    public event PropertyChangedEventHandler? PropertyChanged;

    public IReadOnlyList<string> UpgradeAdvisories { get; } = new[]
    {
        "Please make sure no file drop schedules are currently processing dropped files.  Any pending files will not be processed, and will need to be resubmitted after the upgrade.",
        "This upgrade will also remove any deployed Catalog items. You will need to re-deploy them after the upgrade.",
        "Please see Release Notes for more info.",
    };

    public MainViewModel()
    {
        _upgradeService = new UpgradeService();
        // Passing CanExecuteBeginUpgrade ties the button's enabled state to the current state and
        // to whether DatabaseInfo has loaded.
        BeginUpgradeCommand = new RelayCommand(ExecuteBeginUpgrade, CanExecuteBeginUpgrade);
        NavigateToAdvisoriesCommand = new RelayCommand(ExecuteNavigateToAdvisories);
        BackFromAdvisoriesCommand = new RelayCommand(ExecuteBackFromAdvisories);
        CopyReportCommand = new RelayCommand(ExecuteCopyReport);
        CloseCommand = new RelayCommand(ExecuteClose);

        // Fire-and-forget: the constructor returns before loading finishes. InitializeAsync
        // catches its own exceptions and turns them into the Error state.
        _ = InitializeAsync();
    }

    public AppState CurrentState
    {
        get => _currentState;
        set
        {
            // The equality check stops repeated notifications for the same state. All the Is*
            // flags are computed from CurrentState, so each one is raised here, and the begin
            // command re-queries its availability.
            if (_currentState != value)
            {
                _currentState = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsLoading));
                OnPropertyChanged(nameof(IsReview));
                OnPropertyChanged(nameof(IsAdvisories));
                OnPropertyChanged(nameof(IsUpgrading));
                OnPropertyChanged(nameof(IsSuccess));
                OnPropertyChanged(nameof(IsError));
                BeginUpgradeCommand.RaiseCanExecuteChanged();
            }
        }
    }

    public bool IsLoading => CurrentState == AppState.Loading;
    public bool IsReview => CurrentState == AppState.Review;
    public bool IsAdvisories => CurrentState == AppState.Advisories;
    public bool IsUpgrading => CurrentState == AppState.Upgrading;
    public bool IsSuccess => CurrentState == AppState.Success;
    public bool IsError => CurrentState == AppState.Error;

    public DatabaseInfo? DatabaseInfo
    {
        get => _databaseInfo;
        set
        {
            // There is no equality check, so assigning the same object still raises every
            // dependent display property.
            _databaseInfo = value;
            OnPropertyChanged();
            OnPropertyChanged(nameof(ProviderName));
            OnPropertyChanged(nameof(ServerName));
            OnPropertyChanged(nameof(DatabaseName));
            OnPropertyChanged(nameof(Port));
            OnPropertyChanged(nameof(AuthMethod));
            OnPropertyChanged(nameof(Schema));
            BeginUpgradeCommand.RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// Each display property falls back to "N/A" while DatabaseInfo is null, for example before
    /// loading completes or after loading fails.
    /// </summary>
    public string ProviderName => DatabaseInfo?.DataProvider.ToString() ?? "N/A";
    public string ServerName => DatabaseInfo?.Server ?? "N/A";
    public string DatabaseName => DatabaseInfo?.Database ?? "N/A";
    public string Port => DatabaseInfo?.Port.ToString() ?? "N/A";
    public string AuthMethod
    {
        get
        {
            if (DatabaseInfo == null)
                return "N/A";

            // The label depends on the provider alone. Any provider other than SQL Server or
            // PostgreSQL shows "Password Authentication".
            return DatabaseInfo.DataProvider switch
            {
                DataProviderType.SqlServer => "SQL Server Authentication",
                DataProviderType.PostgreSql => "PostgreSQL Authentication",
                _ => "Password Authentication"
            };
        }
    }
    public string Schema => DatabaseInfo?.Schema ?? "N/A";

    public string ConfigFilePath
    {
        get => _configFilePath;
        set { _configFilePath = value; OnPropertyChanged(); }
    }

    public string ServerProduct
    {
        get => _serverProduct;
        set { _serverProduct = value; OnPropertyChanged(); }
    }

    public int ProgressPercent
    {
        get => _progressPercent;
        set { _progressPercent = value; OnPropertyChanged(); }
    }

    public string StatusMessage
    {
        get => _statusMessage;
        set { _statusMessage = value; OnPropertyChanged(); }
    }

    public string ErrorMessage
    {
        get => _errorMessage;
        set { _errorMessage = value; OnPropertyChanged(); }
    }

    public bool IsDetailsExpanded
    {
        get => _isDetailsExpanded;
        set
        {
            _isDetailsExpanded = value;
            OnPropertyChanged();
            OnPropertyChanged(nameof(DetailsToggleText));
        }
    }

    public string DetailsToggleText => IsDetailsExpanded ? "▼ Hide Details" : "▶ Show Details";

    public DiagnosticInfo Diagnostics
    {
        get => _diagnostics;
        set
        {
            _diagnostics = value;
            OnPropertyChanged();
            OnPropertyChanged(nameof(StackTraceText));
            OnPropertyChanged(nameof(DiagnosticInfoText));
        }
    }

    /// <summary>
    /// This text is rebuilt on every read, so it refreshes only when a change notification for it
    /// is raised.
    /// </summary>
    public string StackTraceText => Diagnostics.FormatStackTrace();

    public string DiagnosticInfoText => Diagnostics.FormatDiagnosticInfo();

    public string AreasAffectedByUpgradeTitle => "AREAS AFFECTED BY 11.2 UPDATE";

    public RelayCommand BeginUpgradeCommand { get; }
    public RelayCommand NavigateToAdvisoriesCommand { get; }
    public RelayCommand BackFromAdvisoriesCommand { get; }
    public RelayCommand CopyReportCommand { get; }
    public RelayCommand CloseCommand { get; }

    /// <summary>
    /// Example: in the Upgrading state this returns false. ExecuteBeginUpgrade sets Upgrading
    /// first, so the button disables itself for the rest of the run.
    /// </summary>
    private bool CanExecuteBeginUpgrade(object? parameter)
        => (CurrentState == AppState.Review || CurrentState == AppState.Advisories) && DatabaseInfo != null;

    private async void ExecuteBeginUpgrade(object? parameter)
    {
        CurrentState = AppState.Upgrading;
        StatusMessage = "Initializing upgrade...";
        ProgressPercent = 0;

        // Progress<T> captures the synchronization context it is created on. Reports made during
        // the upgrade therefore update these bound properties on the UI thread.
        var progress = new Progress<UpgradeProgress>(p =>
        {
            ProgressPercent = p.PercentComplete;
            StatusMessage = p.StatusMessage;
        });

        // The null-forgiving operator relies on CanExecuteBeginUpgrade, which allows execution
        // only when DatabaseInfo is not null.
        var result = await _upgradeService.RunUpgradeAsync(DatabaseInfo!, progress, true);

        if (result.Success)
        {
            CurrentState = AppState.Success;
            StatusMessage = result.Message;
        }
        else
        {
            // On failure the result's message and exception are copied into the shared Diagnostics
            // object for the error view and the copied report.
            CurrentState = AppState.Error;
            ErrorMessage = result.Message;
            Diagnostics.LastException = result.Exception;
            Diagnostics.ErrorMessage = result.Message;
            Diagnostics.Timestamp = DateTime.Now;
            // Diagnostics was changed in place, so the formatted texts are raised by hand to
            // refresh their bindings.
            OnPropertyChanged(nameof(StackTraceText));
            OnPropertyChanged(nameof(DiagnosticInfoText));
        }
    }

    private void ExecuteCopyReport(object? parameter)
    {
        // The catch reports any failure to build the report or write to the clipboard in a message
        // box instead of letting it escape the command.
        try
        {
            var report = Diagnostics.BuildFullReport();
            Clipboard.SetText(report);
            MessageBox.Show("Error report copied to clipboard.", "Copied", MessageBoxButton.OK, MessageBoxImage.Information);
        }
        catch (Exception ex)
        {
            MessageBox.Show($"Failed to copy report: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    private void ExecuteClose(object? parameter)
    {
        System.Windows.Application.Current.Shutdown();
    }

    private void ExecuteNavigateToAdvisories(object? parameter)
    {
        CurrentState = AppState.Advisories;
    }

    private void ExecuteBackFromAdvisories(object? parameter)
    {
        CurrentState = AppState.Review;
    }

    private async Task InitializeAsync()
    {
        try
        {
            // The load begins after 500 ms. It runs when the continuation resumes, on the context
            // that started InitializeAsync.
            await Task.Delay(500);
            var (dbInfo, configPath) = _upgradeService.LoadDatabaseInfo();

            DatabaseInfo = dbInfo;
            // A null config path shows as "Unknown", and DetermineServerProduct also returns
            // "Unknown" for it.
            ConfigFilePath = configPath ?? "Unknown";
            ServerProduct = DetermineServerProduct(configPath);
            Diagnostics.DatabaseInfo = dbInfo;
            Diagnostics.ConfigFilePath = configPath;
            // The state changes only after every field is filled, so the review screen never shows
            // partly loaded values.
            CurrentState = AppState.Review;
        }
        catch (Exception ex)
        {
            Diagnostics.LastException = ex;
            Diagnostics.ErrorMessage = "Error fetching database server information.\nPlease make sure the server is configured to connect to a repository database. This can be accomplished using the Configure menu in Server Explorer of the Client application.";
            Diagnostics.Timestamp = DateTime.Now;
            ErrorMessage = "Error fetching database server information.\nPlease make sure the server is configured to connect to a repository database. This can be accomplished using the Configure menu in Server Explorer of the Client application.";
            CurrentState = AppState.Error;
        }
    }

    /// <summary>
    /// Uses case-insensitive substring tests, and Data Services is checked first. Example: a path
    /// containing "integration server" yields "Selmerel Integration Server 11.2". A path containing
    /// both names yields Data Services. A path with neither yields "Selmerel Server".
    /// </summary>
    private static string DetermineServerProduct(string? configPath)
    {
        if (string.IsNullOrEmpty(configPath))
            return "Unknown";

        if (configPath.Contains("Data Services Server", StringComparison.OrdinalIgnoreCase))
            return "Selmerel Data Services Server 11.2";
        if (configPath.Contains("Integration Server", StringComparison.OrdinalIgnoreCase))
            return "Selmerel Integration Server 11.2";

        return "Selmerel Server";
    }

    /// <summary>
    /// CallerMemberName fills in the name of the property whose setter calls this, so bare calls
    /// raise that property.
    /// </summary>
    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
