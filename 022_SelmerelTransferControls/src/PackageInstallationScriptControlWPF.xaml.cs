/*
 * Edits the R and Python interpreter directories of a PackageInstall object and drives the
 * server-side package installation scripts Packages.R and Packages.py for them. RefreshView loads
 * both directories while the change handlers are held back. A user edit writes the new directory
 * back, calls Update and marks it for a script run that Save or SaveAsync starts. The install
 * buttons start a script directly, and a one-second dispatcher timer polls whichever script is
 * flagged running, updating its bar and percentage label and unlocking its controls when the
 * script terminates. The R and Python halves mirror each other step for step, each with its own
 * change and running flags.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
namespace Selmerel.TransferControls
{
    public partial class PackageInstallationScriptControlWPF : BaseUserControlWPF
    {
        /// <summary>
        /// Both path events are raised at the end of every FilePathChanged handler call, so they
        /// also fire for changes made while RefreshView runs, not only for user edits.
        /// </summary>
        public event EventHandler<EventArgs> PyExeFilePathChanged;
        public event EventHandler<EventArgs> RExeFilePathChanged;
        /// <summary>
        /// Raised after the click handler has started the script and updated this control's own
        /// state.
        /// </summary>
        public event EventHandler<EventArgs> PyButtonClicked;
        public event EventHandler<EventArgs> RButtonClicked;
        /// <summary>
        /// True only while RefreshView assigns the directories, telling both FilePathChanged
        /// handlers not to write the value back, call Update or set the change flags.
        /// </summary>
        private bool _modifiedByRefresh;

        private System.Windows.Threading.DispatcherTimer _timer1;
        /// <summary>
        /// Set by a user edit of either directory and cleared by RefreshView and by a save that
        /// completes without a ServerException.
        /// </summary>
        public bool AnyChanges;

        /// <summary>
        /// Set by a user edit of the Python directory; SavePyScript runs the script only while it
        /// is set, and it is cleared by RefreshView or by the first timer tick after the script is
        /// flagged running.
        /// </summary>
        private bool _pyExeFilePathChanged;
        /// <summary>
        /// Gates timer polling of Packages.py and stops SavePyScript from launching it a second
        /// time; set when a run starts or RefreshView finds one in progress, cleared when a poll or
        /// click reports Terminated.
        /// </summary>
        private bool _pyScriptRunning;

        /// <summary>
        /// Same roles as the two Python flags above, for the R directory and Packages.R.
        /// </summary>
        private bool _rExeFilePathChanged;
        private bool _rScriptRunning;
        public PackageInstallationScriptControlWPF()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }
        /// <summary>
        /// Picker setup and event subscription run even in design mode; only the polling timer is
        /// skipped there.
        /// </summary>
        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            InitializeFileTextBoxAndButton();
            SubscribeEvents();
            if (DesignMode) return;
            InitializeTimer();
        }

        private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            UnsubscribeEvents();
            // The null check covers design mode, where no timer was created; since each Loaded
            // creates a new timer, stopping this one keeps it from polling alongside the next.
            _timer1?.Stop();
        }

        private void SubscribeEvents()
        {
            fileTextBoxAndButtonRExe.FilePathChanged += FilePathTextBoxAndButtonRExe_FilePathChanged;
            fileTextBoxAndButtonPyExe.FilePathChanged += filePathTextBoxAndButtonPyExe_FilePathChanged;
            buttonRInstall.Click += button1_Click;
            buttonPyInstall.Click += button2_Click;
        }

        /// <summary>
        /// Called on Unloaded, which also stops the timer; the next Loaded starts a new one.
        /// </summary>
        private void UnsubscribeEvents()
        {
            fileTextBoxAndButtonRExe.FilePathChanged -= FilePathTextBoxAndButtonRExe_FilePathChanged;
            fileTextBoxAndButtonPyExe.FilePathChanged -= filePathTextBoxAndButtonPyExe_FilePathChanged;
            buttonRInstall.Click -= button1_Click;
            buttonPyInstall.Click -= button2_Click;
        }


        private void InitializeFileTextBoxAndButton()
        {
            // Both pickers select directories to read, not executable files.
            fileTextBoxAndButtonRExe.IsDirectory = true;
            fileTextBoxAndButtonPyExe.IsDirectory = true;

            fileTextBoxAndButtonRExe.FileUsage = FileUsage.Read;
            fileTextBoxAndButtonPyExe.FileUsage = FileUsage.Read;

            fileTextBoxAndButtonRExe.FileTypes = new [] { FileType.Directory };
            fileTextBoxAndButtonPyExe.FileTypes = new [] { FileType.Directory };
        }

        private void InitializeTimer()
        {
            // The Tick handler is attached just after Start, but the first tick only comes once
            // the one-second interval has passed, so none is missed.
            _timer1 = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            _timer1.Start();
            _timer1.Tick += Timer_Tick;
        }
        #region properties

        /// <summary>
        /// Pass-throughs to the pickers' FilePath; they neither read nor write PackageInstall
        /// themselves.
        /// </summary>
        public FilePath FilePathRExe
        {
            get => fileTextBoxAndButtonRExe.FilePath;
            set => fileTextBoxAndButtonRExe.FilePath = value;
        }
        public FilePath FilePathPyExe
        {
            get => fileTextBoxAndButtonPyExe.FilePath;
            set => fileTextBoxAndButtonPyExe.FilePath = value;
        }
        public string LabelR
        {
            get => labelR.Content.ToString();
            set => labelR.Content = value;
        }
        public string LabelPy
        {
            get => labelPy.Content.ToString();
            set => labelPy.Content = value;
        }
        /// <summary>
        /// The poll sets these in whole percent and resets them to 0 when a script ends.
        /// </summary>
        public double ProgressBarRValue
        {
            get => progressBarR.Value;
            set => progressBarR.Value = value;
        }
        public double ProgressBarPyValue
        {
            get => progressBarPy.Value;
            set => progressBarPy.Value = value;
        }

        #endregion
        #region Raise events

        /// <summary>
        /// Raises the r exe file path changed.
        /// </summary>
        private void RaiseRExeFilePathChanged()
        {
            RExeFilePathChanged?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Raises the py exe file path changed.
        /// </summary>
        private void RaisePyExeFilePathChanged()
        {
            PyExeFilePathChanged?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Raises the py button clicked.
        /// </summary>
        private void RaisePyButtonClicked()
        {
            PyButtonClicked?.Invoke(this, EventArgs.Empty);
        }
        private void RaiseRButtonClicked()
        {
            RButtonClicked?.Invoke(this, EventArgs.Empty);
        }
        #endregion
        /// <summary>
        /// These four setters are how refresh, clicks and the poll lock one side's picker and
        /// button while its script runs and unlock them afterwards.
        /// </summary>
        public void SetFileTextBoxAndButtonPyExeEnabled(bool enabled)
        {
            fileTextBoxAndButtonPyExe.IsEnabled = enabled;
        }
        public void SetFileTextBoxAndButtonRExeEnabled(bool enabled)
        {
            fileTextBoxAndButtonRExe.IsEnabled = enabled;
        }
        public void SetButtonREnabled(bool enabled)
        {
            buttonRInstall.IsEnabled = enabled;
        }
        public void SetButtonPyEnabled(bool enabled)
        {
            buttonPyInstall.IsEnabled = enabled;
        }
        #region Logic
        /// <summary>
        /// Null whenever CurrentInstance is not a PackageInstall; the path and click handlers check
        /// for that, while refresh, save and polling use it directly.
        /// </summary>
        private PackageInstall PackageInstall => CurrentInstance as PackageInstall;
        protected override void RefreshView()
        {
            // The flags are set before the directories are assigned so that any FilePathChanged
            // the assignments cause counts as a refresh rather than a user edit, and an earlier
            // unsaved edit is forgotten.
            _modifiedByRefresh = true;
            _rExeFilePathChanged = false;
            _pyExeFilePathChanged = false;
            AnyChanges = false;
            fileTextBoxAndButtonRExe.FilePath = PackageInstall.RExeDirectory;
            fileTextBoxAndButtonPyExe.FilePath = PackageInstall.PyExeDirectory;
            // Runs after the assignments, so each in-progress check can override the button
            // enabling done just before it.
            RefreshRElements();
            RefreshPyElements();
            _modifiedByRefresh = false;
        }

        private void RefreshRElements()
        {
            // An empty UNC path leaves the install button disabled; a set one enables it and also
            // copies the directory into the shared JaldaLinContext.ServerConnectPropertiesGeneral.
            if (string.IsNullOrEmpty(PackageInstall.RExeDirectory.UncPath)) SetButtonREnabled(false);
            else
            {
                SetButtonREnabled(true);
                JaldaLinContext.ServerConnectPropertiesGeneral.RExeDirectory = PackageInstall.RExeDirectory;
            }
            // Asking the server whether Packages.R is already running lets a view opened mid-run
            // mark it running and lock the controls, so the timer resumes showing its progress.
            if (PackageInstall.GetRScriptProgress("Packages.R").executionType == ExecutionType.InProgress)
            {
                _rScriptRunning = true; // Set status to indicate that the internal file with r script is running
                SetButtonREnabled(false);
                SetFileTextBoxAndButtonRExeEnabled(false);
            }
        }
        private void RefreshPyElements()
        {
            if (string.IsNullOrEmpty(PackageInstall.PyExeDirectory.UncPath)) SetButtonPyEnabled(false);
            else
            {
                SetButtonPyEnabled(true);
               JaldaLinContext.ServerConnectPropertiesGeneral.PyExeDirectory = PackageInstall.PyExeDirectory;
            }
            if (PackageInstall.GetPyScriptProgress("Packages.py").executionType == ExecutionType.InProgress)
            {
                _pyScriptRunning = true; // Set status to indicate that the internal file with python script is running
                SetButtonPyEnabled(false);
                SetFileTextBoxAndButtonPyExeEnabled(false);
            }
        }
        #endregion
        #region Events
        private void FilePathTextBoxAndButtonRExe_FilePathChanged(object sender, EventArgs eventArgs)
        {
            if (!_modifiedByRefresh)
            {
                // Without a PackageInstall the edit is not stored, but the event below is still
                // raised.
                if (PackageInstall != null)
                {
                    // The directory is written to the object and pushed with Update right away,
                    // while the script waits for Save; the button is enabled here without the
                    // empty-path check RefreshRElements makes.
                    PackageInstall.RExeDirectory = fileTextBoxAndButtonRExe.FilePath;
                    PackageInstall.Update();
                    SetButtonREnabled(true);
                    _rExeFilePathChanged = true;
                    AnyChanges = true;
                }
            }
            RaiseRExeFilePathChanged();
        }
        private void filePathTextBoxAndButtonPyExe_FilePathChanged(object sender, EventArgs e)
        {
            if (!_modifiedByRefresh)
            {
                if (PackageInstall != null)
                {
                    PackageInstall.PyExeDirectory = fileTextBoxAndButtonPyExe.FilePath;
                    PackageInstall.Update();
                    SetButtonPyEnabled(true);
                    _pyExeFilePathChanged = true;
                    AnyChanges = true;
                }
            }
            RaisePyExeFilePathChanged();
        }
        /// <summary>
        /// Contains no await, so it completes synchronously with the same result as Save.
        /// </summary>
        internal async System.Threading.Tasks.Task<bool> SaveAsync()
        {
            try
            {
                // Scripts start before PackageInstall.Save, so a ServerException from Save leaves
                // a started script flagged running while AnyChanges stays true; only
                // ServerException is caught, anything else reaches the caller.
                SaveRScript();
                SavePyScript();
                PackageInstall.Save();
                AnyChanges = false;
                return true;
            }
            catch (ServerException serverException)
            {
                InfoBoxWPF.ShowError(serverException);
                return false;
            }
        }
        internal bool Save()
        {
            try
            {
                SaveRScript();
                SavePyScript();
                PackageInstall.Save();
                AnyChanges = false;
                return true;
            }
            catch (ServerException serverException)
            {
                InfoBoxWPF.ShowError(serverException);
                return false;
            }
        }

        private void SaveRScript()
        {
            // Runs only for a user edit, a non-empty directory and no run already going; the run's
            // response is not read here, and the next timer tick picks up progress and locks the
            // controls.
            if (_rExeFilePathChanged && !string.IsNullOrEmpty(PackageInstall.RExeDirectory.UncPath) && !_rScriptRunning)
            {
                InfoBoxWPF.ShowMessage(Messages.RInterpreterExeDirectoryHasChangedRunningPackageInstallationScript.Text);
                PackageInstall.RunPackageInstallRScript("Packages.R");
                _rScriptRunning = true;
            }
        }
        private void SavePyScript()
        {
            if (_pyExeFilePathChanged && !string.IsNullOrEmpty(PackageInstall.PyExeDirectory.UncPath) && !_pyScriptRunning)
            {
                InfoBoxWPF.ShowMessage(Messages.PyExeDirectoryHasChangedRunningPackageInstallationScript.Text);
                PackageInstall.RunPackageInstallPyScript("Packages.py");
                _pyScriptRunning = true;
            }
        }
        /// <summary>
        /// The group headers and picker labels reuse the server connection properties control's
        /// strings.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBoxRInterpreter.Header = Localizable.Controls.ServerConnectionPropertiesControl_fileTextBoxWithButtonControlRExe_Description;
            fileTextBoxAndButtonRExe.FilePathLabelText = Localizable.Controls.ServerConnectionPropertiesControl_fileTextBoxWithButtonControlRExe_FilePathLabelText;
            groupBoxPyExecutable.Header = Localizable.Controls.ServerConnectionPropertiesControl_fileTextBoxWithButtonControlPyExe_Description;
            fileTextBoxAndButtonPyExe.FilePathLabelText = Localizable.Controls.ServerConnectionPropertiesControl_fileTextBoxWithButtonControlPyExe_FilePathLabelText;
        }
        /// <summary>
        /// button1_Click handles the R install button and button2_Click the Python one, as wired in
        /// SubscribeEvents.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (PackageInstall != null)
            {
                // The response decides the state: Terminated with an error string shows it and
                // resets this side, Terminated without one changes nothing, and any other type
                // marks the script running and locks the side until the poll sees it end.
                RunRResponse response = PackageInstall.RunPackageInstallRScript("Packages.R");
                if (response.executionType == ExecutionType.Terminated)
                {
                    if (!string.IsNullOrEmpty(response.ErrorString))
                    {
                        MessageBoxWPF.Show(response.ErrorString, Messages.RScriptPackageInstallationTitle.Text);
                        _rScriptRunning = false; 
                        SetButtonREnabled(true);
                        SetFileTextBoxAndButtonRExeEnabled(true);
                        ProgressBarRValue = 0;
                        LabelR = string.Empty;
                    }
                }
                else
                {
                    _rScriptRunning = true; // Set status to indicate that the internal file with r script is running
                    SetButtonREnabled(false);
                    SetFileTextBoxAndButtonRExeEnabled(false);
                }
            }
            RaiseRButtonClicked();
        }
        private void button2_Click(object sender, EventArgs e)
        {
            if (PackageInstall != null)
            {
                RunPyResponse response = PackageInstall.RunPackageInstallPyScript("Packages.py");
                if (response.executionType == ExecutionType.Terminated)
                {
                    if (!string.IsNullOrEmpty(response.ErrorString))
                    {
                        MessageBoxWPF.Show(response.ErrorString, Messages.PyScriptPackageInstallationTitle.Text);
                        _pyScriptRunning = false;                   
                        SetButtonPyEnabled(true);
                        SetFileTextBoxAndButtonPyExeEnabled(true);
                        ProgressBarPyValue = 0;
                        LabelPy = string.Empty;
                    }
                }
                else
                {
                    _pyScriptRunning = true; // Set status to indicate that the internal file with python script is running
                    SetButtonPyEnabled(false);
                    SetFileTextBoxAndButtonPyExeEnabled(false);
                }
            }
            RaisePyButtonClicked();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Both updates share one try, so an exception in the R update skips the Python update
            // for that tick, and an error that persists is shown again on every tick.
            try
            {
                UpdateRProgress();
                UpdatePyProgress();
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        private string GetErrorMessage(string error)
        {
            // A case-sensitive match on "not writable" swaps in the localized directory-permission
            // message for either script; only the timer poll uses this, not the click handlers.
            if(error.Contains("not writable"))
            {
                return Messages.RScriptDirectoryPermissionDenied.Text;
            }
            return error;
        }
        /// <summary>
        /// Timer call back to update the process
        /// </summary>
        private void UpdateRProgress()
        {
            // Check if the script is running
            if (_rScriptRunning)
            {
                // Save starts a run without locking anything, so the first tick after it does the
                // locking and clears the change flag, which makes this happen once per run.
                if (_rExeFilePathChanged)
                {
                    SetFileTextBoxAndButtonRExeEnabled(false);
                    SetButtonREnabled(false);
                    _rExeFilePathChanged = false;
                }
                // Polled once per second, and only while the script is flagged running.
                RunRResponse response = PackageInstall.GetRScriptProgress("Packages.R");
                // Check if the script has completed
                if (response.executionType == ExecutionType.Terminated)
                {
                    // The script is finished, enable the button and text box
                    if (!string.IsNullOrEmpty(response.ErrorString))
                    {
                        MessageBoxWPF.Show(GetErrorMessage(response.ErrorString), Messages.RScriptPackageInstallationTitle.Text);
                    }
                    // The reset happens whether or not an error string came back, unlike in the
                    // click handler.
                    _rScriptRunning = false; // Status is not running
                    SetButtonREnabled(true);
                    SetFileTextBoxAndButtonRExeEnabled(true);
                    ProgressBarRValue = 0;
                    LabelR = string.Empty;
                }
                else
                {
                    // The script is still running, update the progress bar value
                    ProgressBarRValue = (int) double.Parse(response.OutputString);
                    // OutputString was parsed with the current culture and truncated toward zero,
                    // so with '.' as decimal separator "42.7" gives 42 and the label "42%"; a null
                    // or non-numeric string throws into Timer_Tick's catch, and the label reads
                    // back the bar's Value, which the ProgressBar keeps within its Minimum and
                    // Maximum.
                    LabelR = ProgressBarRValue + "%";
                }
            }
        }
        /// <summary>
        /// Timer call back to update the process
        /// </summary>
        private void UpdatePyProgress()
        {
            // Check if the script is running
            if (_pyScriptRunning)
            {
                // Same once-only lock as in UpdateRProgress, for the Python side.
                if (_pyExeFilePathChanged)
                {
                    SetFileTextBoxAndButtonPyExeEnabled(false);
                    SetButtonPyEnabled(false);
                    _pyExeFilePathChanged = false;
                }
                RunPyResponse response = PackageInstall.GetPyScriptProgress("Packages.py");
                // Check if the script has completed
                if (response.executionType == ExecutionType.Terminated)
                {
                    // The script is finished, enable the button and text box
                    if (!string.IsNullOrEmpty(response.ErrorString))
                    {
                        MessageBoxWPF.Show(GetErrorMessage(response.ErrorString), Messages.PyScriptPackageInstallationTitle.Text);
                    }
                    _pyScriptRunning = false; // Status is not running
                    SetButtonPyEnabled(true);
                    SetFileTextBoxAndButtonPyExeEnabled(true);
                    ProgressBarPyValue = 0;
                    LabelPy = string.Empty;
                }
                else
                {
                    // The script is still running, update the progress bar value
                    ProgressBarPyValue = (int) double.Parse(response.OutputString);
                    // Same parsing and read-back as the R label.
                    LabelPy = ProgressBarPyValue + "%";
                }
            }
        }
        #endregion
    }
}
