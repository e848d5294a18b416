/*
 * Edits one scheduled job in place. Setting ScheduleItem runs RefreshView, which copies the job's
 * fields into the widgets while _Refreshing is true. The handlers wired in Loaded write each user
 * change straight back into the job and skip any change made while _Refreshing is set. The job
 * runs either a file or a server deployment. The chosen source decides which panel shows, whether
 * an archive's start items fill the start-item combo, and whether deployments load asynchronously
 * from the server. AssignScheduleToControl picks the real-time or the frequency schedule editor
 * from IsRealTimeMode and raises ScheduledItemPathModified after path, start-item and deployment
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer.Server;
using Selmerel.Versioning;
using Action = System.Action;

namespace Selmerel.WindowsControls.ScheduleUI;

public partial class ScheduleControlWithFilePathWPF : BaseUserControlWPF
{
    /// <summary>
    /// Maps each entry shown in the start-item combo to the item's path inside the archive.
    /// FillStartItems or LoadProjectItems rebuilds it, and UpdateSelection looks up the selected
    /// entry here. It stays null until one of them runs, and SelectStartItem returns early while it
    /// is null.
    /// </summary>
    Dictionary<string, string> _ArchiveStartItemMap;
    bool _IsRealTimeMode;
    /// <summary>
    /// True while code rather than the user is writing to the controls. Handlers that check it then
    /// leave the job untouched, so values being displayed are not copied back into it.
    /// </summary>
    public bool _Refreshing;
    /// <summary>
    /// The job under edit. Handlers change its properties directly, so edits take effect on this
    /// object as they happen.
    /// </summary>
    ScheduledJob _ScheduleItem;
    public ProjectItemList ProjectItemList;
    /// <summary>
    /// Whichever of the two schedule editors is active. It starts as the real-time editor, and
    /// CreateScheduleControlBasedOnFlowType reassigns it on every AssignScheduleToControl.
    /// </summary>
    BaseScheduleControlWPF scheduleControl;
    /// <summary>
    /// Set when the start-item selection changes while the drop-down is open. The job is then
    /// updated once, when the drop-down closes, rather than once for each item passed over.
    /// </summary>
    bool selectionChanged;
    ClusterInfo _ClusterInfo;

    /// <summary>
    /// Milliseconds in one minute. It converts the minute count in numericUpDown into the job's
    /// execution limit.
    /// </summary>
    const int SchedulerIntervalInMilliseconds = 60_000;

    public ScheduleControlWithFilePathWPF()
    {
        InitializeComponent();
        // InitializeFileTextBoxControl sets FileContext to null. SetFileLocationProperties, called
        // further down, replaces it, so these two calls must keep this order.
        InitializeFileTextBoxControl();
        if (DesignMode)
        {
            return;
        }

        scheduleControl = scheduleControlRealTime1;
        SetFileLocationProperties();
        // Handlers are wired on Loaded and removed on Unloaded, not here, so a control that is
        // unloaded and loaded again gets them back.
        Loaded   += ScheduleControlWithFilePathWPF_Loaded;
        Unloaded += ScheduleControlWithFilePathWPF_Unloaded;
        AdjustFrequencyTableUi();
        HideControls();
        UpdateLastRunTimeVisibility();

        if (!DesignMode)
        {
            // The pushdown option can be ticked only when the current license package includes the
            // "Pushdown" item.
            checkBoxPushdown.IsEnabled = JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("Pushdown");
        }
    }

    private void UpdateLastRunTimeVisibility()
    {
        if (DesignMode)
        {
            labelLastRunTime.Visibility = Visibility.Collapsed;
            panelLastRunTime.Visibility = Visibility.Collapsed;
            return;
        }

        // The null-conditional chain treats a missing client, license manager or package as not QA
        // or experimental. The last-run row then shows only in debug builds.
        var isInternalOrExperimental = JaldaLinContext.IsDebug || (JaldaLinContext.Client?.LicenseManager?.CurrentPackage?.IsQaOrExperimental ?? false);
        labelLastRunTime.Visibility = isInternalOrExperimental ? Visibility.Visible : Visibility.Collapsed;
        panelLastRunTime.Visibility = isInternalOrExperimental ? Visibility.Visible : Visibility.Collapsed;
    }

    private void HideControls()
    {
        // In cloud deployments the server options are hidden, and the options stack panel moves
        // into column 0 to take their place.
        if (JaldaLinContext.IsCloudDeployment)
        {
            serverOptionControl.Visibility                      = Visibility.Collapsed;
            Grid.SetColumn(optionsStackPanel, 0);
            labelServerOptions.Visibility                       = Visibility.Collapsed;
            optionsStackPanel.Margin                            = new Thickness(0, 5, 0, 0);
        }
    }

    private void ScheduleControlWithFilePathWPF_Loaded(object sender, System.Windows.RoutedEventArgs e)
    {
        InitializeEvents();
        UpdateLastRunTimeVisibility();
    }

    /// <summary>
    /// Removes exactly the handlers that InitializeEvents adds. Any handler added there needs its
    /// matching removal here.
    /// </summary>
    private void ScheduleControlWithFilePathWPF_Unloaded(object sender, System.Windows.RoutedEventArgs e)
    {
        scheduleControl.InstanceChanged             -= scheduleControl_InstanceChanged;
        checkBoxPushdown.Checked                -= CheckBoxPushdown_CheckedChanged;
        checkBoxPushdown.Unchecked              -= CheckBoxPushdown_CheckedChanged;
        textBoxName.TextChanged                 -= TextBoxName_TextChanged;
        checkBoxIsActive.Checked                -= CheckBoxIsActive_CheckedChanged;
        checkBoxIsActive.Unchecked              -= CheckBoxIsActive_CheckedChanged;
        radioButtonFile.Checked                 -= RadioButtonFile_CheckedChanged;
        radioButtonFile.Unchecked               -= RadioButtonFile_CheckedChanged;
        radioButtonDeployment.Checked           -= RadioButtonDeployment_CheckedChanged;
        radioButtonDeployment.Unchecked         -= RadioButtonDeployment_CheckedChanged;
        deploymentSelectionControl1.OnDeploymentSelected -= DeploymentSelectionControl1_OnDeploymentSelected;
        comboBoxStartItem.SelectionChanged      -= comboBoxStartItem_SelectedIndexChanged;
        comboBoxStartItem.DropDownClosed        -= comboBoxStartItem_DropDownClosed;
        checkBoxRunOnSameServer.Checked         -= CheckBoxRunOnSameServer_CheckedChanged;
        checkBoxRunOnSameServer.Unchecked       -= CheckBoxRunOnSameServer_CheckedChanged;
        checkBoxSkipIfRunning.Checked           -= checkBoxSkipIfRunning_CheckedChanged;
        checkBoxSkipIfRunning.Unchecked         -= checkBoxSkipIfRunning_CheckedChanged;
        comboBoxRunOn.SelectionChanged          -= ComboBoxServers_SelectedIndexChanged;
        numericUpDown.ValueChanged              -= NumericUpDown_ValueChanged;
        numericUpDownCheckbox.Checked           -= NumericUpDownCheckbox_CheckedChanged;
        numericUpDownCheckbox.Unchecked         -= NumericUpDownCheckbox_CheckedChanged;
        checkBoxPushdown.IsVisibleChanged       -= CheckBoxPushdown_VisibleChanged;
        datePickerLastRunDate.SelectedDateChanged -= DatePickerLastRunDate_SelectedDateChanged;
        timeEditBoxLastRunTime.ValueChanged      -= TimeEditBoxLastRunTime_ValueChanged;
    }

    private void AdjustFrequencyTableUi()
    {
        scheduleControlWithFrequency.AdjustComboBox();
    }

    private void InitializeEvents()
    {
        // Subscribes to whichever editor scheduleControl refers to at load time.
        // CreateScheduleControlBasedOnFlowType also subscribes to the editor it picks.
        scheduleControl.InstanceChanged               += scheduleControl_InstanceChanged;
        checkBoxPushdown.Checked                  += CheckBoxPushdown_CheckedChanged;
        checkBoxPushdown.Unchecked                += CheckBoxPushdown_CheckedChanged;
        textBoxName.TextChanged                   += TextBoxName_TextChanged;
        checkBoxIsActive.Checked                  += CheckBoxIsActive_CheckedChanged;
        checkBoxIsActive.Unchecked                += CheckBoxIsActive_CheckedChanged;
        radioButtonFile.Checked                   += RadioButtonFile_CheckedChanged;
        radioButtonFile.Unchecked                 += RadioButtonFile_CheckedChanged;
        radioButtonDeployment.Checked             += RadioButtonDeployment_CheckedChanged;
        radioButtonDeployment.Unchecked           += RadioButtonDeployment_CheckedChanged;
        deploymentSelectionControl1.OnDeploymentSelected += DeploymentSelectionControl1_OnDeploymentSelected;
        comboBoxStartItem.SelectionChanged        += comboBoxStartItem_SelectedIndexChanged;
        comboBoxStartItem.DropDownClosed          += comboBoxStartItem_DropDownClosed;
        checkBoxRunOnSameServer.Checked           += CheckBoxRunOnSameServer_CheckedChanged;
        checkBoxRunOnSameServer.Unchecked         += CheckBoxRunOnSameServer_CheckedChanged;
        checkBoxSkipIfRunning.Checked             += checkBoxSkipIfRunning_CheckedChanged;
        checkBoxSkipIfRunning.Unchecked           += checkBoxSkipIfRunning_CheckedChanged;
        comboBoxRunOn.SelectionChanged            += ComboBoxServers_SelectedIndexChanged;
        numericUpDown.ValueChanged                += NumericUpDown_ValueChanged;
        numericUpDownCheckbox.Checked             += NumericUpDownCheckbox_CheckedChanged;
        numericUpDownCheckbox.Unchecked           += NumericUpDownCheckbox_CheckedChanged;
        checkBoxPushdown.IsVisibleChanged         += CheckBoxPushdown_VisibleChanged;
        datePickerLastRunDate.SelectedDateChanged += DatePickerLastRunDate_SelectedDateChanged;
        timeEditBoxLastRunTime.ValueChanged       += TimeEditBoxLastRunTime_ValueChanged;
    }

    void CheckBoxPushdown_VisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
    {
        // With the pushdown box shown, the server options panel is 150 tall. Without it, the panel
        // is 98 tall.
        if (checkBoxPushdown.IsVisible)
        {
            ChangeServerOptionsPanelHeight(150);
            ChangeNumericValuePanelLocation(new System.Drawing.Point(400, 100));
        }
        else
        {
            ChangeServerOptionsPanelHeight(98);
            ChangeNumericValuePanelLocation(new System.Drawing.Point(400, 65));
        }
    }

    private void ChangeNumericValuePanelLocation(System.Drawing.Point point)
    {
    }

    private void ChangeServerOptionsPanelHeight(int height)
    {
        serverOptionspanel.Height = height;
    }

    /// <summary>
    /// Unlike most handlers here, this one does not check _Refreshing. When RefreshView sets the
    /// checkbox, it also enables or disables numericUpDown and writes the same flag back into the
    /// job.
    /// </summary>
    private void NumericUpDownCheckbox_CheckedChanged(object sender, EventArgs e)
    {
        numericUpDown.IsEnabled                = numericUpDownCheckbox.IsChecked == true;
        _ScheduleItem.JobOptions.MaxJobExecutionLimitActive = numericUpDownCheckbox.IsChecked == true;
    }

    private void ComboBoxServers_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_Refreshing || _ScheduleItem == null)
        {
            return;
        }

        // Both an empty selection and "Any Server" reach here as "Any Server", because _ServerName
        // maps an empty selection to that text. Either case stores null, so the job is not tied to
        // one server.
        if (_ServerName is not null && _ServerName != "Any Server")
        {
            _ScheduleItem.ServerName = _ServerName;
        }
        else
        {
            _ScheduleItem.ServerName = null;
        }
    }

    private void NumericUpDown_ValueChanged(object sender, EventArgs e)
    {
        // An empty numeric box leaves the previously stored limit unchanged.
        if (_Refreshing || !numericUpDown.Value.HasValue || _ScheduleItem == null)
        {
            return;
        }

        // numeric value is in minutes
        _ScheduleItem.JobOptions.MaxJobExecutionLimit =
            Convert.ToInt64(Math.Floor(numericUpDown.Value.Value)) * SchedulerIntervalInMilliseconds;
    }

    [System.ComponentModel.Browsable(false)]
    [System.ComponentModel.DesignerSerializationVisibility
        (System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    public ScheduledJob ScheduleItem
    {
        get => _ScheduleItem;
        // Every assignment redraws the whole control. Assigning null disables the control and
        // resets the editors, as RefreshView's else branch shows.
        set
        {
            _ScheduleItem = value;
            RefreshView();
        }
    }

    public ClusterInfo ClusterInfo
    {
        get => _ClusterInfo;
        set
        {
            // The server list is reloaded on every assignment, except in cloud deployments, where
            // the server options are hidden.
            _ClusterInfo = value;
            if(!JaldaLinContext.IsCloudDeployment)
                FillServerCombo();
        }
    }

    private void FillServerCombo()
    {
        if (Server == null)
            return;

        try
        {
            // If GetServerHealthInfos throws a ServerException, the error is shown and the combo
            // keeps whatever was added before the failure.
            comboBoxRunOn.Items.Clear();
            PopulateServerComboBox();
        }
        catch (ServerException e)
        {
            InfoBoxWPF.ShowError(e);
        }
    }

    private void PopulateServerComboBox()
    {
        // "Any Server" is always the first entry. After it come the names of the servers whose
        // status is Running, in the order the server reports them.
        comboBoxRunOn.Items.Add("Any Server");
        Server.GetServerHealthInfos()
            .Where(server => server.Status == ServerStatus.Running)
            .ForEach(server => { comboBoxRunOn.Items.Add(server.ServerName); });
    }

    public bool IsRealTimeMode
    {
        get => _IsRealTimeMode;
        set
        {
            _IsRealTimeMode = value;
            ConfigureControls();
        }
    }

    public bool IsDeploymentEnabled => radioButtonDeployment.IsChecked == true;

    private ComboBox comboBoxRunOn => serverOptionControl.comboBoxRunOn;

    private CheckBox checkBoxRunOnSameServer => serverOptionControl.checkBoxRunOnSameServer;

    /// <summary>
    /// True when nothing is selected or "Any Server" is selected. _ServerName then returns "Any
    /// Server".
    /// </summary>
    private bool _NoServerSelected => comboBoxRunOn.SelectedItem == null || comboBoxRunOn.SelectedItem.ToString() == "Any Server";

    private string _ServerName => !_NoServerSelected ? comboBoxRunOn.SelectedItem.ToString() : "Any Server";

    private void CheckBoxRunOnSameServer_CheckedChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        // There is no null check on the job here, because it relies on _Refreshing and on the
        // control being disabled while no job is set.
        _ScheduleItem.RunAllJobsOnSameServer = checkBoxRunOnSameServer.IsChecked == true;
    }

    private void comboBoxStartItem_DropDownClosed(object sender, EventArgs e)
    {
        if (!selectionChanged)
        {
            return;
        }
        UpdateSelection();
    }

    private void comboBoxStartItem_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
        {
            return;
        }

        // While the drop-down is open the change is only noted. comboBoxStartItem_DropDownClosed
        // applies it once the user settles on an item.
        if (comboBoxStartItem.IsDropDownOpen)
        {
            selectionChanged = true;
            return;
        }

        UpdateSelection();
    }

    private void UpdateSelection()
    {
        // The combo's items are the map's keys, so any selected entry has a value. A cleared
        // selection sets the start item to null.
        _ScheduleItem.ArchiveStartItem = comboBoxStartItem.SelectedItem == null
            ? null
            : _ArchiveStartItemMap[comboBoxStartItem.SelectedItem.ToString()];
        // The editor is rebuilt after the start item changes, because pushdown visibility depends
        // on the start item's file type.
        AssignScheduleToControl();
        ScheduledItemPathModified?.Invoke(this, new EventArgs());
        selectionChanged = false;
    }

    private void CheckBoxIsActive_CheckedChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        _ScheduleItem.IsActive = checkBoxIsActive.IsChecked == true;
    }

    private void TextBoxName_TextChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        _ScheduleItem.Name = textBoxName.Text;
    }

    /// <summary>
    /// Fires on both Checked and Unchecked. The reset runs only when the file radio is the checked
    /// one, which means the user has left the deployment source.
    /// </summary>
    private void RadioButtonDeployment_CheckedChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        if (radioButtonFile.IsChecked == true)
        {
            // Switching to a file source empties the path, sets the deployment id to 0 and sets
            // the start item to an empty string, so nothing from the deployment carries over.
            this.ScheduleItem.FilePathResolved = new FilePath("");
            this.ScheduleItem.DeploymentId = 0;
            _ScheduleItem.ArchiveStartItem = "";
            ScheduledItemPathModified?.Invoke(this, new EventArgs());
        }
        UpdateFileTypeSelection();
    }

    private void RadioButtonFile_CheckedChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        // The mirror case: the path work runs when the user has left the file source. A switch
        // raises both radio handlers, so UpdateFileTypeSelection can run twice.
        if (radioButtonDeployment.IsChecked == true)
        {
            AssignScheduleToControl();

            if (deploymentSelectionControl1.CurrentDeployment is not null)
            {
                // The job's path is taken from the deployment selected at that moment. If no
                // deployment is selected, the previous path is kept.
                ScheduleItem.FilePathResolved = new FilePath(deploymentSelectionControl1.CurrentDeployment.ClusterArchiveFilePath);
            }

            ScheduledItemPathModified?.Invoke(this, new EventArgs());
        }

        UpdateFileTypeSelection();
    }

    /// <summary>
    /// RefreshView calls this directly, because the radio handlers return early while _Refreshing
    /// is set.
    /// </summary>
    private void UpdateFileTypeSelection()
    {
        this._ScheduleItem.IsFile = radioButtonFile.IsChecked == true;
        if (radioButtonFile.IsChecked == true)
        {
            panelFile.Visibility = System.Windows.Visibility.Visible;
            PanelDeployment.Visibility = System.Windows.Visibility.Hidden;

            fileTextBoxFileLocation.FilePath = _ScheduleItem.FilePathResolved;
            // With a file source, start items are filled only if the path is a Selmerel archive.
            // FillStartItems hides the row otherwise.
            FillStartItems();
        }
        else if (radioButtonDeployment.IsChecked == true)
        {
            panelFile.Visibility = System.Windows.Visibility.Hidden;
            labelStartItem.Visibility = comboBoxStartItem.Visibility = System.Windows.Visibility.Hidden;
            PanelDeployment.Visibility = System.Windows.Visibility.Visible;
            
            // Deployments load without blocking. The continuation runs only when the task faults,
            // and it runs on the current synchronization context so the error box is shown on the
            // UI thread.
            AsyncHelpers.Start(FillServerDeploymentDetails)
                .ContinueWith(t =>
                {
                    if (t.Exception is not null)
                    {
                        InfoBoxWPF.ShowError(t.Exception);
                    }
                }, System.Threading.CancellationToken.None,
                   System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted,
                   System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }
        else
        {
            // With neither radio checked, both source panels stay hidden.
            panelFile.Visibility = System.Windows.Visibility.Hidden;
            PanelDeployment.Visibility = System.Windows.Visibility.Hidden;
        }
    }

    private void DeploymentSelectionControl1_OnDeploymentSelected(long id)
    {
        if (_Refreshing)
            return;

        // Stores the chosen deployment's id, then rebuilds the schedule editor for the job.
        _ScheduleItem.DeploymentId = id;
        AssignScheduleToControl();

        ScheduledItemPathModified?.Invoke(this, new EventArgs());
    }

    private void CheckBoxPushdown_CheckedChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        _ScheduleItem.JobOptions.UsePushdownOptimization = checkBoxPushdown.IsChecked == true;
    }

    private void checkBoxSkipIfRunning_CheckedChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        _ScheduleItem.SkipIfRunning = checkBoxSkipIfRunning.IsChecked == true;
    }

    protected override void RefreshView()
    {
        // Every control write below happens with _Refreshing set, so the change handlers do not
        // write the displayed values back into the job.
        _Refreshing = true;

        if (_ScheduleItem != null)
        {
            labelCacheOrNot.Content                         = _ScheduleItem.IsVirtualModelCacheJob ? Selmerel.Localization.Localizable.Strings.VirtualEntityCacheSchedule : Selmerel.Localization.Localizable.Strings.UserJob;
            checkBoxIsActive.IsChecked                      = _ScheduleItem.IsActive;
            checkBoxRunOnSameServer.IsChecked               = _ScheduleItem.RunAllJobsOnSameServer;

            textBoxName.Text                                = _ScheduleItem.Name;
            fileTextBoxFileLocation.FilePath                = _ScheduleItem.FilePathResolved;

            if (_ScheduleItem.IsFile)
            {
                radioButtonFile.IsChecked = true;
            }
            else
            {
                radioButtonDeployment.IsChecked = true;
            }

            // The stored limit is in milliseconds. For example, 150,000 ms gives 2.5, which is
            // floored to 2 minutes. A limit of 0 shows as 0.
            double maxLimit = _ScheduleItem.JobOptions.MaxJobExecutionLimit / 60000.00;
            numericUpDown.Value = _ScheduleItem.JobOptions.MaxJobExecutionLimit != 0
                        ? (long)Math.Floor(maxLimit)
                        : 0;
            numericUpDownCheckbox.IsChecked                 = _ScheduleItem.JobOptions.MaxJobExecutionLimitActive;

            UpdateFileTypeSelection();
            // When the job has no server name, the combo text stays empty. The second assignment
            // then selects "Any Server", which matches what ComboBoxServers_SelectedIndexChanged
            // stores as null.
            comboBoxRunOn.SelectedItem                      = _ScheduleItem.ServerName;
            if (string.IsNullOrEmpty(comboBoxRunOn.Text))
            {
                comboBoxRunOn.SelectedItem                  = _ScheduleItem.ServerName ?? "Any Server";
            }

            // Update visibility when schedule item is loaded
            UpdateLastRunTimeVisibility();
            
            // Initialize last run time controls
            if (_ScheduleItem.Started == DateTimeOffset.MinValue)
            {
                datePickerLastRunDate.SelectedDate      = null;
                timeEditBoxLastRunTime.Value            = null;
            }
            else
            {
                // Shown in local time. The date goes to the date picker and the full local
                // date-time goes to the time box.
                var localStarted                        = _ScheduleItem.Started.ToLocalTime();
                datePickerLastRunDate.SelectedDate      = localStarted.Date;
                timeEditBoxLastRunTime.Value            = localStarted.DateTime;
            }

            AssignScheduleToControl();
        }
        else
        {
            // With no job, the control is disabled and shows an empty path and a new
            // DailySchedule. AssignScheduleToControl enables it again once a job is assigned.
            IsEnabled                                       = false;
            fileTextBoxFileLocation.FilePath                = new FilePath();
            scheduleControl.Schedule                        = new DailySchedule();
            datePickerLastRunDate.SelectedDate              = null;
            timeEditBoxLastRunTime.Value                    = null;
        }

        _Refreshing = false;
    }

    private async Task FillServerDeploymentDetails()
    {
        // AsyncHelpers.Start may run this method off the UI thread. In that case Dispatcher.Invoke
        // runs it again on the UI thread and awaits the task that call returns.
        if (!Dispatcher.CheckAccess())
        {
            await Dispatcher.Invoke(FillServerDeploymentDetails);
            return;
        }
        
        if (Server == null)
            throw new ServerException(Selmerel.Localization.Localizable.Messages.ThereAreNoActiveServersAvailableForThisCluster_PleaseMakeSureThatAtLeastOneActiveServerIsAvailableAndTryAgain.Text);

        deploymentSelectionControl1.SetDeploymentLoadingIndicator();

        var deployments = new List<Deployment>();

        try
        {
            // If loading throws a CPException, the error is shown and an empty list is handed to
            // the selection control. Deployments that do load are sorted by name.
            var deploymentsFromServer = await ServerAsync.LoadNonAPIDeploymentsAsync();
            deployments = deploymentsFromServer.OrderBy(deployment => deployment.Name).ToList();
        }
        catch (CPException e)
        {
            InfoBoxWPF.ShowError(e);
        }

        AssignDeploymentsAndSchedule(deployments?.ToArray());
    }

    private delegate void AssignDeploymentsAndScheduleDelegate(Deployment[] deployments);

    private void AssignDeploymentsAndSchedule(Deployment[] deployments)
    {
        // The deployment list is set before the job is handed to the selection control.
        deploymentSelectionControl1.Deployments = deployments;
        deploymentSelectionControl1.ScheduleItem = _ScheduleItem;
    }

    public void SelectStartItem()
    {
        if (_ArchiveStartItemMap == null)
        {
            return;
        }

        // Selects the first entry whose path equals the job's start item. If no entry matches, the
        // current selection is left as it is.
        if (_ArchiveStartItemMap.ContainsValue(_ScheduleItem.ArchiveStartItem))
        {
            foreach (var item in _ArchiveStartItemMap)
            {
                if (item.Value != _ScheduleItem.ArchiveStartItem)
                {
                    continue;
                }

                comboBoxStartItem.SelectedItem = item.Key;
                return;
            }
        }
    }

    /// <summary>
    /// The file type is read from the display key, not from the stored path. For a key made from an
    /// item's path, this is the path's type.
    /// </summary>
    public Dictionary<string, string> GetDisplayItemList(params FileType[] fileTypes) =>
        _ArchiveStartItemMap
            .Where(item => fileTypes.Contains(item.Key.GetFileType()))
            .ToDictionary(item => item.Key, item => item.Value);


    public void LoadProjectItems(LorlaviaArchiveProject archiveProject)
    {
        // The folder tree is flattened first. GetProjectItemList appends to ProjectItemList, so it
        // must be a new list on each load.
        ProjectItemList itemList = archiveProject.ArchiveProject.TopFolder.Members;
        ProjectItemList = new ProjectItemList();
        GetProjectItemList(itemList);

        var displayName = string.Empty;
        _ArchiveStartItemMap = new Dictionary<string, string>();
        for (var i = 0; i < ProjectItemList.Count; i++)
        {
            displayName = archiveProject.ArchiveProject.GetPath(ProjectItemList[i]);
            // Keys are item names. When an item in another folder already uses the name, the
            // item's path is used as its key instead.
            var key = _ArchiveStartItemMap.ContainsKey(ProjectItemList[i].Name) ? displayName : ProjectItemList[i].Name;
            // The indexer assignment means that if a path key is already taken, the later item
            // replaces the earlier one rather than throwing.
            _ArchiveStartItemMap[key] = displayName;
        }
    }

    /// <summary>
    /// Walks the folders depth first. Folders themselves are never added, only the items inside
    /// them, in the order they are found.
    /// </summary>
    public void GetProjectItemList(ProjectItemList projectItemList)
    {
        for (var i = 0; i < projectItemList.Count; i++)
        {
            if (projectItemList[i] is ProjectItemFolder)
            {
                GetProjectItemList(((ProjectItemFolder)projectItemList[i]).Members);
                continue;
            }

            ProjectItemList.Add(projectItemList[i]);
        }
    }

    /// <summary>
    /// This handler is async void, so any exception must be caught here to be shown. Nothing
    /// changes when no job is set or the file does not exist.
    /// </summary>
    private async void fileTextBoxWithButton_FilePathChanged(object sender, EventArgs e)
    {
        try
        {
            if (this.ScheduleItem != null && await FilePath.FileExistsAsync(fileTextBoxFileLocation.FilePath.UncPath))
            {
                this.ScheduleItem.FilePathResolved = fileTextBoxFileLocation.FilePath;
                // A new file invalidates the previous start item.
                _ScheduleItem.ArchiveStartItem = null;

                if (this.ScheduleItem.FilePathResolved.UncPath.GetFileType() != FileType.SelmerelArchive)
                {
                    labelStartItem.Visibility = comboBoxStartItem.Visibility = System.Windows.Visibility.Hidden;
                }

                // For an archive, the editor is not rebuilt and the event is not raised here. That
                // waits until a start item is chosen through UpdateSelection.
                if (this.ScheduleItem.FilePathResolved.UncPath.GetFileType() == FileType.SelmerelArchive)
                {
                    FillStartItems();
                    return;
                }

                AssignScheduleToControl();
                ScheduledItemPathModified?.Invoke(this, new EventArgs());
            }
        }
        catch (Exception exception)
        {
            InfoBoxWPF.ShowError(exception);
        }
    }

    public event EventHandler ScheduledItemPathModified;

    void scheduleControl_InstanceChanged(object sender, EventArgs e)
    {
        if (this.ScheduleItem != null)
        {
            // Copies the editor's current schedule into the job. The skip-if-running option is
            // then disabled for continuous schedules, which have no separate runs to skip.
            this.ScheduleItem.Schedule = scheduleControl.Schedule;
        }

        checkBoxSkipIfRunning.IsEnabled = !(_ScheduleItem?.Schedule is RunContinuouslySchedule);
    }

    /// <summary>
    /// Requires a non-null ScheduleItem, because the editor choice reads its schedule, path and
    /// start item.
    /// </summary>
    void AssignScheduleToControl()
    {
        CreateScheduleControlBasedOnFlowType();
        scheduleControl.Schedule = ScheduleItem.Schedule;
        IsEnabled = true;
    }

    private void CreateScheduleControlBasedOnFlowType()
    {
        if (IsRealTimeMode)
        {
            scheduleControl = scheduleControlRealTime1;
            scheduleControl.Visibility = System.Windows.Visibility.Visible;
            // In real-time mode, a job whose schedule is not real-time has it replaced with a new
            // RealTimeJobScheduleRest. The previous schedule is lost.
            if (this.ScheduleItem.Schedule is not RealTimeScheduleBase)
                this.ScheduleItem.Schedule = new RealTimeJobScheduleRest();

            scheduleControlWithFrequency.Visibility = System.Windows.Visibility.Hidden;
        }
        else
        {
            scheduleControl = scheduleControlWithFrequency;
            scheduleControl.Visibility = System.Windows.Visibility.Visible;
            scheduleControlRealTime1.Visibility = System.Windows.Visibility.Hidden;
            SetObjectType();
        }

        scheduleControl.InstanceChanged += scheduleControl_InstanceChanged;

        // The pushdown option is offered when either the job's file or its start item is a
        // transfer. Otherwise it is hidden and the job's stored flag is left as it is.
        if (_ScheduleItem.FilePathResolved.UncPath.GetFileType() == FileType.Transfer ||
            _ScheduleItem.ArchiveStartItem.GetFileType() == FileType.Transfer)
        {
            checkBoxPushdown.Visibility = System.Windows.Visibility.Visible;
            checkBoxPushdown.IsChecked = _ScheduleItem.JobOptions.UsePushdownOptimization;
        }
        else
        {
            checkBoxPushdown.Visibility = System.Windows.Visibility.Hidden;
        }

        checkBoxSkipIfRunning.IsEnabled = !(_ScheduleItem.Schedule is RunContinuouslySchedule);
        checkBoxSkipIfRunning.IsChecked = _ScheduleItem.SkipIfRunning;
    }

    void SetObjectType()
    {
        // The frequency editor is switched into transfer mode for Zip files. This applies only
        // when the path is non-empty and the file exists; otherwise its previous mode is kept.
        if (!string.IsNullOrEmpty(this.ScheduleItem.FilePathResolved.UncPath) &&
            this.ScheduleItem.FilePathResolved.FileExists())
        {
            ((ScheduleControlWithFrequencyWPF)scheduleControl).IsShowingTransfer =
                this.ScheduleItem.FilePathResolved.UncPath.GetFileType() == FileType.Zip;
        }
    }

    private void DatePickerLastRunDate_SelectedDateChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
        if (_Refreshing || _ScheduleItem == null)
            return;

        if (datePickerLastRunDate.SelectedDate.HasValue)
        {
            // Picking a date with no time set fills in midnight of that date. Setting the time
            // raises its own handler, so UpdateLastRunTime can run twice with the same result.
            if (!timeEditBoxLastRunTime.Value.HasValue)
            {
                var defaultTime                         = datePickerLastRunDate.SelectedDate.Value;
                timeEditBoxLastRunTime.Value            = defaultTime.Date;
            }
        }

        UpdateLastRunTime();
    }

    private void TimeEditBoxLastRunTime_ValueChanged(object sender, EventArgs e)
    {
        if (_Refreshing || _ScheduleItem == null)
            return;

        UpdateLastRunTime();
    }

    /// <summary>
    /// Both the date and time handlers feed into this method, and either one alone is not enough to
    /// set the start time.
    /// </summary>
    private void UpdateLastRunTime()
    {
        if (_Refreshing || _ScheduleItem == null)
            return;

        if (datePickerLastRunDate.SelectedDate.HasValue && timeEditBoxLastRunTime.Value.HasValue)
        {
            try
            {
                var date                        = datePickerLastRunDate.SelectedDate.Value;
                var time                        = timeEditBoxLastRunTime.Value.Value;

                // The time box supplies only its time of day. For example, date D with time 14:30
                // becomes D 14:30 local.
                var localDateTime               = date.Date + time.TimeOfDay;
                // The offset is taken for that moment, so a date in a daylight-saving period gets
                // that period's offset rather than today's.
                var localOffset                 = TimeZoneInfo.Local.GetUtcOffset(localDateTime);
                var localDateTimeOffset         = new DateTimeOffset(localDateTime, localOffset);

                _ScheduleItem.Started           = localDateTimeOffset;
            }
            catch (Exception)
            {
            }
        }
        else
        {
            // Clear last run time if either date or time is not set
            _ScheduleItem.Started               = DateTimeOffset.MinValue;
        }
    }

    private void ButtonClearLastRunTime_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        if (_Refreshing || _ScheduleItem == null)
            return;

        // Set so that emptying the pickers does not reach UpdateLastRunTime. Started is cleared
        // directly instead.
        _Refreshing                             = true;

        _ScheduleItem.Started                   = DateTimeOffset.MinValue;
        datePickerLastRunDate.SelectedDate      = null;
        timeEditBoxLastRunTime.Value            = null;

        _Refreshing                             = false;
    }

    /// <summary>
    /// The browse box reads from the global file context.
    /// </summary>
    void SetFileLocationProperties()
    {
        // This runs after InitializeFileTextBoxControl, so it replaces the null FileContext set
        // there.
        fileTextBoxFileLocation.FileContext = new GlobalFileContext();
    }

    /// <summary>
    /// The file types are narrowed only when real-time mode is turned on, to those a real-time
    /// schedule runs. Turning it off does not restore the wider list.
    /// </summary>
    void ConfigureControls()
    {
        if (IsRealTimeMode)
            fileTextBoxFileLocation.FileTypes = new RealTimeJobScheduleRest().AllowedFileTypes;
    }

    /// <summary>
    /// Only an archive carries start items: its items of the file types the job's schedule allows.
    /// For any other file the start item row stays hidden and empty.
    /// </summary>
    void FillStartItems()
    {
        try
        {
            // The row is hidden and emptied first, so an early return or a CPException leaves it
            // hidden and empty. _ArchiveStartItemMap keeps its previous contents until an archive
            // is read.
            labelStartItem.Visibility = comboBoxStartItem.Visibility = Visibility.Hidden;
            comboBoxStartItem.Items.Clear();

            var filePath = _ScheduleItem.FilePathResolved?.UncPath;
            if (string.IsNullOrEmpty(filePath) || filePath.GetFileType() != FileType.SelmerelArchive)
                return;

            using (var archive = LorlaviaArchive.Create(filePath))
            {
                // Only items of the types the job's schedule allows are listed. With no schedule,
                // the list of allowed types is empty.
                _ArchiveStartItemMap = archive.GetDisplayItemList(_ScheduleItem.Schedule?.AllowedFileTypes ?? Array.Empty<FileType>());
                // Keys are added sorted alphabetically.
                foreach (var item in _ArchiveStartItemMap.Keys.OrderBy(key => key))
                {
                    comboBoxStartItem.Items.Add(item);
                }
                archive.Close();
            }

            labelStartItem.Visibility = comboBoxStartItem.Visibility = Visibility.Visible;
            // Restores the job's saved start item when one of the listed items matches it.
            SelectStartItem();
        }
        catch (CPException ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }

    void InitializeFileTextBoxControl()
    {
        fileTextBoxFileLocation.AllowFileEdit = true;
        fileTextBoxFileLocation.AllowSkinning = true;
        fileTextBoxFileLocation.ApplyControlFormatting = false;
        fileTextBoxFileLocation.Description = "File Location";
        fileTextBoxFileLocation.FileContextProvider = null;
        fileTextBoxFileLocation.DirectoryDefaultTag = "GeneralDirectory";
        fileTextBoxFileLocation.FileContext = null;
        fileTextBoxFileLocation.FilePathLabelText = "File Path:";
        // Only schedulable jobs can be picked at first. ConfigureControls narrows the list further
        // in real-time mode.
        fileTextBoxFileLocation.FileTypes = new FileType[]
        {
            FileType.SchedulableJob
        };
        fileTextBoxFileLocation.FileUsage = FileUsage.Read;
        fileTextBoxFileLocation.IsDirectory = false;
        fileTextBoxFileLocation.Name = "fileTextBoxFileLocation";
        fileTextBoxFileLocation.SuspendFocusBasedNotification = false;
        fileTextBoxFileLocation.TabIndex = 2;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        fileTextBoxFileLocation.DirectoryDefaultTag = Selmerel.Localization.Localizable.Controls.ScheduleControlWithFilePath_fileTextBoxWithButton_DirectoryDefaultTag;
        labelName.Content = Selmerel.Localization.Localizable.Controls.ScheduleControlWithFilePath_labelName_Text;
        labelScheduleType.Content = Selmerel.Localization.Localizable.Controls.ScheduleControlWithFilePath_labelScheduleType_Text;
        labelServerOptions.Content = Selmerel.Localization.Localizable.Controls.ScheduleControlWithFilePath_labelServer_Text;
        labelStartItem.Content = Selmerel.Localization.Localizable.Controls.ScheduleControlWithFilePath_labelStartingPoint_Text;
        labelFrequency.Content = Selmerel.Localization.Localizable.Controls.ScheduleControlWithFilePath_labelFrequency_Text;
        // These two captions are fixed English text rather than localized strings.
        labelLastRunTime.Content = "Last Run Time:";
        buttonClearLastRunTime.Content = "Clear";
        checkBoxIsActive.Content = Selmerel.Localization.Localizable.Controls.ScheduleControlWithFilePath_checkBoxIsActive_Text;
        checkBoxRunOnSameServer.Content = Selmerel.Localization.Localizable.Controls.ScheduleControlWithFilePath_checkBoxRunOnSameServer_Text;
        checkBoxPushdown.Content = Selmerel.Localization.Localizable.Controls.ScheduleControlWithFilePath_checkBoxPushdownMode_Text;
        radioButtonDeployment.Content = Selmerel.Localization.Localizable.Controls.ScheduleControlWithFilePath_radioDeployment_Text;
        radioButtonFile.Content = Selmerel.Localization.Localizable.Controls.ScheduleControlWithFilePath_radioFile_Text;
        numericUpDownCheckbox.Content = Selmerel.Localization.Localizable.Controls.ScheduleControlWithFilePath_numericUpDownLabelText;
        // The minutes label reuses a caption from the hourly schedule control's localized strings.
        minutesLabel.Content = Selmerel.Localization.Localizable.Controls.HourlyScheduleControl_label2_Text;
    }
}
